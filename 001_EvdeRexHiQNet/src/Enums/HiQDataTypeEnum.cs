/*
 * Codes 0x00 to 0x0B, the same values DataTypeEnum gives, without its BIGBLOCK.
 */
namespace EvdeRex.HiQNet.Enums
{
    /// <summary>
    /// HiQ data types
    /// </summary>
    public enum HiQDataTypeEnum
    {
        BYTE		= 0x00,
        UBYTE       = 0x01,
        WORD        = 0x02,
        UWORD       = 0x03,
        LONG        = 0x04,
        ULONG       = 0x05,
        FLOAT32     = 0x06,
        /// <summary>
        /// Spelled Float64, unlike FLOAT64 in DataTypeEnum.
        /// </summary>
        Float64     = 0x07,
        BLOCK       = 0x08,
        STRING      = 0x09,
        LONG64      = 0x0A,
        ULONG64     = 0x0B
    }
}
