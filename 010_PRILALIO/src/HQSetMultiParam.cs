/*
 * Encodes one parameter entry for a multi-parameter set message: a two-byte id, a type code, and a
 * value of 1, 2 or 4 bytes. The constructor pads the id to four hex digits and the hex value to
 * eight, then keeps the low one, two or all four value bytes according to the data type.
 * ToByteArray joins id, type and value. A data type not named in the switch leaves _PARAMETER_VAL
 * null and _DATA_TYPE at 0.
 */
using System;
using System.Net.Sockets;
using System.Globalization;

namespace PRILALIO
{
    class HQSetMultiParam
    {
        public byte[] _PARAMETER_ID = new byte[2];
        public byte _DATA_TYPE = 0;
        public byte[] _PARAMETER_VAL = null;
        public HQSetMultiParam(int ParameterID, HiQDataTypeEnum dataType, string hexValue)
        {
            // The id goes to lowercase hex and is padded to four digits, so 300 gives "12c", then
            // "012c", then {0x01, 0x2C}.
            string id = Convert.ToString(ParameterID, 16);
            if (id.Length == 1)
            {
                id = "000" + id;
            }
            if (id.Length == 2)
            {
                id = "00" + id;
            }
            if (id.Length == 3)
            {
                id = "0" + id;
            }
            for (int i = 0; i < id.Length; i += 2)
            {
                _PARAMETER_ID[i / 2] = (byte.Parse(Int32.Parse(id[i].ToString() + id[i + 1].ToString(), NumberStyles.HexNumber).ToString()));
            }

            // Padding the value to eight digits fixes where each byte sits, so "FF" becomes
            // "000000FF" and its last byte is always at digits 6 and 7.
            if (hexValue.Length == 1)
            {
                hexValue = "0000000" + hexValue;
            }
            if (hexValue.Length == 2)
            {
                hexValue = "000000" + hexValue;
            }
            if (hexValue.Length == 3)
            {
                hexValue = "00000" + hexValue;
            }
            if (hexValue.Length == 4)
            {
                hexValue = "0000" + hexValue;
            }
            if (hexValue.Length == 5)
            {
                hexValue = "000" + hexValue;
            }
            if (hexValue.Length == 6)
            {
                hexValue = "00" + hexValue;
            }
            if (hexValue.Length == 7)
            {
                hexValue = "0" + hexValue;
            }
            switch (dataType)
            {
                case HiQDataTypeEnum.BYTE:
                case HiQDataTypeEnum.UBYTE:
                    _DATA_TYPE = (byte)dataType;
                    _PARAMETER_VAL = new byte[1];
                    // One-byte types keep only the last two digits; "000001F4" gives 0xF4.
                    _PARAMETER_VAL[0] = (byte)Int32.Parse(hexValue[6].ToString()+hexValue[7].ToString(), NumberStyles.HexNumber);

                    break;
                case HiQDataTypeEnum.WORD:
                case HiQDataTypeEnum.UWORD:
                    _DATA_TYPE = (byte)dataType;
                    _PARAMETER_VAL = new byte[2];
                    // Two-byte types keep the last four digits, high byte first; "000001F4" gives
                    // {0x01, 0xF4}.
                    _PARAMETER_VAL[0] = (byte)Int32.Parse(hexValue[4].ToString() + hexValue[5].ToString(), NumberStyles.HexNumber);
                    _PARAMETER_VAL[1] = (byte)Int32.Parse(hexValue[6].ToString() + hexValue[7].ToString(), NumberStyles.HexNumber);

                    break;
                case HiQDataTypeEnum.LONG:
                case HiQDataTypeEnum.ULONG:
                    _DATA_TYPE = (byte)dataType;
                    _PARAMETER_VAL = new byte[4];
                    // Four-byte types use all eight digits in big-endian order; "12345678" gives
                    // {0x12, 0x34, 0x56, 0x78}.
                    _PARAMETER_VAL[0] = (byte)Int32.Parse(hexValue[0].ToString() + hexValue[1].ToString(), NumberStyles.HexNumber);
                    _PARAMETER_VAL[1] = (byte)Int32.Parse(hexValue[2].ToString() + hexValue[3].ToString(), NumberStyles.HexNumber);
                    _PARAMETER_VAL[2] = (byte)Int32.Parse(hexValue[4].ToString() + hexValue[5].ToString(), NumberStyles.HexNumber);
                    _PARAMETER_VAL[3] = (byte)Int32.Parse(hexValue[6].ToString() + hexValue[7].ToString(), NumberStyles.HexNumber);
                    break;
            }
        }
        /// <summary>
        /// Converts the HiQNetSetMultiParam command object to a byte array.
        /// </summary>
        /// <returns>A byte array of the HiQNetSetMultiParam object.</returns>
        public byte[] ToByteArray()
        {
            // The output is the value length plus three header bytes (two id bytes and one type
            // byte), so a WORD entry is 5 bytes long.
            byte[] PARAMETER = new byte[_PARAMETER_VAL.Length + 3];
            PARAMETER[0] = _PARAMETER_ID[0];
            PARAMETER[1] = _PARAMETER_ID[1];
            PARAMETER[2] = (byte)_DATA_TYPE;
            for (int ca = 0; ca < _PARAMETER_VAL.Length; ca++)
            {
                PARAMETER[ca + 3] = _PARAMETER_VAL[ca];
            }
            return PARAMETER;
        }
    }
}
