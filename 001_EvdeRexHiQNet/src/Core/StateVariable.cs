using System;
using System.Collections.Generic;
using System.Text;
using EvdeRex.HiQNet.Core.DataTypes;

namespace EvdeRex.HiQNet.Core
{
    /// <summary>
    /// Serialized as the 2-byte id, then the 1-byte type code, then the value bytes.
    /// </summary>
    public class StateVariable : IByteArray
    {
        /// <summary>
        /// The state variable Id being sent
        /// </summary>
        public UWORD StateVariableId { get; set; }

        /// <summary>
        /// The type of data contained in the Value property
        /// </summary>
        public DataTypeEnum Type { get; set; }

        /// <summary>
        /// The state variable value being sent
        /// </summary>
        public IByteArray Value { get; set; }

        /// <summary>
        /// Converts the state variable value to its appropriate Type
        /// </summary>
        public T GetValue<T>() where T : IByteArray
        {
            // Throws InvalidCastException if T does not match the type actually stored in Value.
            return (T)Value;
        }

        /// <summary>
        /// Constructs a state variable based on a generic state variable request
        /// </summary>
        public StateVariable(UWORD stateVariableId, DataTypeEnum type)
        {
            StateVariableId = stateVariableId;
            Type = type;
        }

        /// <summary>
        /// Constructs a state variable based on a generic Type response
        /// </summary>
        public StateVariable(UWORD stateVariableId, UBYTE type)
        {
            StateVariableId = stateVariableId;
            Type = (DataTypeEnum)type.Value;
        }

        /// <summary>
        /// Constructs a state variable based on a data byte stream
        /// </summary>
        public StateVariable(UWORD stateVariableId, UBYTE type, byte[] data, ref int length)
        {
            StateVariableId = stateVariableId;
            Type = (DataTypeEnum)type.Value;

            // The 3 covers the 2-byte id and 1-byte type that precede the value, so length is the
            // total consumed for this entry.
            length = 3 + ExtractData(data);
        }

        /// <summary>
        /// Takes the raw payload np to but the indeex
        /// </summary>
        /// <param name="data"></param>
        /// <returns>Returns the length used</returns>
        public int ExtractData(byte[] data)
        {
            // Returns the number of value bytes consumed. BLOCK and STRING use the end index their
            // constructor reports. Fixed types use 1 or 4 bytes. Any other type throws.
            switch(Type)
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

        /// <summary>
        /// Serializes the state variable into a byte array
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte[]> list = new List<byte[]>();

            list.Add(StateVariableId.GetBytes());
            // The type enum is written as a single byte, so its values must fit in 0–255.
            list.Add(new UBYTE((byte)Type).GetBytes());
            list.Add(Value.GetBytes());

            int length = 0;
            list.ForEach(ba => length += ba.Length);

            return list.GenerateCommandFromList(length);
        }
    }
}
