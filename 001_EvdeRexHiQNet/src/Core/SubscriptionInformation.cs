/*
 * One subscription record with a 16-byte layout. Bytes 0 to 1 hold the publisher SV ID and byte 2
 * the subscription type. Bytes 3 to 8 hold the subscriber address, 9 to 10 the subscriber SV ID,
 * byte 11 the mode, 12 to 13 the mode SV ID and 14 to 15 the sensor rate. GetBytes joins the
 * fields back in the same order.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System.Collections.Generic;
using System.Text;

namespace EvdeRex.HiQNet.Core
{
    public class SubscriptionInformation : IByteArray
    {
        /// <summary>
        /// Leaves every field null. All seven must be set before GetBytes.
        /// </summary>
        public SubscriptionInformation() { }

        /// <summary>
        /// A buffer shorter than 16 bytes throws partway through parsing.
        /// </summary>
        public SubscriptionInformation(byte[] data)
        {
            this.PublisherSVID = new UWORD(data.GetRange(0, 2));
            this.SubscriptionType = new UBYTE(data[2]);
            this.SubscriberAddress = new HiQNetAddress(data.GetRange(3, 6));
            this.SubscriberSVID = new UWORD(data.GetRange(9, 2));
            this.Mode = new UBYTE(data[11]);
            this.ModeSVID = new UWORD(data.GetRange(12,2));
            this.SensorRate = new UWORD(data.GetRange(14, 2));
        }
        public UWORD PublisherSVID { get; set; }
        public UBYTE SubscriptionType { get; set; }
        public HiQNetAddress SubscriberAddress { get; set; }
        public UWORD SubscriberSVID { get; set; }
        public UBYTE Mode { get; set; }
        public UWORD ModeSVID { get; set; }
        public UWORD SensorRate { get; set; }


        /// <summary>
        /// The order of the parts must match the offsets the byte constructor reads.
        /// </summary>
        public byte[] GetBytes()
        {
            return new List<byte[]>() { 
                                                                                this.PublisherSVID.GetBytes(), 
                                                                                this.SubscriptionType.GetBytes(), 
                                                                                this.SubscriberAddress.GetBytes(), 
                                                                                this.SubscriberSVID.GetBytes(), 
                                                                                this.Mode.GetBytes(), 
                                                                                this.ModeSVID.GetBytes(), 
                                                                                this.SensorRate.GetBytes() 
                                                                            }.GenerateCommandFromList();
        }
    }
}
