/*
 * Payload that lists state-variable IDs to read. On the wire it is a 2-byte count followed by one
 * 2-byte ID for each entry. The byte constructor parses this layout into SVsToGet, and GetBytes
 * writes it back with PayloadSize as the count.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System.Collections.Generic;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class MultiSVGet : IPayload
    {
        private byte[] _data;
        private UWORD _messageId = new UWORD(new byte[] { 0x01, 0x03 });

        public MultiSVGet()
        {
            this.SVsToGet = new List<UWORD>();
        }

        /// <summary>
        /// For example, a count of 3 with only 6 bytes of data reads 2 IDs, at offsets 2 and 4.
        /// </summary>
        public MultiSVGet(byte[] data)
        {
            _data = data;
            this.SVsToGet = new List<UWORD>();
            UWORD length = new UWORD(data.GetRange(0, 2));
            // Reads count entries at most; the i < data.Length test stops at the end of the data.
            for (int i = 2; i < (length.Value * 2) + 2 && i < data.Length; i += 2)
            {
                UWORD sv = new UWORD(data.GetRange(i, 2));
                this.SVsToGet.Add(sv);
            }
        }


        public UWORD MessageID
        {
            get { return _messageId; }
        }

        public List<UWORD> SVsToGet { get; set; }

        /// <summary>
        /// Holds the number of IDs, not a byte size. GetBytes writes it as the leading count word.
        /// </summary>
        public UWORD PayloadSize
        {
            get { return new UWORD((ushort)this.SVsToGet.Count); }
        }


        /// <summary>
        /// With two IDs the result is 6 bytes: the count word and then the two ID words.
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();
            commandParts.Add(this.PayloadSize.GetBytes());
            this.SVsToGet.ForEach(sv => commandParts.Add(sv.GetBytes()));

            int length = 0;
            commandParts.ForEach(ba => length += ba.Length);

            return commandParts.GenerateCommandFromList(length);
        }
    }
}
