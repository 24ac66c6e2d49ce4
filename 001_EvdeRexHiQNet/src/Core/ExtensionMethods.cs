/*
 * Byte helpers shared by the data types and payloads. They slice arrays, prepend and append to
 * lists, and convert between bytes and hex strings. They also produce big-endian byte forms of
 * numbers on hosts of either byte order, and join serialized parts into a single buffer. Payload
 * GetBytes methods serialize each field and then pass the list of parts to
 * GenerateCommandFromList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvdeRex.HiQNet.Core
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Copies length bytes starting at startIndex. A range that runs past the end of the array
        /// throws IndexOutOfRangeException, and a length of 0 gives an empty array.
        /// </summary>
        public static byte[] GetRange(this byte[] ba, int startIndex, int length)
        {
            byte[] temp = new byte[length];
            for (int i = 0; i < length; i++)
            {
                temp[i] = ba[startIndex];
                startIndex++;
            }
            return temp;
        }

        /// <summary>
        /// Copies everything from startIndex to the end. A startIndex equal to the array length
        /// gives an empty array, and a larger one gives a negative size, which throws.
        /// </summary>
        public static byte[] GetRange(this byte[] ba, int startIndex)
        {
            byte[] temp = new byte[ba.Length - startIndex];
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = ba[startIndex];
                startIndex++;
            }
            return temp;
        }

        public static void AppendValuesToList(this List<byte> original, List<byte> values)
        {
            foreach (byte b in values)
            {
                original.Add(b);
            }
        }

        /// <summary>
        /// Inserts from the last value back to the first at index 0, so the values keep their order
        /// in front of the original. For example, prepending [1,2] to [9] gives [1,2,9].
        /// </summary>
        public static void PrependValuesToList(this List<byte> original, List<byte> values)
        {
            for (int i = values.Count - 1; i >= 0; i--)
            {
                original.Insert(0, values[i]);
            }
        }

        /// <summary>
        /// BitConverter.ToString gives uppercase pairs joined by dashes, such as "0A-FF", and
        /// removing the dashes leaves "0AFF".
        /// </summary>
        public static string ByteArrayToHexString(this byte[] bytes, bool Use0xFormat = false)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        /// <summary>
        /// Writes lowercase two-digit pairs, such as "0aff". With Use0xFormat each byte becomes
        /// "0x0a " instead, including a trailing space.
        /// </summary>
        public static string ByteListToHexString(this List<byte> bytes, bool Use0xFormat = false)
        {
            StringBuilder builder = new StringBuilder();
            try
            {
                for (int i = 0; i < bytes.Count; i++)
                {
                    if (Use0xFormat)
                    {
                        builder.AppendFormat("0x{0:x2} ", bytes[i]);
                    }
                    else
                    {
                        builder.AppendFormat("{0:x2}", bytes[i]);
                    }
                }
            }
            catch (Exception) { }

            return builder.ToString();
        }

        /// <summary>
        /// An odd-length string returns an empty list instead of throwing. A character that is not
        /// a hex digit makes Convert.ToByte throw FormatException. Either letter case is accepted,
        /// so "1aFF" gives [0x1A, 0xFF].
        /// </summary>
        public static List<byte> HexStringToByteList(this string hex)
        {
            // Odd length means the last byte would be only half given.
            if (hex.Length % 2 > 0)
            {
                return new List<byte>();
            }
            else
            {
                List<byte> bytes = new List<byte>();
                for (int i = 0; i < hex.Length; i += 2)
                {
                    bytes.Add(Convert.ToByte(hex.Substring(i, 2), 16));
                }
                return bytes;
            }
        }

        /// <summary>
        /// Uses the same rules as HexStringToByteList. Each pair of characters at position i fills
        /// byte i/2.
        /// </summary>
        public static byte[] HexStringToByteArray(this string hex)
        {
            if (hex.Length % 2 > 0)
            {
                return new byte[] { };
            }
            else
            {
                byte[] bytes = new byte[hex.Length / 2];
                for (int i = 0; i < hex.Length; i += 2)
                {
                    bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
                }
                return bytes;
            }
        }

        /// <summary>
        /// The sbyte and byte overloads first widen the value to Int16, so they return 2 bytes. For
        /// example, byte 0x05 gives 00 05, and sbyte -1 gives FF FF.
        /// </summary>
        public static byte[] ToBigendianByteArray(this sbyte value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes((Int16)value).Reverse().ToArray();
            }
            else
            {
                return BitConverter.GetBytes((Int16)value);
            }
        }

        public static byte[] ToBigendianByteArray(this byte value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes((Int16)value).Reverse().ToArray();
            }
            else
            {
                return BitConverter.GetBytes((Int16)value);
            }
        }

        /// <summary>
        /// The wider overloads return one byte per byte of the type, most significant byte first.
        /// The reversal happens only on little-endian hosts.
        /// </summary>
        public static byte[] ToBigendianByteArray(this Int16 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToArray();
            }
            else
            {
                return BitConverter.GetBytes(value);
            }
        }

        public static byte[] ToBigendianByteArray(this UInt16 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToArray();
            }
            else
            {
                return BitConverter.GetBytes(value);
            }
        }

        public static byte[] ToBigendianByteArray(this Int32 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToArray();
            }
            else
            {
                return BitConverter.GetBytes(value);
            }
        }

        public static byte[] ToBigendianByteArray(this UInt32 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToArray();
            }
            else
            {
                return BitConverter.GetBytes(value);
            }
        }

        /// <summary>
        /// The Single and double overloads reverse the IEEE 754 bytes in the same way, so the
        /// floating-point value is sent big-endian.
        /// </summary>
        public static byte[] ToBigendianByteArray(this Single value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToArray();
            }
            else
            {
                return BitConverter.GetBytes(value);
            }
        }

        public static byte[] ToBigendianByteArray(this double value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToArray();
            }
            else
            {
                return BitConverter.GetBytes(value);
            }
        }

        public static byte[] ToBigendianByteArray(this Int64 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToArray();
            }
            else
            {
                return BitConverter.GetBytes(value);
            }
        }

        public static byte[] ToBigendianByteArray(this UInt64 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToArray();
            }
            else
            {
                return BitConverter.GetBytes(value);
            }
        }

        /// <summary>
        /// The list versions match the array versions byte for byte, including the widening of byte
        /// and sbyte to 2 bytes.
        /// </summary>
        public static List<byte> ToBigendianByteList(this sbyte value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes((Int16)value).Reverse().ToList();
            }
            else
            {
                return BitConverter.GetBytes((Int16)value).ToList();
            }
        }

        public static List<byte> ToBigendianByteList(this byte value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes((Int16)value).Reverse().ToList();
            }
            else
            {
                return BitConverter.GetBytes((Int16)value).ToList();
            }
        }

        public static List<byte> ToBigendianByteList(this Int16 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToList();
            }
            else
            {
                return BitConverter.GetBytes(value).ToList();
            }
        }

        public static List<byte> ToBigendianByteList(this UInt16 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToList();
            }
            else
            {
                return BitConverter.GetBytes(value).ToList();
            }
        }

        public static List<byte> ToBigendianByteList(this Int32 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToList();
            }
            else
            {
                return BitConverter.GetBytes(value).ToList();
            }
        }

        public static List<byte> ToBigendianByteList(this UInt32 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToList();
            }
            else
            {
                return BitConverter.GetBytes(value).ToList();
            }
        }

        public static List<byte> ToBigendianByteList(this Single value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToList();
            }
            else
            {
                return BitConverter.GetBytes(value).ToList();
            }
        }

        public static List<byte> ToBigendianByteList(this double value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToList();
            }
            else
            {
                return BitConverter.GetBytes(value).ToList();
            }
        }

        public static List<byte> ToBigendianByteList(this Int64 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToList();
            }
            else
            {
                return BitConverter.GetBytes(value).ToList();
            }
        }

        public static List<byte> ToBigendianByteList(this UInt64 value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(value).Reverse().ToList();
            }
            else
            {
                return BitConverter.GetBytes(value).ToList();
            }
        }

        /// <summary>
        /// Allocates exactly msgLength bytes and copies the parts in order. If the parts add up to
        /// more, Array.Copy throws ArgumentException. If they add up to less, the remaining bytes
        /// stay zero.
        /// </summary>
        public static byte[] GenerateCommandFromList(this List<byte[]> commandParts, int msgLength)
        {
            byte[] command = new byte[msgLength];

            int cntr = 0;
            foreach (byte[] part in commandParts)
            {
                // cntr is where the next part begins, so each part goes directly after the
                // previous one.
                Array.Copy(part, 0, command, cntr, part.Length);
                cntr += part.Length;
            }
            return command;
        }

        /// <summary>
        /// Sums the part lengths first, so the buffer always fits the parts exactly.
        /// </summary>
        public static byte[] GenerateCommandFromList(this List<byte[]> commandParts)
        {
            int length = 0;
            foreach (byte[] part in commandParts)
            {
                length += part.Length;
            }
            return commandParts.GenerateCommandFromList(length);
        }
    }
}
