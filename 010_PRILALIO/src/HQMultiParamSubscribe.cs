/*
 * Builds a payload that subscribes to several parameters in one message. It starts with a two-byte
 * big-endian count of subscription IDs, followed by each HQSubscribeMultiParam encoding in list
 * order. Every entry uses the same address, sensor rate and subscriber address.
 */
using System;
using System.Collections.Generic;

namespace PRILALIO
{
    class HQMultiParamSubscribe
    {
        public byte[] _NUMBER_SUBSCRIPTIONS = new byte[2];
        public List<byte> _SUBSCRIPTIONS = new List<byte>();

        /// <summary>
        /// The count is written as four hex digits, so 10 IDs become "000A" and then 0x00, 0x0A. An
        /// empty list gives just 0x00, 0x00 with no entries after it.
        /// </summary>
        public HQMultiParamSubscribe(List<string> SubscriptionIDs, string hiqnetaddress, int SensorRate, int subscriberAddress)
        {
            //checking to make sure the word is 4 digits long if it isn't
            //pad the front of the string with zeroes
            string NumParamters = String.Format("{0:X4}", SubscriptionIDs.Count);

            //number parameters to set
            for (int i = 0; i < NumParamters.Length; i += 2)
                _NUMBER_SUBSCRIPTIONS[(i / 2)] = byte.Parse(Int32.Parse(NumParamters[i].ToString() + NumParamters[i + 1].ToString(),
                                System.Globalization.NumberStyles.HexNumber).ToString());

            foreach (string p in SubscriptionIDs)
            {
                HQSubscribeMultiParam subscribeMsg = new HQSubscribeMultiParam(p, hiqnetaddress, SensorRate, subscriberAddress);

                byte[] setMsgArray = subscribeMsg.ToByteArray();
                foreach (byte b in setMsgArray)
                    _SUBSCRIPTIONS.Add(b);
            }
        }

        /// <summary>
        /// Returns a new array each call, with the two count bytes first and then the stored
        /// subscription bytes.
        /// </summary>
        public byte[] ToByteArray()
        {
            List<byte> Paramters = new List<byte>();
            Paramters.Add(_NUMBER_SUBSCRIPTIONS[0]);
            Paramters.Add(_NUMBER_SUBSCRIPTIONS[1]);

            foreach (byte b in _SUBSCRIPTIONS)
                Paramters.Add(b);

            return Paramters.ToArray();
        }
    }
}
