/*
 * Holds an unsigned 16-bit value as two big-endian bytes. Numbers are converted to that order on
 * the way in, and the getter reverses the bytes on little-endian hosts before decoding, so
 * GetBytes returns wire order.
 */
using System;
using System.Linq;

namespace EvdeRex.HiQNet.Core.DataTypes
{
    public class UWORD : DataType<UInt16>, IByteArray
    {
        /// <summary>
        /// Lenght of the <see cref="byte"/>[] extracted from a this <see cref="DataTypes"/>
        /// </summary>
        public static int DayaTypeLength = 2;

        public UWORD(byte[] data)
            : base(data)
        {
            // The byte-array path takes exactly two bytes, so 0x01,0x0d reads back as 269.
            if (data.Length != 2)
                throw new Exception("Invalid byte[] length for this data type");
        }

        public UWORD(UInt16 data)
        {
            this._data = data.ToBigendianByteArray();
        }

        public override UInt16 Value
        {
            get
            {
                if (_data.Length > 0)
                {

                    if (BitConverter.IsLittleEndian)
                    {

                        // Example: stored bytes 0x00,0x08 become 0x08,0x00, so BitConverter yields
                        // 8 rather than 2048.
                        return BitConverter.ToUInt16(_data.Reverse().ToArray(), 0);
                    }

                    return BitConverter.ToUInt16(_data, 0);
                }

                throw new Exception("A value has not been assigned to this data type");
            }
        }

        public byte[] GetBytes()
        {
            return this._data;
        }

        /// <summary>
        /// Lets a UInt16 be used where a UWORD is expected, going through the big-endian
        /// constructor.
        /// </summary>
        public static implicit operator UWORD(UInt16 value)
        {
            return new UWORD(value);
        }

        /// <summary>
        /// Generates the random data.
        /// </summary>
        public static UWORD GenerateRandom()
        {
            var bytes = new byte[2];
            var r = new Random();
            r.NextBytes(bytes);
            return new UWORD(bytes);
        }
    }
}
