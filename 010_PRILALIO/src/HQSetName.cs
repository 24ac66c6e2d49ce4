/*
 * Encodes a name as a single-parameter set message with attribute 1 and type code 9. Each
 * character becomes two bytes, a zero byte and then the character's low byte, and a two-byte zero
 * terminator follows. The total byte count goes into _Length in big-endian order. ToByteArray
 * writes count, attribute, type, length and value bytes in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Globalization;

namespace PRILALIO
{
    class HQSetName
    {
        public byte[] _NUMBERPARAMETERS = new byte[2] { 0x00, 0x01 };
        public byte[] _Attribute = new byte[2] { 0x00, 0x01 };
        public byte _DATA_TYPE = 9;
        public byte[] _Length = new byte[2] { 0x00, 0x00 };
        public List<byte> _Value = new List<byte>();
        public HQSetName(string value)
        {
            int counter = 0;

            for (int i = 0; i < value.Length; i++)
            {
                // The cast keeps only the low 8 bits of each character.
                _Value.Add((byte)0x00);
                counter++;
                _Value.Add((byte)value[i]);
                counter++;
            }
            _Value.Add((byte)0x00);
            _Value.Add((byte)0x00);
            counter += 2;

            // For "AB" the count is 4 character bytes plus 2 terminator bytes, which is 6; that
            // gives "0006" and then {0x00, 0x06}.
            string LEN = String.Format("{0:X4}", counter);
            for (int i = 0; i < LEN.Length; i += 2)
            {
                _Length[i / 2] = (byte.Parse(Int32.Parse(LEN[i].ToString() + LEN[i + 1].ToString(), NumberStyles.HexNumber).ToString()));
            }
        }
        /// <summary>
        /// Converts the HiQNetSetName object to a byte array.
        /// </summary>
        /// <returns>A byte array of the HiQNetSetName object.</returns>
        public byte[] ToByteArray()
        {
            List<byte> result = new List<byte>();
            result.Add(_NUMBERPARAMETERS[0]);
            result.Add(_NUMBERPARAMETERS[1]);
            result.Add(_Attribute[0]);
            result.Add(_Attribute[1]);
            result.Add(_DATA_TYPE);
            result.Add(_Length[0]);
            result.Add(_Length[1]);
            foreach (byte bye in _Value)
            {
                result.Add(bye);
            }
            return result.ToArray();
        }
    }
}
