/*
 * Payloads expose a message ID, a size and their serialized bytes.
 */
using EvdeRex.HiQNet.Core.DataTypes;

namespace EvdeRex.HiQNet.Core.Payloads
{
    public interface IPayload : IByteArray
    {
        UWORD MessageID { get ; }
        UWORD PayloadSize { get; }        
    }
}
