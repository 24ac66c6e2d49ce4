/*
 * Hello payload with message ID 8, made of two big-endian words: a session number, then a flag
 * mask. They are read from the first four bytes and written back in that order.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class Hello : IPayload
    {
        #region Private Variables
        private byte[] data;
        private UWORD _messageId = new UWORD(new byte[] { 0x00, 0x08 });
        #endregion
        #region Constructors
        public Hello(byte[] data)
        {
            this.data = data;
            // Bytes 0-1 hold the session number and bytes 2-3 the flag mask; anything after byte 3
            // is ignored.
            this.SessionNumber = new UWORD(data.GetRange(0, 2));
            this.FlagMask = new UWORD(data.GetRange(2, 2));
        }
        public Hello()
        {
            
        }
        #endregion
        #region Public Properties
        public UWORD SessionNumber { get; set; }
        public UWORD FlagMask { get; set; }

        public UWORD MessageID
        {
            get { return _messageId; }
        }

        public UWORD PayloadSize
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
        #region IByteArray Members

        public byte[] GetBytes()
        {
            List<byte[]> commandParts;

            commandParts = new List<byte[]>();
            // With the parameterless constructor, both words must be set or these calls fail on
            // null.
            commandParts.Add(this.SessionNumber.GetBytes());
            commandParts.Add(this.FlagMask.GetBytes());
        
            int length = 0;
            commandParts.ForEach(ba => length += ba.Length);
            // For example, session 1 and mask 0x0020 give the parts 00 01 and 00 20.
            return commandParts.GenerateCommandFromList(length);
        }

        #endregion
    }
}
