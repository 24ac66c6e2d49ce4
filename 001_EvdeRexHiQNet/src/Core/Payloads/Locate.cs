/*
 * Request or reply payload made of a 2-byte Time word followed by a length-prefixed BLOCK that
 * holds the serial number. Parsing and GetBytes use this same order, and PayloadSize is measured
 * by serializing.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System.Collections.Generic;
using System.Text;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class Locate : IPayload
    {
        public Locate(byte[] data)
        {
            this.data = data;
            // The first two bytes are the Time word.
            this.Time = new UWORD(data.GetRange(0, 2));
            // The BLOCK reads its own length word at offset 2, and any bytes after the block are
            // ignored.
            this.SerialNumber = new BLOCK(data.GetRange(2));
        }

        public UWORD Time { get; set; }
        public BLOCK SerialNumber { get; set; }

        private byte[] data;
        private UWORD _messageId = new UWORD(new byte[] { 0x01, 0x29 });
        public UWORD MessageID
        {
            get { return _messageId; }
        }


        /// <summary>
        /// Builds the full payload each time it is read, so its value tracks the current Time and
        /// SerialNumber.
        /// </summary>
        public UWORD PayloadSize
        {
            get { return new UWORD((ushort)this.GetBytes().Length); }
        }


        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();
            commandParts.Add(this.Time.GetBytes());
            commandParts.Add(this.SerialNumber.GetBytes());

            int length = 0;
            commandParts.ForEach(ba => length += ba.Length);

            return commandParts.GenerateCommandFromList(length);
        }
    }
}
