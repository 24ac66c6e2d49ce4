/*
 * A serializable dictionary that maps each display state to the event-args list behind it.
 */
namespace PRILALIO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using PRILALIO.Events;

    [Serializable]
    public class GPZDisplayInfo : Dictionary<GPZDisplayState, List<EquatableEventArgs>>
    {
        public GPZDisplayInfo()
        {
        }

        /// <summary>
        /// Deserialization restores the dictionary's entries through this base constructor.
        /// </summary>
        protected GPZDisplayInfo(SerializationInfo info, StreamingContext ctx)
            : base(info, ctx)
        {
        }
    }
}
