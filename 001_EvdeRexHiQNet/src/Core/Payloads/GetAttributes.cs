/*
 * Get-attributes payload with message ID 0x010d, holding a list of attribute entries. Parsing
 * reads a two-byte count and then walks the entries with a running offset. When the Information
 * flag is set, each entry is an id, a status and typed data; otherwise it is just the two-byte id.
 * Serialization writes the list count and then each entry's own bytes, so the output depends on
 * which fields each AttributeInformation has filled.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class GetAttributes : IPayload
    {
        #region Private Variables
        private byte[] data;
        private UWORD _messageId = new UWORD(new byte[] { 0x01, 0x0d });
        #endregion

        #region Constructors

        public GetAttributes()
        {
            Attributes = new List<AttributeInformation>();
        }

        /// <summary>
        /// The Information flag alone decides which of the two entry layouts is parsed.
        /// </summary>
        public GetAttributes(byte[] data, Flags flags)
        {
            this.data = data;
            Attributes = new List<AttributeInformation>();
            UWORD attributeCount = new UWORD(data.GetRange(0, 2));

            int offset = 2;
            for (int index = 0; index < attributeCount.Value; index++)
            {
                //Extract Information
                UWORD attributeId = new UWORD(data.GetRange(offset, 2));
                AttributeInformation attributeInfo;
                // Example: id 0x0001, status 0, type 3 and two data bytes take 3 + 3 = 6 bytes,
                // because ExtractData returns the type byte plus the data length. A nonzero status
                // makes ExtractData return 0, so the entry takes only its three header bytes.
                if (flags.Information)
                {
                    UBYTE attributeStatus = new UBYTE(data[offset + 2]);
                    attributeInfo = new AttributeInformation(attributeId, attributeStatus);

                    offset += 3;

                    //Extract Data
                    offset += attributeInfo.ExtractData(data.GetRange(offset));
                }
                else
                {
                    // Without Information each entry is only the two-byte id, with no status or
                    // data.
                    attributeInfo = new AttributeInformation(attributeId);
                    offset += 2;
                }

                Attributes.Add(attributeInfo);
            }
        }
        #endregion

        #region Public Properties
        
        /// <summary>
        /// Gets or sets the attributes.
        /// </summary>
        /// <value>
        /// The attributes.
        /// </value>
        public List<AttributeInformation> Attributes { get; set; }

        public UWORD MessageID
        {
            get { return _messageId; }
        }

        public UWORD PayloadSize
        {
            // The list count is cast to 16 bits to match the two-byte count the constructor reads.
            get { return new UWORD((UInt16)this.Attributes.Count); }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the bytes.
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            List<byte[]> commandParts;

            commandParts = new List<byte[]>();
            // The count goes first, mirroring the order the constructor parses.
            commandParts.Add(this.PayloadSize.GetBytes());

            foreach (AttributeInformation attrInfo in this.Attributes)
            {
                commandParts.Add(attrInfo.GetBytes());
            }

            int length = 0;
            commandParts.ForEach(ba => length += ba.Length);
            return commandParts.GenerateCommandFromList(length);
        }

        /// <summary>
        /// Gets the bytes without attribute data for sending request.
        /// </summary>
        /// <returns></returns>
        public byte[] GetRequestBytes()
        {
            // Produces the same bytes as GetBytes. Entries with no status serialize as bare ids,
            // so a request comes from filling only AttributeId.
            List<byte[]> commandParts;

            commandParts = new List<byte[]>();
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
