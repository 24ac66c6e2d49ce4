/*
 * Publishes program-wide alarm-system notifications through static events on EN54Events, plus two
 * argument types, one carrying a schedule and one carrying zone indexes and a status. Code
 * anywhere calls an On… method, which checks for subscribers and, if there are any, invokes every
 * handler with a null sender, so handlers must read all context from the argument object. Because
 * the events are static, one set of subscriptions is shared by the whole program and lasts until
 * each handler removes itself.
 */
using System;
using System.Xml.Serialization;

namespace PRILALIO.Events
{
    /// <summary>
    /// Carries the Schedule that handlers should start; OnVoiceAlarmScheduleNeedsToRun builds it
    /// from whatever schedule it is given, null included.
    /// </summary>
    public class ScheduleNeedsToRunEventArgs : EventArgs
    {
        private Schedule _schedule;
        /// <summary>
        /// Read-only: the schedule is fixed at construction, so a handler cannot swap it for
        /// another.
        /// </summary>
        public Schedule Sched
        {
            get { return _schedule; }
        }

        public ScheduleNeedsToRunEventArgs(Schedule schedule)
        {
            _schedule = schedule;
        }
    }

    /// <summary>
    /// Carries two indexes and an on/off status; unlike ScheduleNeedsToRunEventArgs, all three
    /// properties have public setters, so a handler can change them after construction.
    /// </summary>
    public class GetMultiSVEventArgs : EventArgs
    {
        public GetMultiSVEventArgs(int gpzIndex, int gpzZoneIndex, bool status)
        {
            GPZIndex = gpzIndex;
            GPZZoneIndex = gpzZoneIndex;
            Status = status;
        }
        public int GPZZoneIndex { get; set; }
        public int GPZIndex { get; set; }
        public bool Status { get; set; }
    }

    /// <summary>
    /// Holds only static events and their raisers, so nothing needs an instance of this class, and
    /// every raiser passes null as the sender.
    /// </summary>
    public class EN54Events
    {
        #region PRILALIO En 54 Events
        /// <summary>
        /// Each raiser below follows the same pattern: the null test skips the call when nobody has
        /// subscribed, since invoking a null delegate would throw NullReferenceException.
        /// </summary>
        public static event EventHandler<PingStatusChangedEventArgs> PingStatusChange;
        public static void OnPingStatusChange(PingStatusChangedEventArgs pingStatusChangedEventArgs)
        {
            if (PingStatusChange != null)
            {
                PingStatusChange(null, pingStatusChangedEventArgs);
            }
        }

        public static event EventHandler<HeardAudioStatusChangedEventArgs> HeardAudioStatusChange;
        public static void OnHeardAudioStatusChange(HeardAudioStatusChangedEventArgs heardAudioStatusChangedEventArgs)
        {
            if (HeardAudioStatusChange != null)
            {
                HeardAudioStatusChange(null, heardAudioStatusChangedEventArgs);
            }
        }

        public static event EventHandler<AmplifierHeardAudioStatusChangedEventArgs> AmplifierHeardAudioStatusChange;
        public static void OnAmplifierHeardAudioStatusChange(AmplifierHeardAudioStatusChangedEventArgs amplifierHeardAudioStatusChangedEventArgs)
        {
            if (AmplifierHeardAudioStatusChange != null)
            {
                AmplifierHeardAudioStatusChange(null, amplifierHeardAudioStatusChangedEventArgs);
            }
        }

        public static event EventHandler<ZoneDisablementChangeEventArgs> ZoneDisablementChange;
        public static void OnZoneDisablementChange(ZoneDisablementChangeEventArgs zoneDisablementChangeEventArgs)
        {
            if (ZoneDisablementChange != null)
            {
                ZoneDisablementChange(null, zoneDisablementChangeEventArgs);
            }
        }

        public static event EventHandler<LocateButtonPressedEventArgs> LocateButtonPressed;
        public static void OnLocateButtonPressed(LocateButtonPressedEventArgs locateButtonPressed)
        {
            if (LocateButtonPressed != null)
            {
                LocateButtonPressed(null, locateButtonPressed);
            }
        }

        public static event EventHandler<PowerSupplyChangedEventArgs> PowerSupplyChanged;
        public static void OnPowerSupplyChanged(PowerSupplyChangedEventArgs powerSupplyChanged)
        {
            if (PowerSupplyChanged != null)
            {
                PowerSupplyChanged(null, powerSupplyChanged);
            }
        }

        public static event EventHandler<ResetButtonPressedEventArgs> ResetButtonPressed;
        public static void OnResetButtonPressed(ResetButtonPressedEventArgs resetButtonPressed)
        {
            if (ResetButtonPressed != null)
            {
                ResetButtonPressed(null, resetButtonPressed);
            }
        }

        public static event EventHandler<ZoneAlarmTriggeredEventArgs> ZoneAlarmTriggered;
        public static void OnZoneAlarmTriggered(ZoneAlarmTriggeredEventArgs zoneAlarmTriggered)
        {
            if (ZoneAlarmTriggered != null)
            {
                ZoneAlarmTriggered(null, zoneAlarmTriggered);
            }
        }

        public static event EventHandler<SystemSoftwareErrorEventArgs> SystemSoftwareError;
        /// <summary>
        /// Wraps the bare message in a new SystemSoftwareErrorEventArgs here, so callers pass only
        /// text and never build the argument object.
        /// </summary>
        public static void OnSystemSoftwareError(String message)
        {
            if (SystemSoftwareError != null)
            {
                SystemSoftwareError(null, new SystemSoftwareErrorEventArgs(message));
            }
        }

        public static event EventHandler<EventArgs> SystemMemoryError;
        /// <summary>
        /// Carries no data; subscribers learn only that the condition occurred.
        /// </summary>
        public static void OnSystemMemoryError()
        {
            if (SystemMemoryError != null)
            {
                SystemMemoryError(null, new EventArgs());
            }
        }

        public static event EventHandler<ScheduleNeedsToRunEventArgs> VoiceAlarmScheduleNeedsToRun;
        /// <summary>
        /// Raised by GPZZoneVoiceAlaram whenever a zone's alarm or silence state selects its ON or
        /// OFF schedule; the schedule is passed through unchanged, even if null.
        /// </summary>
        public static void OnVoiceAlarmScheduleNeedsToRun(Schedule schedule)
        {
            if (VoiceAlarmScheduleNeedsToRun != null)
            {
                VoiceAlarmScheduleNeedsToRun(null, new ScheduleNeedsToRunEventArgs(schedule));
            }
        }

        public static event EventHandler<CutEventArgs> CutError;
        public static void OnCutError(CutEventArgs args)
        {
            if (CutError != null)
            {
                CutError(null, args);
            }
        }

        public static event EventHandler<ShortEventArgs> OpenError;
        public static void OnOpenError(ShortEventArgs args)
        {
            if (OpenError != null)
            {
                OpenError(null, args);
            }
        }

        public static event EventHandler<EventArgs> FaultReset;
        /// <summary>
        /// Like OnSystemMemoryError, sends a fresh empty EventArgs on each call, so subscribers
        /// learn only that faults were reset.
        /// </summary>
        public static void OnFaultReset()
        {
            if (FaultReset != null)
            {
                FaultReset(null, new EventArgs());
            }
        }
        #endregion
    }
}
