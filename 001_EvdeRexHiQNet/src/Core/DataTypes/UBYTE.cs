/*
 * Holds one unsigned byte: each constructor stores or checks exactly one byte, Value returns it,
 * and GetBytes returns the stored array itself.
 */
using System;

namespace EvdeRex.HiQNet.Core.DataTypes
{
    public class UBYTE : DataType<byte>, IByteArray
    {
        public UBYTE(byte data)
        {
            _data = new byte[] {data};
        }

        public UBYTE(byte[] data)
            : base(data)
        {
            if (data.Length != 1)
                throw new Exception("Invalid byte[] length for this data type");
        }
        public override byte Value
        {
            get
            {
                if (_data.Length > 0)
                    return _data[0];

                // Reading Value from an empty array throws instead of returning 0.
                throw new Exception("A value has not been assigned to this data type");
            }
        }

        public byte[] GetBytes()
        {
            return _data;
        }

        public static int DayaTypeLength = 1;

    }
}
