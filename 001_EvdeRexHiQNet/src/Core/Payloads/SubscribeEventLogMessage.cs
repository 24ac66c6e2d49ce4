/*
 * Holds a six-byte payload with ID 0x0115: a two-byte maximum data size followed by a four-byte
 * category filter. It is either parsed from bytes or built from the two numbers, and GetBytes
 * writes the fields back in the same order. PayloadSize throws NotSupportedException.
 */
using System.Collections.Generic;
using EvdeRex.HiQNet.Core.DataTypes;


namespace EvdeRex.HiQNet.Core.Payloads
{
    public class SubscribeEventLogMessage : IPayload, IByteArray
    {
        #region Fields (1) 

        private byte[] _data;

        #endregion Fields 

        #region Constructors (2) 

        public SubscribeEventLogMessage(byte[] data)
        {
            _data = data;

            // Reads bytes 0–1 and 2–5; anything after byte 5 is kept in _data but not parsed.
            MaxDataSize = new UWORD(_data.GetRange(0, 2));
            CategoryFilter = new ULONG(_data.GetRange(2, 4));
        }

        public SubscribeEventLogMessage(ushort maxDataSize, uint categoryFilter)
        {
            MaxDataSize = new UWORD(maxDataSize);
            CategoryFilter = new ULONG(categoryFilter);
        }

        #endregion Constructors 

        #region Properties (4) 

        public UWORD MessageID
        {
            // A new UWORD is built on every read.
            get { return new UWORD(new byte[] { 0x01, 0x15 }); }
        }

        public UWORD PayloadSize
        {
            get { throw new System.NotSupportedException(); }
        }

        public UWORD MaxDataSize { get; set; }

        public ULONG CategoryFilter { get; set; }
        #endregion Properties 

        #region Methods (1) 

        /// <summary>
        /// Serialize the message.
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();
            commandParts.Add(MaxDataSize.GetBytes());
            commandParts.Add(CategoryFilter.GetBytes());

            int length = 0;

            commandParts.ForEach(ba => length += ba.Length);

            return commandParts.GenerateCommandFromList(length);
        }

        #endregion Methods 
    }
}
