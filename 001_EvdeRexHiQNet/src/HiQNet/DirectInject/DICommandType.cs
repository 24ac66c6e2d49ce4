/*
 * Lists Direct Inject command codes 0x88 to 0x90 and gives some codes a second name, so several
 * names share one value.
 */
namespace HiQNet.DirectInject
{
    public enum DICommandType
    {
        SetStateVariable                = 0x88,
        SubscribeToStateVariable        = 0x89,
        UnsubscribeToSateVariable       = 0x8A,
        VenuePresetRecall               = 0x8B,
        ParameterPresetREcall           = 0x8C,
        SetStateVariablePercent         = 0x8D,
        SubscribeToStateVariablePercent = 0x8E,
        UnsubscribeToSateVariablePercent = 0x8F,
        BumpStateVariablePercent        = 0x90,

        // Names the connections use for the codes above.
        Reply                           = SetStateVariable,
        /// <summary>
        /// Reply, StateVariableChange and SetStateVariable all equal 0x88, so turning 0x88 back
        /// into a name cannot tell them apart.
        /// </summary>
        StateVariableChange             = SetStateVariable,
        Subscribe                       = SubscribeToStateVariable,
        Unsubscribe                     = UnsubscribeToSateVariable
        
    }
}
