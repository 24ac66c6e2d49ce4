using System;
using System.Linq;

namespace EvdeRex.HiQNet.Core.DataTypes
{
    /// <summary>
    /// 32 Bit bit field
    /// </summary>
    public class ULONG : DataType<uint>, IByteArray
    {
        #region Properties

        /// <summary>
        /// Gets the client value.
        /// </summary>
        /// <value>
        /// The client value.
        /// </value>
        public override uint Value
        {
            get
            {
                // An empty array throws instead of returning 0.
                if (_data.Length > 0)
                {
                    // Stored big-endian. For example, 00 00 05 DC reads as 1500.
                    if (BitConverter.IsLittleEndian)
                    {
                        return BitConverter.ToUInt32(_data.Reverse().ToArray(), 0);
                    }
                    else
                    {
                        return BitConverter.ToUInt32(_data, 0);
                    }
                }
                else
                {
                    throw new Exception("A value has not been assigned to this data type");
                }
            }
        }

        #endregion

        public static int DayaTypeLength = 4;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ULONG" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public ULONG(byte[] data)
            : base(data)
        {
            // Exactly four bytes are required.
            if (data.Length != 4)
                throw new Exception("Invalid byte[] length for this data type");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ULONG" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public ULONG(uint data)
        {
            _data = data.ToBigendianByteArray();
        }

        #endregion

        #region IByteArray Members

        public byte[] GetBytes()
        {
            return _data;
        }

        #endregion
    }
}
