/*
 * Assigns each HiQnet data type its code, from BYTE to BIGBLOCK, and holds the standard and Direct
 * Inject port numbers as constants.
 */
namespace EvdeRex.HiQNet.Core
{
    public enum DataTypeEnum
    {
        BYTE = 0x00,
        UBYTE = 0x01,
        WORD = 0x02,
        UWORD = 0x03,
        LONG = 0x04,
        ULONG = 0x05,
        FLOAT32 = 0x06,
        FLOAT64 = 0x07,
        BLOCK = 0x08,
        STRING = 0x09,
        LONG64 = 0x0A,
        ULONG64 = 0x0B,
        /// <summary>
        /// BIGBLOCK, 0x0C, has no counterpart in HiQDataTypeEnum.
        /// </summary>
        BIGBLOCK = 0x0C
    }

    public static class HiQNetConstants
    {
        public const int HiQNetStandardPort = 3804;
        public const int HiQNetDirectInjectPort = 1023;
    }
}
