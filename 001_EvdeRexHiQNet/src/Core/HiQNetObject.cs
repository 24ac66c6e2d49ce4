/*
 * An empty internal class with no state and only a default constructor.
 */
using EvdeRex.HiQNet.Core.DataTypes;

namespace EvdeRex.HiQNet.Core
{
    class HiQNetObject
    {
        public HiQNetObject()
        {
        }
    }
}
