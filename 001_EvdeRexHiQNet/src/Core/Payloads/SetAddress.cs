/*
 * Reads and writes a SetAddress payload: a serial-number BLOCK, a two-byte new node address, a
 * one-byte network id, then network information whose size depends on that id. The byte
 * constructor walks these fields with one running offset, and GetBytes writes the same fields in
 * the same order.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class SetAddress : IPayload, IByteArray
    {
        #region Member Variables

        private byte[] data;

        private UWORD _messageId = new UWORD(new byte[] { 0x00, 0x06 });

        #endregion Member Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAddress"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public SetAddress(byte[] data)
        {
            this.data = data;
            int bytesUsed = 0;

            // BLOCK reports through bytesUsed where it ended, so the address is read at that
            // offset and the id just after it; bytesUsed then moves past those 3 bytes. If the
            // BLOCK ends at 18, the address is bytes 18-19, the id is byte 20 and network
            // information starts at 21.
            SerialNumber = new BLOCK(data, ref bytesUsed);
            NewNodeAddress = new UWORD(data.GetRange(bytesUsed, 2));
            NetworkId = new UBYTE(data[bytesUsed + 2]);

            bytesUsed += 3;

            // NetworkInformation advances bytesUsed by its own size, 19 bytes for network id 1,
            // and throws on an id it does not handle.
            NetworkInfo = new NetworkInformation(data, NetworkId, ref bytesUsed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAddress"/> class.
        /// </summary>
        public SetAddress()
        {
        }

        #endregion Constructors

        public BLOCK SerialNumber { get; set; }

        public UWORD NewNodeAddress { get; set; }

        public UBYTE NetworkId { get; set; }

        public NetworkInformation NetworkInfo { get; set; }

        /// <summary>
        /// All four properties must be set first, since the parameterless constructor leaves them
        /// null. NetworkInfo writes its 19-byte layout whatever NetworkId holds.
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte[]> msgBytes = new List<byte[]>();

            msgBytes.Add(SerialNumber.GetBytes());
            msgBytes.Add(NewNodeAddress.GetBytes());
            msgBytes.Add(NetworkId.GetBytes());
            msgBytes.Add(NetworkInfo.GetBytes());

            int length = 0;

            msgBytes.ForEach(ba => length += ba.Length);

            return msgBytes.GenerateCommandFromList(length);
        }

        public UWORD MessageID
        {
            get { return _messageId; }
        }

        public UWORD PayloadSize
        {
            get { throw new NotSupportedException(); }
        }
    }
}
