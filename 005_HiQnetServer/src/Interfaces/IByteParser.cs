/*
 * Contract for a component that consumes a raw byte buffer.
 */
namespace HiQnetServer.Interfaces
{
    public interface IByteParser
    {
        void Parse(byte[] bytes);
    }
}
