/*
 * Holds one signed byte as a single raw byte: each constructor stores or checks exactly one byte,
 * Value reinterprets it as sbyte, and GetBytes returns the stored array itself rather than a copy.
 */
using System;

namespace EvdeRex.HiQNet.Core.DataTypes
{
    public class BYTE : DataType<sbyte>, IByteArray
    {
        #region Constructors

        public BYTE(byte data)
        {
            _data = new byte[] { data };
        }

        public BYTE(byte[] data)
            : base(data)
        {
            if (data.Length != 1)
                throw new Exception("Invalid byte[] length for this data type");
        }

        public BYTE(sbyte data)
        {
            // Negative values are stored as their two's-complement raw byte.
            _data = new[] { unchecked((byte)data) };
        }

        #endregion

        #region Overrides of DataType

        public override sbyte Value
        {
            get
            {
                // An empty array throws; a raw 0xFF reads back as -1.
                if (_data.Length > 0)
                    return unchecked((sbyte)_data[0]);

                throw new Exception("A value has not been assigned to this data type");
            }
        }

        #endregion

        public byte[] GetBytes()
        {
            return _data;
        }

        /// <summary>
        /// Encoded width of this type, one byte.
        /// </summary>
        public static int DayaTypeLength = 1;

    }
}
