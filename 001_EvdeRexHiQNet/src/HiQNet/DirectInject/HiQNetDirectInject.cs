/*
 * Handles the framing layer of Direct Inject serial messages. Frames are delimited by start and
 * end markers, and any marker or escape byte inside the body is escaped. SplitMessages turns a
 * received buffer into parsed commands by removing frames and escapes. CheckForEscapeCharacters
 * and RemoveEscapeCharacters do the matching escaping and unescaping, and CalculateChecksum is an
 * XOR over the bytes.
 */
using System;
using System.Collections.Generic;

namespace HiQNet.DirectInject
{
    public class HiQNetDirectInject
    {
        /// <summary>
        /// Frame start marker. Inside a message body it must appear escaped.
        /// </summary>
        public const byte StartTransmission = 0x02;
        public const byte EndTransmission = 0x03;
        public const byte ACK = 0x06;
        public const byte NAK = 0x15;
        public const byte EscapeCharacter = 0x1b;

        /// <summary>
        /// Scans back from the end to the last non-zero byte and keeps everything up to it. For
        /// example, 05 00 00 becomes 05. An empty or all-zero input leaves i at -1 and returns an
        /// empty array.
        /// </summary>
        public static byte[] RemoveTrailingZeroes(byte[] BaseBytes)
        {
            int i = 0;
            i = BaseBytes.Length - 1;
            for (; i >= 0; i--)
            {
                if (BaseBytes[i] != 0)
                {
                    break;
                }
            }

            byte[] ret = new byte[i + 1];
            Array.Copy(BaseBytes, 0, ret, 0, i + 1);
            return ret;
        }

        /// <summary>
        /// Splits the byte array into complete messages
        /// </summary>
        /// <param name="BaseBytes">All raw bytes sent from the dataport</param>
        /// <param name="BytesRead">The number of bytes to be parsed</param>
        /// <returns>List of HiQNet commands</returns>
        public static List<HiQNetDICommand> SplitMessages(byte[] BaseBytes, int BytesRead)
        {
            List<HiQNetDICommand> Result = new List<HiQNetDICommand>();

            int i = 0;
            // Stays null between frames. While it is null, data and escape bytes are discarded.
            List<byte> CurrentMessage = null;

            for (i = 0; i < BytesRead; i++)
            {

                switch (BaseBytes[i])
                {
                    // A new start marker drops any unfinished frame and begins again.
                    case StartTransmission:
                        {
                            //start a new message
                            CurrentMessage = new List<byte>();
                            break;
                        }
                    case EndTransmission:
                        {
                            // An end marker with no open frame is dropped like any other stray byte.
                            if (CurrentMessage == null)
                            {
                                break;
                            }
                            CalculateChecksum(CurrentMessage);
                            // Parse can return null, so Result may contain null entries. The frame
                            // passed in still ends with its checksum byte.
                            Result.Add(HiQNetDICommand.Parse(CurrentMessage.ToArray()));
                            CurrentMessage = null;
                            break;
                        }
                    // The escape byte is skipped, and the byte after it is stored minus 0x80. For
                    // example, 1B 83 becomes 03. An escape at the very end of the array is
                    // dropped.
                    case EscapeCharacter:
                        {
                            if (CurrentMessage != null)
                            {
                                // i is advanced past the escaped byte so it is not processed a
                                // second time.
                                if (i + 1 < BaseBytes.Length)
                                {
                                    CurrentMessage.Add((byte)(BaseBytes[i + 1] - 128));
                                    i = i + 1;
                                }
                            }
                            break;
                        }
                    // Any other byte is data, but only while a frame is open.
                    default:
                        {
                            if (CurrentMessage != null)
                            {
                                CurrentMessage.Add(BaseBytes[i]);
                            }
                            break;
                        }
                }

            }

            return Result;
        }

        /// <summary>
        /// The start and end markers and the escape byte itself are escaped.
        /// </summary>
        public static List<byte> CheckForEscapeCharacters(List<byte> BaseBytes)
        {
            List<byte> Result = new List<byte>();
            foreach (byte b in BaseBytes)
            {
                if (b == EndTransmission || b == StartTransmission || b == EscapeCharacter)
                {
                    Result.Add(EscapeCharacter);
                    // 0x02 goes out as 1B 82, 0x03 as 1B 83, and 0x1B as 1B 9B.
                    Result.Add((byte)(b + 0x80));
                }
                else
                {
                    Result.Add(b);
                }
            }
            return Result;
        }

        /// <summary>
        /// Reverses CheckForEscapeCharacters. For example, 1B 82 becomes 02. An escape byte in the
        /// last position has no partner and is kept as it is. Null input throws
        /// ArgumentNullException.
        /// </summary>
        public static List<byte> RemoveEscapeCharacters(byte[] BaseBytes)
        {
            List<byte> Result = new List<byte>();
            if (BaseBytes != null)
            {
                for (int i = 0; i < BaseBytes.Length; i++)
                {
                    // The bounds test keeps the lookahead at i + 1 inside the array.
                    if (BaseBytes[i] == EscapeCharacter && i < BaseBytes.Length - 1)
                    {
                        Result.Add((byte)(BaseBytes[i + 1] - 128));
                        i++;
                    }
                    else
                    {
                        Result.Add(BaseBytes[i]);
                    }
                }

                return Result;
            }
            else
            {
                throw new ArgumentNullException();
            }

        }

        /// <summary>
        /// XOR of all bytes, with 0 for an empty list. For example, 01 02 03 gives 00. Because of
        /// this, the XOR of a body together with its checksum byte is always 0.
        /// </summary>
        public static byte CalculateChecksum(List<byte> bytes)
        {
            byte ret = 0;

            // XOR all bytes in command string
            foreach (byte b in bytes)
            {
                ret ^= b;
            }
            return ret;
        }

    }
}
