/*
 * Models a length-prefixed byte string: a two-byte UWORD count, then that many bytes. ParseData
 * reads the count at a start index, rejects counts above 39767, slices the body and returns the
 * offset just past it. The ref constructor passes that offset back, so callers can keep reading
 * the same buffer. GetBytes writes the count before the body; Value renders the body through
 * ByteArrayToHexString, and AsciiValue decodes it as UTF-8 with NUL characters removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvdeRex.HiQNet.Core.DataTypes
{
    public class STRING : DataType<string>, IByteArray
    {
        #region Constructors

        public STRING(byte[] data)
            : base(data)
        {
            ParseData(data, 0);
        }

        /// <summary>
        /// The bytes come from HexStringToByteArray, not from a text encoding, and StringLength is
        /// set from their count.
        /// </summary>
        public STRING(string data)
        {
            _data = data.HexStringToByteArray();

            if (_data.Length > 39767)
                throw new Exception("Invalid byte[] length for this data type");
            
            StringLength = new UWORD((ushort)_data.Length);
        }

        public STRING(byte[] data, ref int startIndex)
            : base (data)
        {
            startIndex = ParseData(data, startIndex);
        }

        /// <summary>
        /// Returns startIndex + 2 + length: a string at index 3 with length 4 yields 9, which is
        /// the next field's offset.
        /// </summary>
        private int ParseData(byte[] data, int startIndex)
        {
            byte[] stringLength = { data[startIndex], data[startIndex + 1] };
            StringLength = new UWORD(stringLength);
            
            if (StringLength.Value > 39767)
                throw new Exception("Invalid byte[] length for this data type");

            _data = data.GetRange(startIndex + 2, (int)StringLength.Value);

            startIndex = startIndex + 2 + StringLength.Value;
            return startIndex;
        }

        #endregion

        public UWORD StringLength { get; set; }

        public override string Value
        {
            get
            {
                if (_data.Length > 0)
                    return _data.ByteArrayToHexString(false);

                throw new Exception("A value has not been assigned to this data type");
            }
        }

        public string AsciiValue
        {
            get
            {
                if (_data.Length > 0)
                    return Encoding.UTF8.GetString(_data).Replace("\0", string.Empty);

                return string.Empty;
            }
        }

        public new byte[] GetBytes()
        {

            return(new List<byte[]>
                         {
                             StringLength.GetBytes(),
                             _data
                         }.GenerateCommandFromList());
        }

        /// <summary>
        /// Builds a separate encoding: each char becomes 0x00 followed by its low byte, then a
        /// two-byte zero terminator, all behind a UWORD of the body size; "AB" gives 00 41 00 42 00
        /// 00 with count 6.
        /// </summary>
        public static byte[] StringToSTRINGByteArray(string value)
        {
            var output = new List<byte>();
            var work = new List<byte>();

            for (int i = 0; i < value.Length; i++)
            {
                work.Add(0x00);
                work.Add((byte)value[i]);
            }

            // NULL terminator
            work.Add(0x00);
            work.Add(0x00);

            output.AddRange(new UWORD((ushort)work.Count()).GetBytes().ToList());
            output.AddRange(work);
            return output.ToArray();
        }
    }
}
