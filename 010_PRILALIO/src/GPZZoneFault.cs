/*
 * Tracks a zone's fault LED, its buzzer acknowledgement and the devices, outputs and amplifier
 * channels it monitors. GPZZone's event handlers read the three monitor dictionaries to decide
 * which events count, and GetFaultState sums up their flags. A new FaultLEDState while not
 * disabled, or a change of Disabled back to false, calls RunGpzSchedules. That method clears the
 * acknowledgement and sends FailSchedule or OKSchedule to the GPZ.
 */
using System;
using System.Collections.Generic;

namespace PRILALIO
{
    [Serializable()]
    public class GPZZoneFault : PRILALIO.Base.PRILALIOBase
    {
        private Boolean _FaultLEDState;
        private Schedule _FailSchedule;
        private Schedule _OKSchedule;
        private Boolean _BuzzerAcknowledged = false;
        private Boolean _Disabled = false;

        /// <summary>
        /// Keyed by device IP address; true means healthy, and false counts as a fault in
        /// GetFaultState.
        /// </summary>
        private Dictionary<String, Boolean> _DevicesToMonitor = new Dictionary<String, Boolean>();
        /// <summary>
        /// Keyed by output Guid with the opposite polarity: true means the output has failed.
        /// </summary>
        private Dictionary<Guid, Boolean> _OutputsToMonitor = new Dictionary<Guid, Boolean>();
        /// <summary>
        /// Keyed by address text followed directly by the channel number; true means healthy.
        /// </summary>
        private Dictionary<String, Boolean> _AmpChannelsToMonitor = new Dictionary<String, Boolean>();

        #region Constructors

        public GPZZoneFault() : base() { }

        #endregion

        #region Public Properties

        public Dictionary<String, Boolean> DevicesToMonitor
        {
            get
            {
                return _DevicesToMonitor;
            }
            set
            {
                if (value != _DevicesToMonitor)
                {
                    _DevicesToMonitor = value;
                    OnPropertyChanged("DevicesToMonitor");
                }
            }
        }

        public Dictionary<Guid, Boolean> OutputsToMonitor
        {
            get
            {
                return _OutputsToMonitor;
            }
            set
            {
                if (value != _OutputsToMonitor)
                {
                    _OutputsToMonitor = value;
                    OnPropertyChanged("OutputsToMonitor");
                }
            }
        }

        public Dictionary<String, Boolean> AmpChannelsToMonitor
        {
            get
            {
                return _AmpChannelsToMonitor;
            }
            set
            {
                if (value != _AmpChannelsToMonitor)
                {
                    _AmpChannelsToMonitor = value;
                    OnPropertyChanged("AmpChannelsToMonitor");
                }
            }
        }

        public Boolean FaultLEDState
        {
            get
            {
                return this._FaultLEDState;
            }
            set
            {
                if (value != _FaultLEDState)
                {
                    _FaultLEDState = value;

                    OnPropertyChanged("FaultLEDState");

                    // While disabled, no schedule is sent. A change to a fault only sets
                    // BuzzerAcknowledged to true, and a change back to OK leaves it as it was.
                    if (_Disabled == false)
                    {
                        RunGpzSchedules();
                    }
                    else
                    {
                        if (this._FaultLEDState)
                        {
                            this.BuzzerAcknowledged = true;
                        }
                    }
                }
            }
        }

        public Schedule FailSchedule
        {
            get
            {
                return this._FailSchedule;
            }
            set
            {
                if (value != this._FailSchedule)
                {
                    this._FailSchedule = value;

                    OnPropertyChanged("FailSchedule");
                }
            }
        }

        public Schedule OKSchedule
        {
            get
            {
                return this._OKSchedule;
            }
            set
            {
                if (value != this._OKSchedule)
                {
                    this._OKSchedule = value;

                    OnPropertyChanged("OKSchedule");
                }
            }
        }

        public Boolean BuzzerAcknowledged
        {
            get
            {
                return this._BuzzerAcknowledged;
            }
            set
            {
                if (value != this._BuzzerAcknowledged)
                {
                    this._BuzzerAcknowledged = value;

                    OnPropertyChanged("BuzzerAcknowledged");
                }
            }
        }

        public Boolean Disabled
        {
            get
            {
                return _Disabled;
            }
            set
            {
                if (value != _Disabled)
                {
                    _Disabled = value;

                    OnPropertyChanged("Disabled");

                    // Re-enabling sends the schedule for the current LED state and clears the
                    // acknowledgement. Disabling sends no schedule at all.
                    if (_Disabled == false)
                    {
                        RunGpzSchedules();
                    }
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// For example, devices {a: true}, outputs {g: true} and no channels give true because of
        /// the failed output, while all three empty give false. It only reports the result and
        /// never sets FaultLEDState.
        /// </summary>
        public Boolean GetFaultState()
        {
            if(DevicesToMonitor.ContainsValue(false) || OutputsToMonitor.ContainsValue(true) || AmpChannelsToMonitor.ContainsValue(false))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Private Methods

        private void RunGpzSchedules()
        {
            // The acknowledgement is cleared before the schedule goes out, so each LED change
            // while enabled starts unacknowledged. The notification for that change is raised
            // first.
            this.BuzzerAcknowledged = false;

            if (this._FaultLEDState)
            {
                GPZCommunication.SetGPZOnOff(this.FailSchedule);
            }
            else
            {
                GPZCommunication.SetGPZOnOff(this.OKSchedule);
            }
        }

        #endregion
    }
}
