/*
 * Declares an empty virtual-device class with no state or behavior of its own.
 */
namespace EvdeRex.HiQNet.Core
{
    public class VirtualDevice
    {
    }
}
