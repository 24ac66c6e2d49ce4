/*
 * Wraps a signed 32-bit integer that is stored as 4 big-endian bytes. Value turns those bytes back
 * into an Int32 on a host of either byte order, and GetBytes returns them unchanged for sending.
 */
using System;
using System.Linq;

namespace EvdeRex.HiQNet.Core.DataTypes
{
    public class LONG : DataType<Int32>, IByteArray
    {
        /// <summary>
        /// Rejects any buffer whose length is not exactly 4, after the base constructor has already
        /// run.
        /// </summary>
        public LONG(byte[] data)
            : base(data)
        {
            if (data.Length != 4)
            {
                throw new Exception("Invalid byte[] length for this data type");
            }
        }

        public LONG(Int32 data)
        {
            // Stores the value most significant byte first, so GetBytes needs no conversion.
            _data = data.ToBigendianByteArray();
        }

        /// <summary>
        /// Fixed wire size of this type in bytes.
        /// </summary>
        public static int DayaTypeLength = 4;

        public override int Value
        {
            get
            {
                if (_data.Length > 0)
                {
                    // On little-endian hosts the stored big-endian bytes are reversed before
                    // decoding. For example, 00 00 01 00 decodes to 256.
                    if (BitConverter.IsLittleEndian)
                    {
                        return BitConverter.ToInt32(_data.Reverse().ToArray(), 0);
                    }
                    else
                    {
                        return BitConverter.ToInt32(_data, 0);
                    }
                }
                else
                {
                    throw new Exception("A value has not been assigned to this data type");
                }
            }
        }
        /// <summary>
        /// Returns the stored _data array itself, not a copy.
        /// </summary>
        public byte[] GetBytes()
        {
            return _data;
        }
    }
}
