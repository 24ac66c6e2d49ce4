using System;

namespace PRILALIO.Events
{
    /// <summary>
    /// Class EquatableEventArgs.
    /// Implements the interface for IEquatable of type <see cref="EquatableEventArgs"/>
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    /// <seealso cref="System.IEquatable{PRILALIO.Events.EquatableEventArgs}" />
    [Serializable]
    public abstract class EquatableEventArgs : EventArgs, IEquatable<EquatableEventArgs>
    {
        /// <summary>
        /// Indicates wether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
        public abstract bool Equals(EquatableEventArgs other);
    }

    /// <summary>
    /// Class ChannelFailedEventArgs.
    /// Implements the <see cref="EquatableEventArgs" />
    /// </summary>
    /// <seealso cref="EquatableEventArgs" />
    [Serializable]
    public class ChannelFailedEventArgs : EquatableEventArgs
    {
        /// <summary>
        /// The _output identifier
        /// </summary>
        private Guid _outputID;
        /// <summary>
        /// The _failed
        /// </summary>
        private bool _failed;

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public Guid OutputID
        {
            // Identity of the output channel and the only field used by Equals.
            get { return _outputID; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ChannelFailedEventArgs"/> is failed.
        /// </summary>
        /// <value><c>true</c> if failed; otherwise, <c>false</c>.</value>
        public bool Failed
        {
            get { return _failed; }
        }

        /// <summary>
        /// Gets or sets the state of the display.
        /// </summary>
        /// <value>The state of the display.</value>
        public GPZDisplayState DisplayState { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelFailedEventArgs"/> class.
        /// </summary>
        /// <param name="outputID">The output identifier.</param>
        /// <param name="failed">if set to <c>true</c> [failed].</param>
        /// <param name="displayState">State of the display.</param>
        public ChannelFailedEventArgs(Guid outputID, bool failed, GPZDisplayState displayState)
        {
            // OutputID and Failed can only be set here, while DisplayState stays settable
            // afterwards.
            _outputID = outputID;
            _failed = failed;
            this.DisplayState = displayState;
        }

        /// <summary>
        /// Indicates wether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
        public override bool Equals(EquatableEventArgs other)
        {
            // An argument of any other EquatableEventArgs type, or null, is never equal.
            if (other is ChannelFailedEventArgs)
            {
                ChannelFailedEventArgs args = other as ChannelFailedEventArgs;
                // Failed and DisplayState are ignored, so a "failed" and a "recovered" event for
                // the same output compare equal.
                if (this.OutputID == args.OutputID)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Failed true gives "Amplifier channel has failed", and false gives "Amplifier channel
            // has recovered".
            string result = "failed";
            if (!Failed)
                result = "recovered";

            return string.Format("Amplifier channel has {0}", result);
        }
    }
}
