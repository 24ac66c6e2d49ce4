/*
 * Maps HiQnet device type codes, stored as ushort, to device names.
 */
using System;

namespace EvdeRex.HiQNet.Enums
{
    /// <summary>
    /// HiQ Device Type codes
    /// </summary>
    public enum HiQnetDeviceType : ushort
    {
	    Unidentified			    = 0x0000,
	    /// <summary>
	    /// None and Unknown alias Unidentified, so ToString of 0 can give any of these names.
	    /// </summary>
	    None					    = Unidentified,
	    Unknown					    = Unidentified,
        BSSAudioLondonArchitect     = 0x0004,
        BSSAudioBLU80               = 0x0005,
        BSSBLU800                   = 0x007C,
        CrownCTsWUSP4CN		        = 0x0087,
        BSSBluGpz                   = 0x0134
    }
}
