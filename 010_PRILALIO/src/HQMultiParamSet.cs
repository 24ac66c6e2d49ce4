/*
 * Builds a payload that sets several parameters in one message. It starts with a two-byte
 * big-endian count, followed by each parameter's bytes from HQSetMultiParam in list order. The
 * constructor does all the encoding, and ToByteArray only puts the count in front.
 */
using System;
using System.Collections.Generic;

namespace PRILALIO
{
    class HQMultiParamSet
    {
        public byte[] _NUMBERPARAMETERS = new byte[2];
        public List<byte> _Params = new List<byte>();

        /// <summary>
        /// The three lists are read at the same index, so dataTypes and hexValues need at least as
        /// many items as ParameterIDs. The count is written as four hex digits and split into two
        /// bytes, so 3 becomes "0003" and then 0x00, 0x03.
        /// </summary>
        public HQMultiParamSet(List<Int32> ParameterIDs, List<HiQDataTypeEnum> dataTypes, List<string> hexValues)
        {
            //checking to make sure the word is 4 digits long if it isn't
            //pad the front of the string with zeroes
            string NumParamters = String.Format("{0:X4}", ParameterIDs.Count);

            //number parameters to set
            for (int i = 0; i < NumParamters.Length; i += 2)
                _NUMBERPARAMETERS[(i / 2)] = byte.Parse(Int32.Parse(NumParamters[i].ToString() + NumParamters[i + 1].ToString(),
                                System.Globalization.NumberStyles.HexNumber).ToString());

            for (int i = 0; i < ParameterIDs.Count; i++)
            {
                HQSetMultiParam setMsg = new HQSetMultiParam(ParameterIDs[i], dataTypes[i], hexValues[i]);

                byte[] setMsgArray = setMsg.ToByteArray();
                foreach (byte b in setMsgArray)
                    _Params.Add(b);
            }
        }

        /// <summary>
        /// Each call builds a new list and array, so changing the result does not change _Params.
        /// </summary>
        public byte[] ToByteArray()
        {
            List<byte> Paramters = new List<byte>();
            Paramters.Add(_NUMBERPARAMETERS[0]);
            Paramters.Add(_NUMBERPARAMETERS[1]);

            foreach (byte b in _Params)
                Paramters.Add(b);

            return Paramters.ToArray();
        }



    }
}
