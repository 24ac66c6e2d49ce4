/*
 * Holds a three-byte object address, optionally preceded by a config byte in a four-byte form.
 * GetBytes returns only the address bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRex.HiQNet.Core.DataTypes;

namespace EvdeRex.HiQNet.Core
{
    public class ObjectAddress
    {
        private byte[] _objectAddress;
        private byte _configAddress;

        public ObjectAddress(string address)
        {
            _objectAddress = HiQNetUtilities.HexStringToByteArray(address); ;
        }

        public ObjectAddress(byte[] address)
        {
            // Three bytes: the whole array is the address and the config byte is zero.
            if (address.Count() == 3)
            {
                _configAddress = 0x00;
                _objectAddress = address;
                return;
            }

            // Four bytes: the first is the config byte. For example, 05,01,02,03 stores config 05
            // and address 01,02,03.
            if (address.Count() == 4)
            {
                _configAddress = address[0];
                _objectAddress = address.GetRange(1);
                return;
            }

            // Any other length falls back to a three-byte address of zeros.
            _configAddress = 0x00;
            _objectAddress = Empty().ToArray();
        }
        
        private static List<byte> Empty()
        {
            return new List<byte>(){0x00,0x00,0x00};
        } 

        public byte[] GetBytes()
        {
            return _objectAddress;
        }
    }
}
