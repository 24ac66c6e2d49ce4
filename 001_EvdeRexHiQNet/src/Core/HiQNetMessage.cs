/*
 * Represents one HiQnet message as a header plus a typed payload. The byte-array constructor reads
 * the header at fixed offsets, reads a two-byte session ID when the flags call for one, and passes
 * the remaining bytes and the message ID to PayloadFactory. To send, callers use the parameterless
 * constructor, set the header properties and Payload, then call GetBytes. GetBytes derives the
 * header length and message length before concatenating the fields. MessageId is never stored: it
 * is read from Payload, so the parsed ID only chooses the payload type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads;

namespace EvdeRex.HiQNet.Core
{
    /// <summary>
    /// HiQnet Message
    /// </summary>
    public class HiQNetMessage : IByteArray
    {

        #region Fields (1) 

        private readonly UBYTE _headerLength = new UBYTE(25);
        private ULONG _messageLength;
        private List<byte> _buildCommand;

        #endregion Fields 

        #region Constructors (2)

        /// <summary>
        /// Offsets are 0 version, 1 header length (skipped), 2–5 message length, 6–11 source, 12–17
        /// destination, 18–19 message ID, 20–21 flags, 22 hop count and 23–24 sequence. Data of 25
        /// bytes or fewer leaves every property null.
        /// </summary>
        public HiQNetMessage(byte[] data)
        {
            if (data.Length > 25)
            {
                Version = new UBYTE(data.GetRange(0, 1));
                _messageLength = new ULONG(data.GetRange(2, 4));
                SourceAddress = new HiQNetAddress(data.GetRange(6, 6));
                DestinationAddress = new HiQNetAddress(data.GetRange(12, 6));

                var messageID = new UWORD(data.GetRange(18, 2));

                FlagsField = new Flags(data.GetRange(20, 2));
                HopCount = new UBYTE(data.GetRange(22, 1));
                SequenceNumber = new UWORD(data.GetRange(23, 2));


                // If the session flag is set but only 26 bytes arrive, this branch is skipped and
                // the payload starts at byte 25 with no session ID.
                if (FlagsField.SessionNumber && data.Length >= 27)
                {
                    //There is a SessionID
                    SessionId = new UWORD(data.GetRange(25, 2));

                    Payload = PayloadFactory.GetPayload(messageID, data.GetRange(27, data.Length - 27), FlagsField);
                }
                else
                    Payload = PayloadFactory.GetPayload(messageID, data.GetRange(25, data.Length - 25), FlagsField);
            }
        }

        #endregion Constructors 

        #region Properties (8) 
        public UBYTE HeaderLength
        {
            // Adds the two session-ID bytes, giving 25 without a session ID and 27 with one.
            get { return SessionId != null ? new UBYTE((byte)(_headerLength.Value + 2)) : _headerLength; }
        }

        public UBYTE Version { get; set; }

        public HiQNetAddress SourceAddress { get; set; }

        public HiQNetAddress DestinationAddress { get; set; }

        
        public UWORD MessageId
        {
            // Depends on Payload, which PayloadFactory leaves null for IDs it does not map.
            get { return Payload.MessageID; }
        }

        public Flags FlagsField { get; set; }

        public UBYTE HopCount { get; set; }

        public UWORD SequenceNumber { get; set; }


        public UWORD SessionId { get; set; }


        public IPayload Payload { get; set; }

        #endregion Properties 

        #region Constructors

        public HiQNetMessage()
        {
            _buildCommand = new List<byte>();
        }

        #endregion Constructor

        #region Local Methods

        #region SerializingMethods

        /// <summary>
        /// Overwrites Version with 2 on every call; an unset SequenceNumber becomes 1. All other
        /// header properties and Payload must be set first.
        /// </summary>
        public byte[] GetBytes()
        {
            Version = new UBYTE(0x2);
            if (SequenceNumber == null)
                SequenceNumber = new UWORD(0x1);
            byte[] tempPayload = Payload.GetBytes();
            // The length counts the header (25 bytes, 27 with a session ID) plus the payload.
            _messageLength = new ULONG((uint)(tempPayload.Length + HeaderLength.Value));

            // The field order is the wire order that the byte-array constructor reads back; the
            // session ID goes between the sequence number and the payload only when it is set.
            List<byte[]> commandParts = new List<byte[]>();

            commandParts.Add(Version.GetBytes());
            commandParts.Add(HeaderLength.GetBytes());
            commandParts.Add(_messageLength.GetBytes());
            commandParts.Add(SourceAddress.GetBytes());
            commandParts.Add(DestinationAddress.GetBytes());
            commandParts.Add(MessageId.GetBytes());
            commandParts.Add(FlagsField.GetBytes());
            commandParts.Add(HopCount.GetBytes());
            commandParts.Add(SequenceNumber.GetBytes());
            if (SessionId != null)
            {
                commandParts.Add(SessionId.GetBytes());
            }
            commandParts.Add(tempPayload);

            return commandParts.GenerateCommandFromList();
        }
        
        #endregion SerializingMethods

        #region C# Object Methods
        /// <summary>
        /// Returns an empty string while Payload is null; otherwise Version, both addresses and
        /// SequenceNumber must be set.
        /// </summary>
        public override string ToString()
        {
            if (Payload != null)
            {
                var sb = new StringBuilder();
                sb.AppendLine("Version: " + Version.Value);
                sb.AppendLine("Source: " + SourceAddress.Value);
                sb.AppendLine("Destination: " + DestinationAddress.Value);
                sb.AppendLine("Message Id: " + MessageId.Value);
                sb.AppendLine("Sequence: " + SequenceNumber.Value);
                sb.AppendLine("Payload: " + Payload);

                return sb.ToString();
            }

            return string.Empty;
        }
        #endregion C# Object Methods

        #endregion Local Methods 

    }
}
