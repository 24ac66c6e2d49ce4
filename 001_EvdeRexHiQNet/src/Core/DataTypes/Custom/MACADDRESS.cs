/*
 * Stores a hardware address as bytes, taken either as exactly six raw bytes or parsed from hex
 * text, and exposes it both as a hex string and as the raw array.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System;

namespace EvdeRex.HiQNet.Core.DataTypes.Custom
{
    public class MACADDRESS : DataType<string>, IByteArray
    {
        public MACADDRESS(byte[] data) : base(data) 
        {
            // Rejects any other length after the base constructor has already received the array.
            if (data.Length != 6)
                throw new Exception("Invalid byte[] length for this data type");
        }

        public MACADDRESS(string mac)
        {
            this._data = mac.HexStringToByteArray();
        }

        public override string Value
        {
            get { return this._data.ByteArrayToHexString(false); }
        }

        public byte[] GetBytes()
        {
            return this._data;
        }
    }
}
