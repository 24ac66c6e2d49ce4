/*
 * Holds a length-prefixed run of raw bytes: a 2-byte UWORD length followed by that many content
 * bytes. It can be built from a wire buffer at offset 0, from a buffer at a moving offset, or from
 * a hex string. Value returns the content as hex, and AsciiValue returns it as text. GetBytes
 * writes the length word and the content back out in the same layout.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeRex.HiQNet.Core.DataTypes
{
    public class BLOCK : DataType<string>, IByteArray
    {
        public BLOCK(byte[] data)
            : base(data)
        {
            ParseData(data, 0);
        }

        public BLOCK(string data)
        {
            _data = data.HexStringToByteArray();
            if (_data.Length > UInt16.MaxValue)
            {
                throw new Exception("Invalid byte[] length for this data type");
            }
            this.BlockLength = new UWORD((UInt16)_data.Length);
        }

        public BLOCK(byte[] data, ref int startIndex)
        {
            startIndex = ParseData(data, startIndex);
        }

        /// <summary>
        /// Reads the length word at startIndex, copies that many bytes after it into _data, and
        /// returns the index just past the block. For example, a length of 3 at index 5 takes bytes
        /// 7 to 9 and returns 10. A buffer shorter than the length word says makes GetRange throw.
        /// </summary>
        private int ParseData(byte[] data, int startIndex)
        {
            byte[] blockLength = new byte[] { data[startIndex], data[startIndex + 1] };
            this.BlockLength = new UWORD(blockLength);
            if (this.BlockLength.Value > UInt16.MaxValue)
            {
                throw new Exception("Invalid byte[] length for this data type");
            }
            // _data holds only the content bytes, without the two length bytes.
            _data = data.GetRange(startIndex + 2, (int)this.BlockLength.Value);
            startIndex = startIndex + 2 + this.BlockLength.Value;

            return startIndex;
        }

        /// <summary>
        /// Constructors set it from the parsed or converted content length.
        /// </summary>
        public UWORD BlockLength { get; set; }
        /// <summary>
        /// Throws rather than returning an empty string when there is no content. An odd-length hex
        /// string passed to the string constructor leads here, because it converts to an empty
        /// array.
        /// </summary>
        public override string Value
        {
            get
            {
                if (_data.Length > 0)
                {
                    return _data.ByteArrayToHexString();
                }
                else
                {
                    throw new Exception("A value has not been assigned to this data type");
                }
            }
        }
        public string AsciiValue
        {
            get
            {
                if (_data.Length > 0)
                {
                    // Decodes the bytes as UTF-8 and removes NUL characters, so padded content
                    // such as "AB\0\0" becomes "AB".
                    return Encoding.UTF8.GetString(_data).Replace("\0", string.Empty);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public byte[] GetBytes()
        {
            return new List<byte[]>() { this.BlockLength.GetBytes(), _data }.GenerateCommandFromList();
        }
    }
}
