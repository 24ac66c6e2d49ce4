/*
 * Holds one device attribute as an id, a data type and a decoded value. A caller builds it from an
 * id and a raw type byte, then passes the bytes that follow to ExtractData. ExtractData creates
 * Value according to DataType and returns how many bytes it used, so the caller can move on to the
 * next attribute. GetBytes writes the id, and when Informational is set it also writes the type
 * byte and the value bytes.
 */
using System;
using System.Collections.Generic;
using EvdeRex.HiQNet.Core.DataTypes;

namespace EvdeRex.HiQNet.Core
{
    public class AttributeInformation : IByteArray
    {
        public bool Informational { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeInformation" /> class.
        /// </summary>
        public AttributeInformation(UWORD attributeId, UBYTE type)
        {
            AttributeId = attributeId;
            // The raw byte is cast to the enum without a range check; a type outside the six cases
            // ExtractData handles makes ExtractData throw.
            DataType = (DataTypeEnum)type.Value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeInformation" /> class.
        /// </summary>
        public AttributeInformation(UWORD attributeId)
        {
            // DataType keeps its default value here, so set it before calling ExtractData.
            AttributeId = attributeId;
        }

        public UWORD AttributeId { get; set; }

        public DataTypeEnum DataType { get; set; }

        public IByteArray Value { get; set; }

        /// <summary>
        /// A direct cast, so asking for a type other than the one ExtractData created throws
        /// InvalidCastException.
        /// </summary>
        public T GetValue<T>() where T : IByteArray
        {
            return (T)Value;
        }

        /// <summary>
        /// data must start at the value's first byte. BLOCK and STRING take their size from the ref
        /// length their constructors report; BYTE and UBYTE use 1 byte, and LONG and ULONG use 4.
        /// An empty array makes the one-byte cases throw on data[0].
        /// </summary>
        public int ExtractData(byte[] data)
        {
            switch (DataType)
            {
                case DataTypeEnum.BLOCK:
                    {
                        int length = 0;
                        Value = new BLOCK(data, ref length);
                        return length;
                    }
                case DataTypeEnum.BYTE:
                    {
                        Value = new BYTE(data[0]);
                        return 1;
                    }
                case DataTypeEnum.LONG:
                    {
                        Value = new LONG(data.GetRange(0, 4));
                        return 4;
                    }
                case DataTypeEnum.STRING:
                    {
                        int length = 0;
                        Value = new STRING(data, ref length);
                        return length; // the end index: the 2-byte length and the string, null bytes included
                    }
                case DataTypeEnum.UBYTE:
                    {
                        Value = new UBYTE(data[0]);
                        return 1;
                    }
                case DataTypeEnum.ULONG:
                    {
                        Value = new ULONG(data.GetRange(0, 4));
                        return 4;
                    }
                default:
                    throw new Exception("Unsupported Data Type Received");
            }
        }

        public byte[] GetBytes()
        {
            List<byte[]> list = new List<byte[]>();

            list.Add(AttributeId.GetBytes());

            // Without Informational only the id is written, and Value may then be unset; with it,
            // Value must be non-null.
            if(Informational)
            {
                list.Add(new byte[] { (byte)DataType });
                list.Add(Value.GetBytes());
            }

            int length = 0;
            list.ForEach(ba => length += ba.Length);

            return list.GenerateCommandFromList(length);
        }
    }
}
