/*
 * Goodbye payload carrying only a node address, which is parsed from the first two bytes of
 * incoming data and serialized back as those two bytes, under a fixed message ID of 7.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads;
using System;
using System.Text;

namespace EvdeRex.HiQNet.Core
{
	public class Goodbye : IPayload
	{
		#region Private Variables
		private UWORD _messageId = new UWORD(new byte[] { 0x00, 0x07 });
		private byte[] data;
		#endregion
		#region Ctor
		public Goodbye(byte[] data)
		{
			this.data = data;
			// Bytes after the first two stay in the data field but are not parsed.
			this.NodeAddress = new UWORD(data.GetRange(0, 2));

		}

        public Goodbye()
        {
            
        }

		#endregion
		#region Public Properties

		public UWORD NodeAddress
		{
			get;
			set;
		}

		#endregion
		#region Payload Members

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
            // With the parameterless constructor, NodeAddress must be set first or this call fails
            // on null.
            return this.NodeAddress.GetBytes();
        }

        #endregion
    }
}
