namespace HiQnetServer.Handlers
{
    using System;
    using EvdeRex.HiQNet.Core;
    using EvdeRex.HiQNet.Core.Payloads;
    using EvdeRex.HiQNet.DSPObjects;
    using EvdeRex.HiQNet.Enums;
    using global::HiQnetServer.Events;
    using global::HiQnetServer.Interfaces;
    using global::HiQnetServer.Routing;
    using ExtensionMethods = EvdeRex.HiQNet.Core.ExtensionMethods;

    /// <summary>
    /// The handler for handling disco info messages
    /// </summary>
    public class DiscoInfoHandler : IMessageHandler
    {
        /// <summary>
        /// The process message function that handles a message of the specified type
        /// </summary>
        /// <param name="msg">The input message</param>
        /// <returns>A boolean specifying whether the handler was able to process the message or not</returns>
        public bool ProcessMessage(HiQNetMessage msg)
        {
		    try
		    {
                // Any other payload type falls through and still reports success, so this handler
                // claims every message routed to it.
                var payload = msg.Payload as DiscoInfo;
                if (payload != null)
                {
                    // Only the first reply from an IP is cached; later replies from the same
                    // address do not replace the stored device.
                    var device = new HiQNetDevice(payload);
                    HiQnetDeviceCache.Instance.AddDevice(device);
                    // Only a disco reply without the information flag set triggers an answer back
                    // to the sender's node address.
                    if (!msg.FlagsField.Information)
                    {
                        HiQnetServerEvents.OnHiQnetDiscoToSend(payload.NetworkInfo.IpAddress.Value, false, ExtensionMethods.ByteArrayToHexString(msg.SourceAddress.GetNodeAddress(), false));
                    }
                }
		    }
		    catch
		    {
		        // Any exception, including a missing network info or source address, turns into a
		        // false return instead of propagating.
		        return false;
		    }

            return true;
        }

        /// <summary>
        /// The message type
        /// </summary>
        public MessageType Type
        {
            get
            {
                return MessageType.DiscoInfo;
            }
        }

        /// <summary>
        /// The dispose function
        /// </summary>
        public void Dispose()
        {
        }
    }
}
