using EvdeRex.HiQNet.Core.DataTypes;
using System;
using System.Text;

namespace EvdeRex.HiQNet.Core.Payloads.PayloadInformation
{
    public class VirtualDeviceInformation : IByteArray
    {
        /// <summary>
        /// Needs at least three bytes: one index byte, then a two-byte big-endian class ID.
        /// </summary>
        public VirtualDeviceInformation(byte[] data)
        {
            Index = new UBYTE(data[0]);
            ClassId = new UWORD(data.GetRange(1, 2));
        }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public UBYTE Index { get; set; }

        /// <summary>
        /// Gets or sets the class id.
        /// </summary>
        /// <value>
        /// The class id.
        /// </value>
        public UWORD ClassId { get; set; }

        #region IByteArray Members

        public byte[] GetBytes()
        {
            // Rebuilds the same three-byte layout that the constructor reads.
            return new byte[] { this.Index.GetBytes()[0], this.ClassId.GetBytes()[0], this.ClassId.GetBytes()[1] };
        }
        #endregion
    }
}
