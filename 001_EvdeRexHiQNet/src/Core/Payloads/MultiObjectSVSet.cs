using System;
using System.Collections.Generic;
using EvdeRex.HiQNet.Core.DataTypes;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class MultiObjectSVSet : IPayload, IByteArray
    {
        #region Member Variables

        /// <summary>
        /// Message id 0x0101.
        /// </summary>
        private UWORD _messageID = new UWORD(new byte[] { 0x01, 0x01 });

        #endregion Member Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiObjectSVSet"/> class.
        /// </summary>
        public MultiObjectSVSet()
        {
            Values = new List<ObjectSVSetValue>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiObjectSVSet"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public MultiObjectSVSet(byte[] data)
        {
            Values = new List<ObjectSVSetValue>();
            // A 2-byte big-endian count of entries, followed by the entries back to back.
            UWORD setCount = new UWORD(data.GetRange(0, 2));

            int offset = 2;
            for (int x = 0; x < setCount.Value; x++)
            {
                int length = 0;
                // Each entry reports the bytes it used, which moves the offset to the next entry.
                ObjectSVSetValue value = new ObjectSVSetValue(data.GetRange(offset), ref length);
                offset += length;

                Values.Add(value);
            }
        }

        #endregion Constructors

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public List<ObjectSVSetValue> Values { get; set; }

        #region IPayload Members

        UWORD IPayload.MessageID
        {
            get { return _messageID; }
        }

        public UWORD PayloadSize
        {
            // This is the number of entries, not a byte size. The ushort cast wraps above 65535.
            get { return new UWORD((ushort)Values.Count); }
        }

        /// <summary>
        /// Serializes the payload
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte[]> subPayloads = new List<byte[]>();

            // The count is written first, to match the layout the data constructor reads.
            subPayloads.Add(PayloadSize.GetBytes());

            foreach (ObjectSVSetValue value in Values)
            {
                subPayloads.Add(value.GetBytes());
            }

            return subPayloads.GenerateCommandFromList();
        }

        #endregion
    }
}
