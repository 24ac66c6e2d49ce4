/*
 * Discovery-information payload with message ID 0. It is decoded field by field with a running
 * offset: node, cost, a variable-length serial-number block, max message size, keep-alive period
 * and network ID, then network information built from that ID. GetBytes writes the same fields
 * back in the same order and concatenates them. The parameterless constructor creates only an
 * empty NetworkInformation, so every other property must be set before serializing.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class DiscoInfo : IPayload
    {
        #region Private Variables
        private byte[] data;
        private UWORD _messageId = new UWORD(new byte[] { 0x00, 0x00 });
        private BLOCK _serialNumber;
        #endregion

        #region Ctor
        public DiscoInfo(byte[] data)
        {
            this.data = data;
            this.HiQNetNode = new UWORD(data.GetRange(0, 2));
            this.Cost = new UBYTE(data[2]);
            int length = 3;
            // The BLOCK constructor moves length past the serial number, so every later field is
            // read relative to it.
            this.SerialNumber = new BLOCK(data, ref length);
            // The fixed fields that follow take 4 bytes at length, 2 at length+4 and 1 at
            // length+6. For example, a block ending at offset 20 puts the network ID at 26.
            this.MaxMessageSize = new ULONG(data.GetRange(length, 4));
            this.KeepAlivePeriod = new UWORD(data.GetRange(length + 4, 2));
            this.NetworkId = new UBYTE(data[length + 6]);

            // Skips those seven bytes so that NetworkInformation starts right after the network
            // ID.
            length += 7;

            // NetworkInformation receives the network ID and the shared offset, which it advances
            // by itself.
            this.NetworkInfo = new NetworkInformation(data, this.NetworkId, ref length);
        }

        public DiscoInfo()
        {
            NetworkInfo = new NetworkInformation();
        }

        #endregion

        #region Public Properties

        public UWORD HiQNetNode { get; set; }
        public UBYTE Cost { get; set; }
        public BLOCK SerialNumber { get { return _serialNumber; } set { _serialNumber = value; } }
        public ULONG MaxMessageSize { get; set; }
        public UWORD KeepAlivePeriod { get; set; }
        public UBYTE NetworkId { get; set; }
        public NetworkInformation NetworkInfo { get; set; }

        public UWORD MessageID
        {
            get { return _messageId; }
        }

        public UWORD PayloadSize
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
        #region IByteArray Members

        public byte[] GetBytes()
        {
            List<byte[]> commandParts;

            commandParts = new List<byte[]>();
            commandParts.Add(this.HiQNetNode.GetBytes());
            commandParts.Add(this.Cost.GetBytes());
            commandParts.Add(this.SerialNumber.GetBytes());
            commandParts.Add(this.MaxMessageSize.GetBytes());
            commandParts.Add(this.KeepAlivePeriod.GetBytes());
            commandParts.Add(this.NetworkId.GetBytes());
            commandParts.Add(this.NetworkInfo.GetBytes());

            int bufferLength = 0;
            commandParts.ForEach(ba => bufferLength += ba.Length);
            return commandParts.GenerateCommandFromList(bufferLength);
        }

        #endregion
    }
}
