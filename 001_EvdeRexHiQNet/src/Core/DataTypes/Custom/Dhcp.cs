/*
 * Holds a DHCP on/off flag as one byte, read back as a bool or as raw bytes.
 */
using System;
using EvdeRex.HiQNet.Core.DataTypes;

namespace EvdeRex.HiQNet.Core.DataTypes.Custom
{
    public class DHCP : DataType<bool>, IByteArray
    {
        public DHCP(byte data) : base(new[] { data })
        {

        }
        public DHCP(bool dhcp)
        {
            if(dhcp) { _data = new byte[]{ 1 }; }
            else { _data = new byte[1]; }
        }

        public override bool Value { 
            get {
                if (_data.Length == 1)
                {
                    // Only a byte of exactly 1 reads true; 0 or 2 read false.
                    return (_data[0] == 1);
                }
                throw new Exception("A value has not been assigned to this data type");
            }
        }

        public byte[] GetBytes()
        {
            // Returns the stored array itself, not a copy.
            return _data;
        }
    }
}
