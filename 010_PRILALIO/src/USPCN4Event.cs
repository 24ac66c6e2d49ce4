/*
 * Numbers the conditions a two-channel device can report: line voltage, temperature, clipping,
 * load impedance, SLM tests, pilot tone and input-priority changes.
 */
using PRILALIO;
using PRILALIO.Events;

namespace PRILALIO
{
    /// <summary>
    /// Values start at 1, so 0 names no member and default(USPCN4Event) matches none of them.
    /// </summary>
    public enum USPCN4Event
    {
        /// <summary>
        /// Each later member is one above the line before it, up to 42 for
        /// Channel2SourceChangedToLowPriorityInput, so inserting a member shifts all that follow.
        /// </summary>
        LineVoltageBelowLimit = 1,
        LineVoltageAboveLimit,
        /// <summary>
        /// From here pairs alternate by channel, with Channel 1 odd and Channel 2 even: these two
        /// are 3 and 4.
        /// </summary>
        Channel1TemperatureAboveLimit,
        Channel2TemperatureAboveLimit,
        Channel1AnalogInputClipped,
        Channel2AnalogInputClipped,
        Channel1AESInputClipped,
        Channe21AESInputClipped,
        Channel1CobranetInputClipped,
        Channedl2CobranetInputClipped,
        Channel1ProcessingOutputClipped,
        Channel2ProcessingOutputClipped,
        Channel1AmplifierOutputClipped,
        Channel2AmplifierOutputClipped,
        /// <summary>
        /// These four group by channel instead, so Channel1LoadImpedanceAboveLimit is 16 and
        /// Channel2LoadImpedanceBelowLimit is 17.
        /// </summary>
        Channel1LoadImpedanceBelowLimit,
        Channel1LoadImpedanceAboveLimit,
        Channel2LoadImpedanceBelowLimit,
        Channel2LoadImpedanceAboveLimit,
        SLMImpedanceTestFailureOnChannel1,
        SLMImpedanceTestFailureOnChannel2,
        SLMImpedanceTestSetupErrorOnChannel1,
        SLMImpedanceTestSetupErrorOnChannel2,
        SLMImpedanceTestInsufficientSignalLevelOnChannel1,
        SLMImpedanceTestInsufficientSignalLevelOnChannel2,
        SLMFreqRespTestFailureOnChannel1,
        SLMFreqRespTestFailureOnChannel2,
        SLMFreqRespTestSetupErrorOnChannel1,
        SLMFreqRespTestSetupErrorOnChannel2,
        SLMFreqRespTestInsufficientSignalLevelOnChannel1,
        SLMFreqRespTestInsufficientSignalLevelOnChannel2,
        SLMReferenctCurveAcquistionInsufficientSignalLevelOnChannel1,
        SLMReferenctCurveAcquistionInsufficientSignalLevelOnChannel2,
        Channel1PilotToneBelowThreshold,
        Channel2PilotToneBelowThreshold,
        Channel1PilotToneAboveThreshold,
        Channel2PilotToneAboveThreshold,
        Channel1SourceChangedToHighPriorityInput,
        Channel2SourceChangedToHighPriorityInput,
        Channel1SourceChangedToMediumPriorityInput,
        Channel2SourceChangedToMediumPriorityInput,
        Channel1SourceChangedToLowPriorityInput,
        Channel2SourceChangedToLowPriorityInput
    }
}
