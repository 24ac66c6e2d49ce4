/*
 * Unsubscribe record with two 2-byte state-variable IDs: publisher at offset 0 and subscriber at
 * offset 2. It is parsed from a buffer and serialized back in the same order.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System.Collections.Generic;
using System.Text;

namespace EvdeRex.HiQNet.Core
{
    public class UnsubscribeInformation : IByteArray
    {
        public UnsubscribeInformation() { }

        public UnsubscribeInformation(byte[] data)
        {
            this.PublisherSVID = new UWORD(data.GetRange(0, 2));
            this.SubscriberSVID = new UWORD(data.GetRange(2, 2));
        }

        public UWORD PublisherSVID { get; set; }
        public UWORD SubscriberSVID { get; set; }


        /// <summary>
        /// Uses a fixed 4-byte buffer that fits two 2-byte words. Parts totalling more than 4 bytes
        /// make Array.Copy throw.
        /// </summary>
        public byte[] GetBytes()
        {
            return new List<byte[]>() { 
                                                                                this.PublisherSVID.GetBytes(),
                                                                                this.SubscriberSVID.GetBytes(), 
                                                                             }.GenerateCommandFromList(
                                                                             4);
        }
    }
}
