/*
 * Static factory for the state variables of a mono gain object: gain, mute and polarity use IDs 0,
 * 1 and 2, all typed LONG. Each property read builds a new StateVariable.
 */
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using System;

namespace EvdeRex.HiQNet.DSPObjects
{
    public static class GainMono
    {
        public static StateVariable Gain
        {
            get
            {
                return new StateVariable(new UWORD((UInt16)0), DataTypeEnum.LONG);
            }
        }

        public static StateVariable Polarity
        {
            get
            {
                return new StateVariable(new UWORD((UInt16)2), DataTypeEnum.LONG);
            }
        }

        public static StateVariable Mute
        {
            get
            {
                return new StateVariable(new UWORD((UInt16)1), DataTypeEnum.LONG);
            }
        }
    }
}
