/*
 * Tracks one zone's voice alarm state and turns each change into outgoing actions: a light
 * schedule sent through GPZCommunication.SetGPZOnOff and a voice schedule announced through
 * EN54Events.OnVoiceAlarmScheduleNeedsToRun. The LED state, Disabled and Silenced setters share
 * the private fields and RunGpzSchedules, and each setter acts only when the value really changes,
 * so writing the current value again triggers nothing. Schedules should be assigned before state
 * changes, because the current ON and OFF schedules are read at the moment of the change.
 */
using System;
using PRILALIO.Events;

namespace PRILALIO
{
    [Serializable]
    public class GPZZoneVoiceAlaram : PRILALIO.Base.PRILALIOBase
    {
        public GPZZoneVoiceAlaram()
        {

        }

        private bool _VoiceAlarmLEDState;
        /// <summary>
        /// While enabled, each change re-runs the schedules for the new state; while disabled, no
        /// schedule runs, but turning the LED on marks the buzzer acknowledged. For example,
        /// Disabled = true and then LED false to true leaves BuzzerAcknowledged true and announces
        /// nothing.
        /// </summary>
        public bool VoiceAlarmLEDState 
        {
            get { return _VoiceAlarmLEDState; }
            set
            {
                if (value != _VoiceAlarmLEDState)
                {
                    _VoiceAlarmLEDState = value;
                    this.OnPropertyChanged("VoiceAlarmLEDState");
                    if (!_Disabled)
                    {
                        RunGpzSchedules();
                    }
                    else
                    {
                        if (_VoiceAlarmLEDState)
                        {
                            BuzzerAcknowledged = true;
                        }
                    }
                }
            }
        }

        private Schedule _VoiceAlarmONSchedule;
        public Schedule VoiceAlarmONSchedule
        {
            get { return _VoiceAlarmONSchedule; }
            set
            {
                if (value != _VoiceAlarmONSchedule)
                {
                    _VoiceAlarmONSchedule = value;
                    this.OnPropertyChanged("VoiceAlarmONSchedule");
                }
            }
        }

        private Schedule _VoiceAlarmOFFSchedule;
        public Schedule VoiceAlarmOFFSchedule
        {
            get { return _VoiceAlarmOFFSchedule; }
            set
            {
                if (value != _VoiceAlarmOFFSchedule)
                {
                    _VoiceAlarmOFFSchedule = value;
                    this.OnPropertyChanged("VoiceAlarmOFFSchedule");
                }
            }
        }

        private bool _VoiceAlarmSilenced;
        /// <summary>
        /// Acts only while the LED state is on: silencing announces the OFF voice schedule, and
        /// unsilencing announces the ON one; with the LED off, only the flag changes. The buzzer
        /// flag is written through its field here, so no BuzzerAcknowledged notification comes from
        /// this setter.
        /// </summary>
        public bool VoiceAlarmSilenced
        {
            get { return _VoiceAlarmSilenced; }
            set
            {
                if (value != _VoiceAlarmSilenced)
                {
                    _VoiceAlarmSilenced = value;
                    this.OnPropertyChanged("VoiceAlarmSilenced");

                    if (_VoiceAlarmLEDState)
                    {
                        if (_VoiceAlarmSilenced)
                        {
                            EN54Events.OnVoiceAlarmScheduleNeedsToRun(VoiceAlarmOFFSchedule);
                            _BuzzerAcknowledged = true;
                        }
                        else
                        {
                            EN54Events.OnVoiceAlarmScheduleNeedsToRun(VoiceAlarmONSchedule);
                            _BuzzerAcknowledged = false;
                        }
                    }
                }
            }
        }

        private bool _BuzzerAcknowledged;
        public bool BuzzerAcknowledged
        {
            get { return _BuzzerAcknowledged; }
            set
            {
                if (value != _BuzzerAcknowledged)
                {
                    _BuzzerAcknowledged = value;
                    this.OnPropertyChanged("BuzzerAcknowledged");
                }
            }
        }

        private bool _Disabled;
        /// <summary>
        /// Re-enabling calls RunGpzSchedules so the outputs match whatever the LED state became
        /// while disabled; disabling sends nothing.
        /// </summary>
        public bool Disabled 
        {
            get { return _Disabled; }
            set
            {
                if (value != _Disabled)
                {
                    _Disabled = value;
                    this.OnPropertyChanged("Disabled");
                    
                    if (!_Disabled)
                    {
                        RunGpzSchedules();
                    }
                }
            }
        }

        private bool _ManualAlarmSet;
        /// <summary>
        /// Only stores the value and notifies; no schedule in this class reads it.
        /// </summary>
        public bool ManualAlarmSet
        {
            get { return _ManualAlarmSet; }
            set
            {
                if (value != _ManualAlarmSet)
                {
                    _ManualAlarmSet = value;
                    this.OnPropertyChanged("ManualAlarmSet");
                }
            }
        }

        private Schedule _VoiceAlarmLightONSchedule;
        public Schedule VoiceAlarmLightONSchedule
        {
            get { return _VoiceAlarmLightONSchedule; }
            set
            {
                if (value != _VoiceAlarmLightONSchedule)
                {
                    _VoiceAlarmLightONSchedule = value;
                    this.OnPropertyChanged("VoiceAlarmLightONSchedule");
                }
            }
        }

        private Schedule _VoiceAlarmLightOFFSchedule;
        public Schedule VoiceAlarmLightOFFSchedule
        {
            get { return _VoiceAlarmLightOFFSchedule; }
            set
            {
                if (value != _VoiceAlarmLightOFFSchedule)
                {
                    _VoiceAlarmLightOFFSchedule = value;
                    this.OnPropertyChanged("VoiceAlarmLightOFFSchedule");
                }
            }
        }

        /// <summary>
        /// Resets the buzzer through its property first, so listeners are told. With the LED on, it
        /// clears the silence flag through the field, raising no VoiceAlarmSilenced notification,
        /// so a later Silenced = true still counts as a change; it then sends the light ON schedule
        /// and announces the voice ON schedule. With the LED off, it sends the OFF pair instead.
        /// </summary>
        private void RunGpzSchedules()
        {
            BuzzerAcknowledged = false;
            if(_VoiceAlarmLEDState)
            {
                _VoiceAlarmSilenced = false;
                GPZCommunication.SetGPZOnOff(VoiceAlarmLightONSchedule);
                EN54Events.OnVoiceAlarmScheduleNeedsToRun(VoiceAlarmONSchedule);
            }
            else
            {
                GPZCommunication.SetGPZOnOff(VoiceAlarmLightOFFSchedule);
                EN54Events.OnVoiceAlarmScheduleNeedsToRun(VoiceAlarmOFFSchedule);
            }
        }
    }
}
