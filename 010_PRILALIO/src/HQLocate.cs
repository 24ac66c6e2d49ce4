using System;

namespace PRILALIO
{
    /// <summary>
    /// Payload layout: 2-byte big-endian time, 2-byte big-endian serial length, then the serial
    /// bytes.
    /// </summary>
    class HQLocate
    {
        private byte[] _TIME = new byte[2];
        private int _SERIALNUMBERBLOCKLENGTH;
        private byte[] _SERIALNUMBER;

        public HQLocate(byte[] payload)
        {
            if (payload == null || payload.Length < 4)
                throw new ArgumentException("Locate payload is too short.", "payload");

            _TIME[0] = payload[0];
            _TIME[1] = payload[1];
            // Big-endian word. For example, 0x00 and 0x06 give 6 serial bytes.
            _SERIALNUMBERBLOCKLENGTH = (payload[2] << 8) | payload[3];
            if (payload.Length < _SERIALNUMBERBLOCKLENGTH + 4)
                throw new ArgumentException("Locate payload is shorter than its serial number length indicates.", "payload");
            _SERIALNUMBER = new byte[_SERIALNUMBERBLOCKLENGTH];
            for (int i = 0; i < _SERIALNUMBERBLOCKLENGTH; i++)
                _SERIALNUMBER[i] = payload[i + 4];
        }

        /// <summary>
        /// A search for that specific serial number
        /// </summary>
        /// <param name="milliseconds">locate time in milliseconds</param>
        /// <param name="SN">serial number being searched for</param>
        public HQLocate(int milliseconds, string SN)
        {

            /** check that milliseconds is not greater than 65535
             *  or less than zero
             * */
            if (milliseconds > 65535)
                milliseconds = 65535;
            // Values are clamped to 0..65535 so the time fits in two bytes.
            if (milliseconds < 0)
                milliseconds = 0;

            /** format the string into a hex string that represents
             *  the milliseconds
             * */
            string HighOrderWord = Convert.ToString(milliseconds, 16);
            // Pads to four hex digits so the split below always yields two bytes. For example,
            // 1000 becomes "03e8", giving 0x03 and 0xE8.
            if (HighOrderWord.Length == 1)
                HighOrderWord = "000" + HighOrderWord;
            if (HighOrderWord.Length == 2)
                HighOrderWord = "00" + HighOrderWord;
            if (HighOrderWord.Length == 3)
                HighOrderWord = "0" + HighOrderWord;

            /** calculate the high order and low order byte of the HiqNet
             *  Locate command to get the correct serial number/ aliasAddress
             * */
            int HighOrder = Int32.Parse(HighOrderWord[0].ToString() + HighOrderWord[1].ToString(), System.Globalization.NumberStyles.HexNumber);
            int LowOrder = Int32.Parse(HighOrderWord[2].ToString() + HighOrderWord[3].ToString(), System.Globalization.NumberStyles.HexNumber);

            /** Store the bytes of the HiqNet Locate payload as
             * described above
             * */
            _TIME[0] = byte.Parse(HighOrder.ToString());
            _TIME[1] = byte.Parse(LowOrder.ToString());

            /** calcuate the serial number length by dividing the 
             *  string length by 2.
             * */
            _SERIALNUMBERBLOCKLENGTH = SN.Length / 2;

            /**convert the string into a byte array storing them in
             * the "_SERIALNUMBER" variable to be sent.
             * */
            int j = 0;

            // SN must have an even number of hex digits. An odd length makes the last SN[i + 1]
            // throw.
            _SERIALNUMBER = new byte[SN.Length / 2];
            //for every two characters in the string SN
            for (int i = 0; i < SN.Length; i += 2)
            {
                //parse the two hex characters into one byte
                _SERIALNUMBER[j] = byte.Parse(Int32.Parse(SN[i].ToString() + SN[i + 1].ToString(), System.Globalization.NumberStyles.HexNumber).ToString());
                //incriment the byte array by 1
                j++;
            }
        }

        /// <summary>
        /// retruns a byte array that can be sent as the payload to a 
        /// network device to put it into locate or stop locate mode depending
        /// on the property set in the constructor.
        /// </summary>
        public byte[] ToByteArray()
        {
            //instantiate our return object with a length, 2 bytes for time length, 2 bytes for serial number length
            byte[] Message = new byte[_SERIALNUMBERBLOCKLENGTH + 4];

            Message[0] = _TIME[0];
            Message[1] = _TIME[1];

            // Same four-digit split as the time. Lengths over 0xFFFF make this return null.
            string s = Convert.ToString(_SERIALNUMBERBLOCKLENGTH, 16);
            if (s.Length == 1)
                s = "000" + s;
            if (s.Length == 2)
                s = "00" + s;
            if (s.Length == 3)
                s = "0" + s;

            //catch for program error any serial number longer than a word is Wrong!
            if (s.Length > 4)
                return null;

            Message[2] = byte.Parse(Int32.Parse(s[0].ToString() + s[1].ToString(), System.Globalization.NumberStyles.HexNumber).ToString());
            Message[3] = byte.Parse(Int32.Parse(s[2].ToString() + s[3].ToString(), System.Globalization.NumberStyles.HexNumber).ToString());
            
            // Bytes 4 onward must hold exactly _SERIALNUMBERBLOCKLENGTH bytes, matching the length
            // just written.
            for (int i = 0; i < _SERIALNUMBER.Length; i++)
                Message[4 + i] = _SERIALNUMBER[i];

            return Message;
        }
    }
}
