using System;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;

namespace PRILALIO
{
    /// <summary>
    /// One subscription entry of a multi-parameter subscribe: the parameter (hex ID) that the
    /// subscriber at hiqnetaddress wants, reported to its subscriberAddress every sensorRate ms.
    /// Sibling of HQSetMultiParam; 001's SubscriptionInformation writes the entry.
    /// </summary>
    class HQSubscribeMultiParam
    {
        private SubscriptionInformation _Subscription;

        public HQSubscribeMultiParam(string parameterId, string hiqnetaddress, int sensorRate, int subscriberAddress)
        {
            _Subscription = new SubscriptionInformation
            {
                PublisherSVID = new UWORD(Convert.ToUInt16(parameterId, 16)),
                SubscriptionType = new UBYTE(0),
                SubscriberAddress = new HiQNetAddress(hiqnetaddress),
                SubscriberSVID = new UWORD((ushort)subscriberAddress),
                Mode = new UBYTE(0),
                ModeSVID = new UWORD(0),
                SensorRate = new UWORD((ushort)sensorRate)
            };
        }

        public byte[] ToByteArray()
        {
            return _Subscription.GetBytes();
        }
    }
}
