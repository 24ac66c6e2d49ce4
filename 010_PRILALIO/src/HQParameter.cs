/*
 * Decodes or encodes a payload for a single parameter. The layout is a two-byte count, a two-byte
 * big-endian parameter ID, one data-type byte, and then the value bytes. The decoding constructor
 * takes everything after byte 4 as the value. The encoding constructor always sets the count to
 * one and sizes the value by its data type. ToByteArray writes the fields back out in that same
 * order.
 */
using System;

namespace PRILALIO
{
    class HQParameter
    {
        public byte[] _NUMBERPARAMETERS = new byte[2];
        public byte[] _PARAMETER_ID = new byte[2];
        public byte _DATA_TYPE;
        public byte[] _PARAMETER_VAL;


        /// <summary>
        /// The payload must have at least five bytes, and with exactly five the value array is
        /// empty.
        /// </summary>
        public HQParameter(byte[] payload)
        {
            _NUMBERPARAMETERS[0] = payload[0];
            _NUMBERPARAMETERS[1] = payload[1];
            _PARAMETER_ID[0] = payload[2];
            _PARAMETER_ID[1] = payload[3];
            _DATA_TYPE = payload[4];

            _PARAMETER_VAL = new byte[payload.Length-5];
            for (int i = 0; i < payload.Length - 5; i++)
            {
                _PARAMETER_VAL[i] = payload[i+5];
            }
        }

        public HQParameter(int ParameterID, HiQDataTypeEnum dataType, string hexValue)
        {
            _NUMBERPARAMETERS[0] = 0x00;
            _NUMBERPARAMETERS[1] = 0x01;
            // The ID is padded to four hex digits and split into a high and a low byte, so 300
            // becomes "12c", then "012c", then 0x01, 0x2C.
            string hexIDPadded = Convert.ToString(ParameterID, 16);
            if (hexIDPadded.Length == 1)
                hexIDPadded = "000" + hexIDPadded;
            if (hexIDPadded.Length == 2)
                hexIDPadded = "00" + hexIDPadded;
            if (hexIDPadded.Length == 3)
                hexIDPadded = "0" + hexIDPadded;
            for(int i = 0; i < hexIDPadded.Length; i+=2)
                _PARAMETER_ID[i / 2] = byte.Parse(Int32.Parse(hexIDPadded[i].ToString() + hexIDPadded[i + 1].ToString(),
                                System.Globalization.NumberStyles.HexNumber).ToString());

            // The value is padded on the left to eight digits so that fixed indexes count from the
            // right end, so "1F4" becomes "000001F4". A string that already has eight or more
            // digits is not changed.
            if (hexValue.Length == 1)
                hexValue = "0000000" + hexValue;
            if (hexValue.Length == 2)
                hexValue = "000000" + hexValue;
            if (hexValue.Length == 3)
                hexValue = "00000" + hexValue;
            if (hexValue.Length == 4)
                hexValue = "0000" + hexValue;
            if (hexValue.Length == 5)
                hexValue = "000" + hexValue;
            if (hexValue.Length == 6)
                hexValue = "00" + hexValue;
            if (hexValue.Length == 7)
                hexValue = "0" + hexValue;

            // One-byte types take the last two digits, word types the last four and long types all
            // eight, with the most significant byte first. For example, "000001F4" as a WORD gives
            // 0x01, 0xF4.
            switch (dataType)
            {
                case HiQDataTypeEnum.BYTE:
                case HiQDataTypeEnum.UBYTE:
                    _DATA_TYPE = (byte)dataType;
                    _PARAMETER_VAL = new byte[1];
                    _PARAMETER_VAL[0] = (byte)Int32.Parse(hexValue[6].ToString() + hexValue[7].ToString(), System.Globalization.NumberStyles.HexNumber);
                    break;
                case HiQDataTypeEnum.WORD:
                case HiQDataTypeEnum.UWORD:
                    _DATA_TYPE = (byte)dataType;
                    _PARAMETER_VAL = new byte[2];
                    _PARAMETER_VAL[0] = (byte)Int32.Parse(hexValue[4].ToString() + hexValue[5].ToString(), System.Globalization.NumberStyles.HexNumber);
                    _PARAMETER_VAL[1] = (byte)Int32.Parse(hexValue[6].ToString() + hexValue[7].ToString(), System.Globalization.NumberStyles.HexNumber);
                    break;
                case HiQDataTypeEnum.LONG:
                case HiQDataTypeEnum.ULONG:
                    _DATA_TYPE = (byte)dataType;
                    _PARAMETER_VAL = new byte[4];
                    _PARAMETER_VAL[0] = (byte)Int32.Parse(hexValue[0].ToString() + hexValue[1].ToString(), System.Globalization.NumberStyles.HexNumber);
                    _PARAMETER_VAL[1] = (byte)Int32.Parse(hexValue[2].ToString() + hexValue[3].ToString(), System.Globalization.NumberStyles.HexNumber);
                    _PARAMETER_VAL[2] = (byte)Int32.Parse(hexValue[4].ToString() + hexValue[5].ToString(), System.Globalization.NumberStyles.HexNumber);
                    _PARAMETER_VAL[3] = (byte)Int32.Parse(hexValue[6].ToString() + hexValue[7].ToString(), System.Globalization.NumberStyles.HexNumber);
                    break;
                // Any other type returns early, leaving _DATA_TYPE at zero and _PARAMETER_VAL
                // null, so a later ToByteArray call throws NullReferenceException.
                default:
                    return;
            }

            
        }

        public byte[] ToByteArray()
        {
            // The length is five header bytes plus the value, so a WORD value gives a 7-byte
            // message.
            byte[] Message = new byte[_PARAMETER_VAL.Length + 5];

            Message[0] = _NUMBERPARAMETERS[0];
            Message[1] = _NUMBERPARAMETERS[1];
            Message[2] = _PARAMETER_ID[0];
            Message[3] = _PARAMETER_ID[1];
            Message[4] = _DATA_TYPE;
            for (int i = 0; i < _PARAMETER_VAL.Length; i++)
            {
                Message[i + 5] = _PARAMETER_VAL[i];
            }

            return Message;
        }
    }
    
    
}
