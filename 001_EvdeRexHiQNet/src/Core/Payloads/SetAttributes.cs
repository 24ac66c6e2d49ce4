/*
 * Set-attributes payload with message ID 0x010e, holding a list of attribute entries. Parsing
 * reads a two-byte count, then expects an id, a status and typed data for every entry, advancing
 * the offset by three plus whatever ExtractData consumed. GetBytes writes the list count and then
 * each entry.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class SetAttributes : IPayload
    {
        #region Private Variables
        private byte[] data;
        private UWORD _messageId = new UWORD(new byte[] { 0x01, 0x0e });
        #endregion

        #region Constructors

        public SetAttributes()
        {
            Attributes = new List<AttributeInformation>();
        }

        public SetAttributes(byte[] data)
        {
            this.data = data;
            Attributes = new List<AttributeInformation>();
            UWORD attributeCount = new UWORD(data.GetRange(0, 2));

            int offset = 2;
            for (int index = 0; index < attributeCount.Value; index++)
            {
                UWORD attributeId = new UWORD(data.GetRange(offset, 2));
                // The status sits right after the two-byte id. A nonzero status leaves the entry
                // without data, and ExtractData returns 0.
                UBYTE attributeStatus = new UBYTE(data[offset + 2]);
                AttributeInformation attributeInfo = new AttributeInformation(attributeId, attributeStatus);
                
                offset += 3;

                // Example: type 4 returns 5, so the next entry starts 3 + 5 = 8 bytes later.
                offset += attributeInfo.ExtractData(data.GetRange(offset));

                Attributes.Add(attributeInfo);
            }
        }
        #endregion

        #region Public Properties

        public List<AttributeInformation> Attributes { get; set; }

        public UWORD MessageID
        {
            get { return _messageId; }
        }

        public UWORD PayloadSize
        {
            // Derived from the list on each read, so the count matches the entries written after
            // it.
            get { return new UWORD((UInt16)this.Attributes.Count); }
        }
        #endregion

        #region Public Methods

        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();


            commandParts.Add(this.PayloadSize.GetBytes());
            

            foreach (AttributeInformation attrInfo in this.Attributes)
            {
                commandParts.Add(attrInfo.GetBytes());
            }

            int length = 0;
            commandParts.ForEach(ba => length += ba.Length);
            return commandParts.GenerateCommandFromList(length);
        }

        #endregion
    }
}
