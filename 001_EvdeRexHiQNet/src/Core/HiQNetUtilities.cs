/*
 * Static helpers for HiQnet byte handling. CheckForEscapeCharacters escapes outgoing bytes by
 * replacing each reserved byte with 0x1B followed by the byte plus 0x80, and SplitMessages and
 * RemoveEscapeCharacters undo that on receive. SplitMessages also cuts a received buffer into
 * frames that start at 0x02 and end at 0x03, and it hands each frame's contents to
 * HiQNetDICommand.Parse. The remaining helpers convert integers to big-endian bytes, convert
 * between hex text and bytes, and compute an XOR checksum.
 */
using HiQNet.DirectInject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvdeRex.HiQNet.Core
{
    public class HiQNetUtilities
    {

        #region Constants

        public const byte Version = 2;

        public const byte HeaderLength = 25;

        public static byte[] DefaultSourceAddress = new byte[] { 0x20, 0x20, 0x00, 0x00, 0x00, 0x00 };

        public static byte[] DefaultFlags = new byte[] { 0x00, 0x24 };

        #endregion


        #region Helper Methods

        /// <summary>
        /// Converts a Hex formatted string to a List of bytes
        /// </summary>
        public static List<byte> HexStringToByteList(string hex)
        {
            // Odd-length input gives an empty list rather than an error. Each pair is read as base
            // 16 in either letter case, so "0A1b" gives {0x0A, 0x1B}, and a non-hex pair makes
            // Convert.ToByte throw.
            if (hex.Length % 2 == 0)
            {
                List<byte> Bytes = new List<byte>();

                for (int i = 0; i < hex.Length; i += 2)
                {
                    Bytes.Add(Convert.ToByte(hex.Substring(i, 2), 16));
                }

                return Bytes;
            }

            return new List<byte>();
        }

        /// <summary>
        /// Converts a Hex formatted string to its appropriate byte array
        /// </summary>
        public static byte[] HexStringToByteArray(string hex)
        {
            // Same rules as HexStringToByteList, written into an array of half the string's
            // length: "0aff" gives {0x0A, 0xFF}.
            if (hex.Length % 2 == 0)
            {
                byte[] bytes = new byte[hex.Length / 2];

                for (int i = 0; i < hex.Length; i += 2)
                {
                    bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
                }

                return bytes;
            }

            return new byte[] { };

        }

        /// <summary>
        /// Searches a byte array for message starts and breaks them all into a message list
        /// </summary>
        public static List<HiQNetDICommand> SplitMessages(byte[] BaseBytes, int BytesRead)
        {
            List<HiQNetDICommand> messages = new List<HiQNetDICommand>();

            int j = 0;

            List<byte> x = null;

            bool checksumFail = false;

            // Only the first BytesRead bytes are scanned, and x is null outside a frame. Bytes
            // seen outside a frame are dropped, and a second 0x02 discards any partial frame. A
            // frame with no 0x03 before the end is lost when the method returns.
            for (j = 0; j < BytesRead; j++)
            {
                switch (BaseBytes[j])
                {
                    case 0x02: //start of the message

                        x = new List<byte>();

                        continue;

                    // An end marker with no open frame adds nothing.
                    case 0x03:
                        if (x == null)
                        {
                            checksumFail = true;
                            continue;
                        }

                        CalculateChecksum(x);

                        // The start and end markers are not part of the bytes handed to Parse, and
                        // escapes are already undone. Frames Parse does not know are skipped.
                        var command = HiQNetDICommand.Parse(x.ToArray());
                        if (command != null)
                        {
                            messages.Add(command);
                        }
                        x = null;

                        continue;

                    // Inside a frame, 0x1B is dropped and the next byte is stored minus 0x80 and
                    // then skipped. For example, 02 41 1B 83 42 03 yields the frame {0x41, 0x03,
                    // 0x42}.
                    case 0x1B:
                        if (x != null)
                        {
                            if (j + 1 < BaseBytes.Length)
                            {
                                x.Add((byte)(BaseBytes[(j + 1)] - (byte)0x80));
                                j++;
                            }
                        }
                        else
                        {
                            checksumFail = true;
                        }

                        continue;

                }

                if (x != null)
                {
                    x.Add(BaseBytes[j]);
                }
                else
                {
                    checksumFail = true;
                }
            }

            return messages;
        }

        /// <summary>
        /// The Hiqnet escape char substitution method
        /// </summary>
        public static List<byte> CheckForEscapeCharacters(List<byte> BaseBytes)
        {
            List<byte> FinalBytes = new List<byte>();

            foreach (byte b in BaseBytes)
            {
                // Each of 0x02, 0x03, 0x06, 0x15 and 0x1B becomes two bytes, 0x1B followed by the
                // byte plus 0x80, so 0x03 becomes 1B 83 and 0x1B becomes 1B 9B. Every other byte
                // passes through unchanged, and no escaped second byte is itself one of the
                // reserved values.
                switch (b)
                {
                    case 0x02:
                    case 0x03:
                    case 0x06:
                    case 0x1B:
                    case 0x15:
                        FinalBytes.Add(0x1B);
                        FinalBytes.Add((byte)(b + 0x80));
                        break;
                    default:
                        FinalBytes.Add(b);
                        break;
                }
            }

            return FinalBytes;
        }

        /// <summary>
        /// Popular escape char removal function
        /// </summary>
        public static List<byte> RemoveEscapeCharacters(byte[] BaseBytes)
        {
            List<byte> FinalBytes = new List<byte>();

            for (int i = 0; i < BaseBytes.Length; i++)
            {
                // A 0x1B in the last position has no following byte and is kept as it is.
                // Otherwise the subtraction is cast back to a byte, so in the default unchecked
                // context a following byte below 0x80 wraps round, with 0x05 giving 0x85.
                if ((BaseBytes[i] == 27) && (i < (BaseBytes.Length - 1)))
                {
                    FinalBytes.Add((byte)(BaseBytes[i + 1] - 0x80));
                    i++;
                }
                else
                {
                    FinalBytes.Add(BaseBytes[i]);
                }
            }

            return FinalBytes;
        }

        /// <summary>
        /// XOR of every byte, so order does not matter and an empty list gives 0x00; {0x01, 0x03}
        /// gives 0x02.
        /// </summary>
        public static byte CalculateChecksum(List<byte> bytes)
        {
            byte checksum = 0x00;
            foreach (byte b in bytes)
            {
                checksum = (byte)(checksum ^ b);
            }

            return checksum;
        }

        /// <summary>
        /// BitConverter uses the machine's byte order, so the bytes are reversed on little-endian
        /// hosts to put the most significant byte first. For example, 0x12345678 gives {0x12, 0x34,
        /// 0x56, 0x78}, and the Int16 and list versions below follow the same rule.
        /// </summary>
        public static byte[] Int32ToBigEndianByteArray(int value)
        {
            if (BitConverter.IsLittleEndian)
                return BitConverter.GetBytes(value).Reverse().ToArray();
            else
                return BitConverter.GetBytes(value);
        }

        public static byte[] Int16ToBigEndianByteArray(ushort value)
        {
            if (BitConverter.IsLittleEndian)
                return BitConverter.GetBytes(value).Reverse().ToArray();
            else
                return BitConverter.GetBytes(value);
        }

        public static byte[] Int16ToBigEndianByteArray(short value)
        {
            if (BitConverter.IsLittleEndian)
                return BitConverter.GetBytes(value).Reverse().ToArray();
            else
                return BitConverter.GetBytes(value);
        }

        public static List<byte> Int32ToBigEndianByteList(int value)
        {
            if (BitConverter.IsLittleEndian)
                return BitConverter.GetBytes(value).Reverse().ToList();
            else
                return BitConverter.GetBytes(value).ToList();
        }

        public static List<byte> Int16ToBigEndianByteList(ushort value)
        {
            if (BitConverter.IsLittleEndian)
                return BitConverter.GetBytes(value).Reverse().ToList();
            else
                return BitConverter.GetBytes(value).ToList();
        }

        /// <summary>
        /// Length is clamped to the array size. With Use0xFormat each byte is written as "0x0a "
        /// and the final space is trimmed, giving "0x0a 0xff"; otherwise the pairs run together as
        /// "0aff". An exception inside the loop is swallowed, and the text built so far is
        /// returned.
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes, int Length, bool Use0xFormat)
        {
            if (bytes.Length < Length)
            {
                Length = bytes.Length;
            }

            StringBuilder hex = new StringBuilder(Length * 2);

            try
            {
                for (int i = 0; i < Length; i++)
                {
                    if (Use0xFormat)
                    {
                        hex.AppendFormat("0x{0:x2} ", bytes[i]);
                    }
                    else
                    {
                        hex.AppendFormat("{0:x2}", bytes[i]);
                    }
                }
            }
            catch (Exception ex)
            {


            }

            return hex.ToString().Trim();
        }

        /// <summary>
        /// Same output as ByteArrayToHexString, read from a list.
        /// </summary>
        public static string ByteListToHexString(List<byte> bytes, int Length, bool Use0xFormat)
        {
            if (bytes.Count < Length)
            {
                Length = bytes.Count;
            }

            StringBuilder hex = new StringBuilder(Length * 2);

            try
            {
                for (int i = 0; i < Length; i++)
                {
                    if (Use0xFormat)
                    {
                        hex.AppendFormat("0x{0:x2} ", bytes[i]);
                    }
                    else
                    {
                        hex.AppendFormat("{0:x2}", bytes[i]);
                    }
                }
            }
            catch (Exception ex)
            {


            }

            return hex.ToString().Trim();
        }

        #endregion Helper Methods
    }
}
