using System;

namespace PRILALIO
{
    /// <summary>
    /// Links a voice alarm subscription to a single zone on a single GPZ, each identified by index.
    /// </summary>
    [Serializable]
    public class VoiceAlarmSubscription : HiQNetSubscription
    {
        #region Fields
        private Schedule _voiceAlarmReset;
        private int _GPZIndex;
        private int _GPZZoneIndex;
        #endregion

        #region CTOR
        /// <summary>
        /// Create a new VoiceAlarmSubscription.
        /// </summary>
        public VoiceAlarmSubscription(int gpzIndex, int zonindex)
        {
            this.GPZIndex = gpzIndex;
            this.GPZZoneIndex = zonindex;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the index of the GPZ.
        /// </summary>
        /// <value>The index of the GPZ.</value>
        public int GPZIndex
        {
            get { return this._GPZIndex; }
            set
            {
                // if the values aren't the same
                if (value != _GPZIndex)
                {
                    // set the new value
                    this._GPZIndex = value;
                    // notify that the value changed
                    OnPropertyChanged("GPZIndex");
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the GPZ zone.
        /// </summary>
        /// <value>The index of the GPZ zone.</value>
        public int GPZZoneIndex
        {
            get { return _GPZZoneIndex; }
            set
            {
                // if the values aren't the same
                if (value != _GPZZoneIndex)
                {
                    // set the new value
                    _GPZZoneIndex = value;
                    // notify that the value changed
                    OnPropertyChanged("GPZZoneIndex");
                }
            }
        }
        /// <summary>
        /// Gets the voice alarm reset.
        /// </summary>
        public Schedule VoiceAlarmReset
        {
            // Builds a new schedule every time it is read. It holds an EMReset copy of the first
            // action only, and returns null when there is no schedule, no actions, or the copy
            // fails.
            get
            {
                // if the schedule has been loaded and there are actions in the schedule
                if (this.SubscriptionSchedule != null && this.SubscriptionSchedule.ScheduleActions.Count > 0)
                {
                    // try
                    try
                    {
                        // create the return result
                        var retVal = new Schedule();

                        // get the only action in the schedule
                        var playbackAction = this.SubscriptionSchedule.ScheduleActions[0];
                        // create a new reset action
                        var resetAction = new ScheduleAction("voice alarm reset");
                        // clone the playback action
                        resetAction = resetAction.Clone(playbackAction);
                        // Set the type to reset
                        resetAction.ScheduleActionType = ScheduleActionTypes.EMReset;

                        // add the reset action to the new schedule
                        retVal.ScheduleActions.Add(resetAction);

                        // return the new value
                        return retVal;
                    }
                        // on execption
                    catch (Exception)
                    {
                        // return null
                        return null;
                    }
                }
                    // if not, return null
                else
                {
                    return null;
                }
            }
        }
        #endregion
    }
}
