/*
 * Signed counterpart of the 16-bit word: stores two big-endian bytes and decodes them as a
 * two's-complement Int16, reversing them first on little-endian hosts.
 */
using System;
using System.Linq;

namespace EvdeRex.HiQNet.Core.DataTypes
{
    public class WORD : DataType<Int16>, IByteArray
    {
        /// <summary>
        /// Lenght of the <see cref="byte"/>[] extracted from a this <see cref="DataTypes"/>
        /// </summary>
        public static int DayaTypeLength = 2;

        public WORD(byte[] data)
            : base(data)
        {
            if (data.Length != 2)
                throw new Exception("Invalid byte[] length for this data type");
        }

        public WORD(Int16 data)
        {
            this._data = data.ToBigendianByteArray();
        }

        public override Int16 Value
        {
            get
            {
                if (_data.Length > 0)
                {

                    if (BitConverter.IsLittleEndian)
                    {

                        // Example: stored bytes 0xFF,0xFE become 0xFE,0xFF here, which
                        // BitConverter reads as -2.
                        return BitConverter.ToInt16(_data.Reverse().ToArray(), 0);
                    }

                    return BitConverter.ToInt16(_data, 0);
                }

                throw new Exception("A value has not been assigned to this data type");
            }
        }

        public byte[] GetBytes()
        {
            return this._data;
        }

    }
}
