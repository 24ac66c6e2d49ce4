using System;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// The status of a PDXDSP as the server reports it; the DSP only holds and shows it.
    /// </summary>
    [Serializable]
    public class PDXDSPStatus : PRILALIOBase
    {
    }

    /// <summary>
    /// The schedule that lights a GPZ's LEDs while its lamp test runs; the GPZ only holds it.
    /// </summary>
    public class TestGpzLightSchedule : PRILALIOBase
    {
    }
}
