using System;
using System.Collections.Generic;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using HiQnetServer.Events;
using HiQnetServer.Interfaces;

namespace HiQnetServer
{
    /// <summary>
    /// hiQnet byte message parser
    /// </summary>
    public class HiQnetByteParser : IByteParser
    {
        /// <summary>
        /// Parse the byte array recursively to find all hiQnet messages within.
        /// </summary>
        /// <param name="bytes">An array of bytes containing one or more hiQnet messages.</param>
        public void Parse(byte[] bytes)
        {
            try
            {
                // Anything of 25 bytes or fewer is dropped without raising an event, so a header
                // split across two reads is lost rather than carried over.
                if (bytes.Length > 25)
                {
                    // Bytes 2 to 5 hold the total message length, header included, which is why
                    // the next message starts exactly messageLength bytes on.
                    ULONG messageSize = new ULONG(bytes.GetRange(2, 4));
                    int messageLength = (int)messageSize.Value;

                    // A length of zero or one running past the buffer stops parsing, so a
                    // truncated last message is discarded. For a 100-byte buffer declaring 40, one
                    // message is raised and the remaining 60 bytes are parsed again.
                    if (messageLength > 0 && messageLength <= bytes.Length)
                    {
                        EvdeRex.HiQNet.Core.HiQNetMessage msg = new EvdeRex.HiQNet.Core.HiQNetMessage(bytes.GetRange(0, messageLength));
                        HiQnetServerEvents.OnHiQnetMessageReceived(msg);

                        if (bytes.Length - messageLength > 0)
                        {
                            // Each message adds one level of recursion, so the stack depth grows
                            // with the number of messages in one buffer.
                            Parse(bytes.GetRange(messageLength, bytes.Length - messageLength));
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Parse the byte array recursively to find all hiQnet messages within.
        /// </summary>
        /// <param name="bytes">An array of bytes containing one or more hiQnet messages.</param>
        /// <param name="messages">The list to add messages</param>
        public List<EvdeRex.HiQNet.Core.HiQNetMessage> ParseToList(byte[] bytes, List<EvdeRex.HiQNet.Core.HiQNetMessage> messages)
        {
            try
            {
                // Same framing rules as Parse, but messages are collected into the caller's list
                // instead of raising events.
                if (bytes.Length > 25)
                {
                    ULONG messageSize = new ULONG(bytes.GetRange(2, 4));
                    int messageLength = (int)messageSize.Value;

                    if (messageLength > 0 && messageLength <= bytes.Length)
                    {
                        EvdeRex.HiQNet.Core.HiQNetMessage msg = new EvdeRex.HiQNet.Core.HiQNetMessage(bytes.GetRange(0, messageLength));                        
                        messages.Add(msg);

                        if (bytes.Length - messageLength > 0)
                        {
                            ParseToList(bytes.GetRange(messageLength, bytes.Length - messageLength), messages);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            // This is the same list that was passed in, now holding any messages found; a short or
            // malformed buffer returns it unchanged.
            return messages;
        }
    }
}
