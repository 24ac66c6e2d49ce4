/*
 * Parses and builds the payload with ID 271: a two-byte count followed by fixed 16-byte
 * SubscriptionInformation records. GetBytes writes the current list's count before the records, so
 * the count always matches what is sent.
 */
using System.Collections.Generic;
using EvdeRex.HiQNet.Core.DataTypes;


namespace EvdeRex.HiQNet.Core.Payloads
{
    public class MultiSVSubscribe : IPayload, IByteArray
    {
        private byte[] data;
        /// <summary>
        /// Matches the 271 (0x010F) case in PayloadFactory.
        /// </summary>
        private readonly UWORD _messageId = new UWORD((ushort) 271);

        public MultiSVSubscribe()
        {
            Subscriptions = new List<SubscriptionInformation>();
        }

        public MultiSVSubscribe(byte[] data)
        {
            this.data = data;

            Subscriptions = new List<SubscriptionInformation>();

            UWORD count = new UWORD(data.GetRange(0, 2));

            // Reads count entries at most, and no more than the data holds.
            for (int i = 2; i < count.Value*16 + 2 && i + 16 <= data.Length; i = i + 16)
            {
                // With count 3, the records sit at offsets 2, 18 and 34, ending at byte 50.
                SubscriptionInformation subToAdd = new SubscriptionInformation(data.GetRange(i, 16));
                Subscriptions.Add(subToAdd);
            }
        }

        #region Properties (4)

        public List<SubscriptionInformation> Subscriptions { get; set; }

        public UWORD MessageID
        {
            get { return _messageId; }
        }

        public UWORD PayloadSize
        {
            get { return new UWORD((ushort) Subscriptions.Count); }
        }

        #endregion Properties
        #region Methods

        /// <summary>
        /// Entries come out in list order behind the count; an empty list gives only the two count
        /// bytes.
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();

            commandParts.Add(PayloadSize.GetBytes());

            Subscriptions.ForEach(si => commandParts.Add(si.GetBytes()));

            int length = 0;

            commandParts.ForEach(ba => length += ba.Length);

            return commandParts.GenerateCommandFromList(length);
        }

        #endregion Methods 
    }
}
