/*
 * Static factory for two state variables of one DSP object. Each getter returns a new instance
 * with ID 0 or 11, and both are tagged as LONG.
 */
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using System;

namespace EvdeRex.HiQNet.DSPObjects
{
    public static class CobranetInputBundle
    {
        public static StateVariable Bundle
        {
            get
            {
                return new StateVariable(new UWORD((UInt16)0), DataTypeEnum.LONG);
            }
        }

        public static StateVariable DropoutsReset
        {
            get
            {
                return new StateVariable(new UWORD((UInt16)11), DataTypeEnum.LONG);
            }
        }
    }
}
