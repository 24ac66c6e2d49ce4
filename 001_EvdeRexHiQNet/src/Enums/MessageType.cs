/*
 * Lists HiQnet message type codes as ushort values, so a two-byte code casts straight to a member.
 */
namespace EvdeRex.HiQNet.Enums
{
    /// <summary>
    /// HiQ Message Types
    /// </summary>
    public enum MessageType : ushort
    {
        /// <summary>
        /// DiscoInfo is 0, the default value of a MessageType.
        /// </summary>
        DiscoInfo		    = 0x0000, 
        SetAddress		    = 0x0006, 
        MultiSVSet          = 0x0100,
        MultiParamSet	    = 0x0101,
        GetAttributes	    = 0x010D,
        SetAttributes 		= 0x010E,
        MultiSVSubscribe	= 0x010F, 
        MultiSVUnsubscribe	= 0x0112,
        GetVDList           = 0x011A, 
        Recall              = 0x0125, 
        Locate              = 0x0129,
        RequestEventLogInfo     = 0x012C
    }
}
