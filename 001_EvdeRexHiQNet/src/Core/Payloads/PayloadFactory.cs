/*
 * Maps a numeric message ID to the payload class that parses the bytes after the header.
 */
using EvdeRex.HiQNet.Core.DataTypes;
using System;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public class PayloadFactory
    {
        #region API Message Methods (10)

        /// <summary>
        /// Only GetAttributes and GetVDList also receive the flags; GetVDList reads its device list
        /// only when the Information flag is set.
        /// </summary>
        public static IPayload GetPayload(UWORD messageId, byte[] data, Flags flags)
        {
            switch (messageId.Value)
            {
                case 0:
                    return new DiscoInfo(data);
                case 6:
                    return new SetAddress(data);
                case 7:
                    return new Goodbye(data);
                case 8:
                    return new Hello(data);
                // Values are compared as decimal numbers; the hex form in each comment is the same
                // ID as written in the payload classes, for example 0x011A for GetVDList.
                case 256: //MultiSVSet Value as UInt16
                    return new MultiSVSet(data);
                case 257: //0x0101 MultiObjectSVSet Value as UInt16
                    return new MultiObjectSVSet(data);
                case 259: //0x0103 MultiSVGetInfo Value as UInt16
                    return new MultiSVGetInfo(data);
                case 269: //0x010D
                    return new GetAttributes(data, flags);
                case 270: //0x010E
                    return new SetAttributes(data);
                case 271: //0x010F
                    return new MultiSVSubscribe(data);
                case 274: //0x0112
                    return new MultiSVUnSubscribe(data);
                case 282: //0x011A
                    return new GetVDList(data, flags);
                case 293: //0x0125
                    return new Recall(data);
                case 297: //0x0129
                    return new Locate(data);
                case 300: //0x012C
                    return new RequestLogInfo(data);
                // An unmapped ID yields null, which HiQNetMessage stores as its Payload, so a
                // payload must be assigned before MessageId or GetBytes is used.
                default:
                    return null;
            }
        }

        #endregion API Message Methods 
    }
}
