/*
 * Subscription request payload with an 11-byte layout. Bytes 0 to 5 are the subscriber address,
 * byte 6 is the change type, bytes 7 to 8 are the sensor rate, and bytes 9 to 10 are the flags.
 * GetBytes writes the fields in the same order, and PayloadSize is measured by serializing.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System.Collections.Generic;
using System.Text;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class SVSubscribeAll : IPayload
    {
        /// <summary>
        /// Sets only the subscriber address, from a 12-digit hex string. ChangeType, SensorRate and
        /// SubscriptionFlags stay null until assigned, and GetBytes needs all of them.
        /// </summary>
        public SVSubscribeAll()
        {
            this.SubscriberAddress = new HiQNetAddress("000000000000");
        }

        public SVSubscribeAll(byte[] data)
        {
            this.data = data;
            // A buffer shorter than 11 bytes makes GetRange or the index access throw.
            this.SubscriberAddress = new HiQNetAddress(data.GetRange(0, 6));
            this.ChangeType = new UBYTE(data[6]);
            this.SensorRate = new UWORD(data.GetRange(7, 2));
            this.SubscriptionFlags = new UWORD(data.GetRange(9, 2));
        }

        /// <summary>
        /// Private, so it can be set only by the constructors.
        /// </summary>
        private HiQNetAddress SubscriberAddress { get; set; }
        public UBYTE ChangeType { get; set; }
        public UWORD SensorRate { get; set; }
        public UWORD SubscriptionFlags { get; set; }


        private byte[] data;
        private UWORD _messageId = new UWORD((ushort)0x113);
        public UWORD MessageID
        {
            get { return _messageId; }
        }


        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();
            commandParts.Add(this.SubscriberAddress.GetBytes());
            commandParts.Add(this.ChangeType.GetBytes());
            commandParts.Add(this.SensorRate.GetBytes());
            commandParts.Add(this.SubscriptionFlags.GetBytes());

            int length = 0;
            commandParts.ForEach(ba => length += ba.Length);

            return commandParts.GenerateCommandFromList(length);
        }


        /// <summary>
        /// Serializes the whole payload each time it is read.
        /// </summary>
        public UWORD PayloadSize
        {
            get { return new UWORD((ushort)this.GetBytes().Length); }
        }
    }
}
