/*
 * Multi-state-variable unsubscribe payload with message ID 0x0112: a six-byte subscriber address,
 * a two-byte count, then four-byte unsubscribe entries. GetBytes writes the address, the current
 * list count and each entry, in that order.
 */
using System;
using System.Collections.Generic;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads.PayloadInformation;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class MultiSVUnSubscribe : IPayload
    {
        #region Private Variables

        private byte[] data;
        private UWORD _messageId = new UWORD(new byte[] { 0x01, 0x12 });

        #endregion

        #region Constructor

        public MultiSVUnSubscribe()
        {
            Subscriptions = new List<UnsubscribeInformation>();
        }

        public MultiSVUnSubscribe(byte[] data)
        {
            this.data = data;
            Subscriptions = new List<UnsubscribeInformation>();

            SubscriberAddress = new HiQNetAddress(data.GetRange(0, 6));

            UWORD subscriptionsCount = new UWORD(data.GetRange(6, 2));
            // Entries start at byte 8 and step by 4. The loop stops after count entries or at the
            // end of the data, whichever comes first. Example: count 2 with 16 bytes reads entries
            // at 8 and 12, but with only 12 bytes it reads just the entry at 8.
            for (int index = 8; index < (subscriptionsCount.Value * 4) + 8 && index < data.Length; index += 4)
            {
                UnsubscribeInformation unsubInfo = new UnsubscribeInformation(data.GetRange(index, 4));
                Subscriptions.Add(unsubInfo);
            }
        }

        #endregion

        #region Public Properties

        public HiQNetAddress SubscriberAddress { get; set; }

        public List<UnsubscribeInformation> Subscriptions { get; set; }

        public UWORD MessageID
        {
            get { return _messageId; }
        }

        public UWORD PayloadSize
        {
            // The count written out is the list size, not the parsed count, so entries added or
            // removed are reflected.
            get { return new UWORD((ushort)this.Subscriptions.Count); }
        }

        #endregion

        #region Public Method

        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();
            commandParts.Add(this.SubscriberAddress.GetBytes());
            commandParts.Add(this.PayloadSize.GetBytes());
            this.Subscriptions.ForEach(si => commandParts.Add(si.GetBytes()));
            int length = 0;
            commandParts.ForEach(ba => length += ba.Length);
            return commandParts.GenerateCommandFromList(length);
        }

        #endregion
    }
}
