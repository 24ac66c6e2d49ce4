/*
 * Holds a zone's disabled flag and the two schedules sent to the GPZ when that flag changes.
 * Setting DisabledLEDState to a new value raises the change notification, then passes
 * DisabledSchedule or NotDisabledSchedule to GPZCommunication.SetGPZOnOff; setting the same value
 * does nothing. GPZZone reads this flag to choose between its disabled display set and its fault
 * set.
 */
using System;

namespace PRILALIO
{
    [Serializable()]
    public class GPZZoneDisabled : PRILALIO.Base.PRILALIOBase
    {
        private Boolean _DisabledLEDState;
        private Schedule _DisabledSchedule;
        private Schedule _NotDisabledSchedule;

        #region Public Properties

        public Boolean DisabledLEDState
        {
            get
            {
                return this._DisabledLEDState;
            }
            set
            {
                if (value != this._DisabledLEDState)
                {
                    this._DisabledLEDState = value;

                    OnPropertyChanged("DisabledLEDState");

                    // The schedule is read at the moment the flag changes, so assigning a schedule
                    // later sends nothing until the flag flips again.
                    if (this._DisabledLEDState)
                    {
                        GPZCommunication.SetGPZOnOff(this.DisabledSchedule);
                    }
                    else
                    {
                        GPZCommunication.SetGPZOnOff(this.NotDisabledSchedule);
                    }
                }
            }
        }

        public Schedule DisabledSchedule
        {
            get
            {
                return this._DisabledSchedule;
            }
            set
            {
                if (value != this._DisabledSchedule)
                {
                    this._DisabledSchedule = value;

                    OnPropertyChanged("DisabledSchedule");
                }
            }
        }

        public Schedule NotDisabledSchedule
        {
            get
            {
                return this._NotDisabledSchedule;
            }
            set
            {
                if (value != this._NotDisabledSchedule)
                {
                    this._NotDisabledSchedule = value;

                    OnPropertyChanged("NotDisabledSchedule");
                }
            }
        }
        
        #endregion
    }
}
