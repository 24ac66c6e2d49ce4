using System;
using System.Collections.Generic;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads;

namespace PRILALIO
{
    /// <summary>
    /// A HiQnet message addressed with hex strings, whose payload HQ and HiQnetAdapter build as
    /// raw bytes (_PAYLOAD) from their HQ* payload classes. The header is the one that 001's
    /// HiQNetMessage encodes; ToByteArray hands the encoding on to it.
    /// </summary>
    public class HiQNetMessage
    {
        public byte[] _SOURCE_ADDRESS;
        public byte[] _DESTINATION_ADDRESS;
        public byte[] _MESSAGE_ID;
        public byte[] _FLAGS;
        public byte _HOP_COUNT;
        public byte[] _SEQUENCE_NUMBER;
        public byte[] _PAYLOAD = new byte[0];

        /// <summary>
        /// The payload as an HQ* object: the one the sender built, or the one parsed from a
        /// received message (its raw bytes where the message ID has no parser).
        /// </summary>
        public object _objPAYLOAD;

        private EventLog _Log;

        /// <summary>
        /// Addresses are hex (a 4-digit node address is padded to a full address), the message ID
        /// and flags four hex digits, the hop count two, and the sequence number decimal.
        /// </summary>
        public HiQNetMessage(string source, string destination, string messageId, string flags, string hop, string sequence)
            : this(source, destination, messageId, flags, hop, sequence, null)
        {
        }

        public HiQNetMessage(string source, string destination, string messageId, string flags, string hop, string sequence, EventLog log)
        {
            _Log = log;
            _SOURCE_ADDRESS = new HiQNetAddress(source).GetBytes();
            _DESTINATION_ADDRESS = new HiQNetAddress(destination).GetBytes();
            _MESSAGE_ID = messageId.HexStringToByteArray();
            _FLAGS = flags.HexStringToByteArray();
            _HOP_COUNT = Convert.ToByte(hop, 16);
            _SEQUENCE_NUMBER = new UWORD(ushort.Parse(sequence)).GetBytes();
        }

        /// <summary>
        /// Reads a received message: the header fields, then the payload up to the message length.
        /// </summary>
        public HiQNetMessage(byte[] received)
        {
            int headerLength = received[1];
            int messageLength = Math.Min((int)new ULONG(received.GetRange(2, 4)).Value, received.Length);
            _SOURCE_ADDRESS = received.GetRange(6, 6);
            _DESTINATION_ADDRESS = received.GetRange(12, 6);
            _MESSAGE_ID = received.GetRange(18, 2);
            _FLAGS = received.GetRange(20, 2);
            _HOP_COUNT = received[22];
            _SEQUENCE_NUMBER = received.GetRange(23, 2);
            _PAYLOAD = received.GetRange(headerLength, Math.Max(0, messageLength - headerLength));

            switch (new UWORD(_MESSAGE_ID).Value)
            {
                case (ushort)EvdeRex.HiQNet.Enums.MessageType.DiscoInfo:
                    _objPAYLOAD = new HQDiscoInfo(_PAYLOAD);
                    break;
                case (ushort)EvdeRex.HiQNet.Enums.MessageType.GetVDList:
                    _objPAYLOAD = new HQGetVDList(_PAYLOAD);
                    break;
                case (ushort)EvdeRex.HiQNet.Enums.MessageType.GetAttributes:
                    _objPAYLOAD = new HQGetAttributes(_PAYLOAD);
                    break;
                default:
                    _objPAYLOAD = _PAYLOAD;
                    break;
            }
        }

        /// <summary>
        /// The whole message, header and _PAYLOAD, as 001's HiQNetMessage writes it.
        /// </summary>
        public byte[] ToByteArray()
        {
            var message = new EvdeRex.HiQNet.Core.HiQNetMessage
            {
                SourceAddress = new HiQNetAddress(_SOURCE_ADDRESS),
                DestinationAddress = new HiQNetAddress(_DESTINATION_ADDRESS),
                FlagsField = new Flags(_FLAGS),
                HopCount = new UBYTE(_HOP_COUNT),
                SequenceNumber = new UWORD(_SEQUENCE_NUMBER),
                Payload = new RawPayload(new UWORD(_MESSAGE_ID), _PAYLOAD)
            };
            if (_Log != null)
            {
                _Log.addDebugLogEvent("Log_HiQNet_Message", HiQNetUtilities.ByteArrayToHexString(_PAYLOAD, _PAYLOAD.Length, false));
            }
            return message.GetBytes();
        }

        /// <summary>
        /// A payload that is already bytes.
        /// </summary>
        private class RawPayload : IPayload
        {
            private readonly UWORD _messageId;
            private readonly byte[] _bytes;

            public RawPayload(UWORD messageId, byte[] bytes)
            {
                _messageId = messageId;
                _bytes = bytes;
            }

            public UWORD MessageID { get { return _messageId; } }

            public UWORD PayloadSize { get { return new UWORD((ushort)_bytes.Length); } }

            public byte[] GetBytes()
            {
                return _bytes;
            }
        }
    }

    /// <summary>
    /// HiQnet attribute IDs.
    /// </summary>
    public static class Attributes
    {
        /// <summary>
        /// The device name, that 001's HiQNetDevice.DeviceName reads.
        /// </summary>
        public const ushort Name = 0x0001;
    }

    /// <summary>
    /// Sets a GPZ's panel objects (display messages, LEDs, buzzer) over HiQnet.
    /// </summary>
    public static class GPZCommunication
    {
        /// <summary>
        /// Runs the schedule's NotifyGPZ actions: each sets the object that its GPZInfo names, on
        /// the GPZ at its IP, to its light value.
        /// </summary>
        public static void SetGPZOnOff(Schedule schedule)
        {
            if (schedule == null)
            {
                return;
            }
            foreach (ScheduleAction action in schedule.ScheduleActions)
            {
                if (action.ScheduleActionType == ScheduleActionTypes.NotifyGPZ && action.GpzInfo != null)
                {
                    HiQnetAdapter.SetGPZZone(action.GpzInfo.IP, action.GpzInfo.ObjectId, action.GpzInfo.LightValue);
                }
            }
        }
    }
}
