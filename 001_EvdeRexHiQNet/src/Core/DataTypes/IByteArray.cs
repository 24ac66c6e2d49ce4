namespace EvdeRex.HiQNet.Core.DataTypes
{
    /// <summary>
    /// Provides the ability to get data in a byte[] array format
    /// </summary>
    public interface IByteArray
    {
        /// <summary>
        /// Bytes are expected in the order they are sent on the wire.
        /// </summary>
        byte[] GetBytes();
    }
}
