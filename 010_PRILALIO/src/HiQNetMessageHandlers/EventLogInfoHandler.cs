/*
 * Turns event-log entries reported by a HiQnet device into end-of-line failure events.
 * ProcessMessage handles RequestLogInfo payloads and resolves the sender's node address to an IP
 * through HiQnetDeviceCache. For each entry with a recognized event ID, it raises
 * PRILALIOEvents.OnEndOfLineFailure with the channel, the pilot-tone event and the display state
 * to show. Type reports RequestEventLogInfo as the message kind this handler takes.
 */
namespace PRILALIO.HiQNetMessageHandlers
{
    using System;
    using EvdeRex.HiQNet.Core;
    using EvdeRex.HiQNet.Core.DataTypes;
    using EvdeRex.HiQNet.Core.Payloads;
    using HiQnetServer.Interfaces;
    using EvdeRex.HiQNet.Enums;
    using PRILALIO.Events;
    using EvdeRex.HiQNet.Core.Payloads.PayloadInformation;
    using HiQnetServer.Routing;

    public class EventLogInfoHandler : IMessageHandler
    {
        private EventLog _log;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="log">The event log.</param>
        public EventLogInfoHandler(EventLog log)
        {
            _log = log;
        }

        /// <summary>
        /// Process the message.
        /// </summary>
        /// <param name="msg">The HiQnetMessage being processed.</param>
        /// <returns>The result of the processing of the message as a Boolean.</returns>
        public bool ProcessMessage(EvdeRex.HiQNet.Core.HiQNetMessage msg)
        {
            try
            {
                // Payloads of any other type are skipped and still reported as processed (true).
                if (msg.Payload is RequestLogInfo)
                {
                    var logInfo = msg.Payload as RequestLogInfo;

                    // The source node address is turned into a hex string to look up the device
                    // IP. An empty IP skips every entry in the message.
                    string ip = HiQnetDeviceCache.Instance.GetIpByNodeAddress(msg.SourceAddress.GetNodeAddress().ByteArrayToHexString(false));

                    if (ip != string.Empty)
                    {
                        foreach (EventLogInfo log in logInfo.EventLogInfos)
                        {
                            // IDs 33 and 35 are channel 1, and 34 and 36 are channel 2. Above
                            // threshold is shown as ShortFault and below threshold as GroundFault.
                            // Any other event ID is ignored.
                            switch (((DataType<ushort>)log.EventId).Value)
                            {
                                case 35:
                                    PRILALIOEvents.OnEndOfLineFailure(ip, 1, false, USPCN4Event.Channel1PilotToneAboveThreshold, GPZDisplayState.ShortFault);
                                    break;
                                case 33:
                                    PRILALIOEvents.OnEndOfLineFailure(ip, 1, false, USPCN4Event.Channel1PilotToneBelowThreshold, GPZDisplayState.GroundFault);
                                    break;
                                case 36:
                                    PRILALIOEvents.OnEndOfLineFailure(ip, 2, false, USPCN4Event.Channel2PilotToneAboveThreshold, GPZDisplayState.ShortFault);
                                    break;
                                case 34:
                                    PRILALIOEvents.OnEndOfLineFailure(ip, 2, false, USPCN4Event.Channel2PilotToneBelowThreshold, GPZDisplayState.GroundFault);
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from the lookup, the EventId cast or an event raise returns false
                // instead of propagating. Entries handled before the exception have already raised
                // their events.
                return false;
            }

            return true;
        }

        /// <summary>
        /// The Type defining which messages this handler is interested in.
        /// </summary>
        public EvdeRex.HiQNet.Enums.MessageType Type
        {
            get { return MessageType.RequestEventLogInfo; }
        }

        /// <summary>
        /// Dispose of any objects used, if required.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
