/*
 * Drives a panel display from reported fault and alarm states, using reference counts and a
 * background thread that sends matching schedules through GPZCommunication.SetGPZOnOff. Callers
 * raise and clear states with EnableDisplayState and RemoveDisplayState. The first report of a
 * state adds it to the active list, and the last clear removes it. The current message becomes the
 * single active state, or MultipleStates when several are active. Start builds the schedules for
 * one panel IP, resets all counts and starts the loop; Stop ends it. The loop sends Quiescent once
 * when nothing is active. Otherwise it repeats the current message and alternates it with a buzzer
 * prompt, except ZoneDisabled, which is sent once and held. Caller threads and the loop share the
 * counts, the active list and the current message.
 */
namespace PRILALIO
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using PRILALIO.Base;
    using PRILALIO.Events;
    #endregion

    [Serializable]
    public class GPZDisplay : PRILALIOBase
    {
        #region Fields
        private object _switchDisplayLock = new object();
        private object _activeMessagesLock;
        private object _activeStatesLock = new object();
        /// <summary>
        /// These are per-state report counts. Each EnableDisplayState call adds one and each
        /// RemoveDisplayState call takes one away, clamped at zero. A state is added to the active
        /// list on its first report and removed when its count falls below one.
        /// </summary>
        private volatile int _GeneralVoiceAlarmCount;
        private volatile int _ManualVoicAlarmCount;
        private volatile int _PowerSupplyFaultCount;
        private volatile int _GroundFaultCount;
        private volatile int _FuseFaultCount;
        private volatile int _ShortFaultCount;
        private volatile int _TransmissionPathFaultCount;
        private volatile int _FireAlarmTransmissionPathFaultCount;
        private volatile int _AmplifierFailureFaultCount;
        private volatile int _SystemSoftwareFaultCount;
        private volatile int _SystemMemoryFaultCount;
        private volatile int _ZoneDisabledCount;
        private volatile int _CycleLocatButtonMessageCount;
        /// <summary>
        /// This is the message the loop shows while states are active: the only active state, or
        /// MultipleStates when several are. It is volatile because caller threads write it and the
        /// display thread reads it.
        /// </summary>
        private volatile GPZDisplayState _currentPanelMessage;
        /// <summary>
        /// Rebuilt on every Start for the given panel address. Every state the display thread looks
        /// up must have an entry here, or the lookup throws and the rest of that loop pass is skipped.
        /// </summary>
        private Dictionary<GPZDisplayState, Schedule> _displayMessages;
        private Schedule _SwitchDisplay;
        /// <summary>
        /// Active states in the order they were first reported, with no duplicates. It is changed
        /// under _activeStatesLock and read by the display thread on every pass.
        /// </summary>
        private List<GPZDisplayState> _activeSystemStates;
        /// <summary>
        /// The thread is not serialized, so a deserialized instance has no running loop until Start
        /// is called.
        /// </summary>
        [NonSerialized]
        private Thread _updateDisplayThread;
        /// <summary>
        /// Stop clears this flag, and the display thread then exits at the top of its next pass.
        /// </summary>
        private bool _updating;
        #endregion

        #region Constructor
        /// <summary>
        /// Sets up the empty state list and zeroed counts. _displayMessages is built only by Start,
        /// because the schedules need the panel IP.
        /// </summary>
        public GPZDisplay()
        {
            _activeMessagesLock = new object();
            _activeSystemStates = new List<GPZDisplayState>();

            _GeneralVoiceAlarmCount = 0;
            _ManualVoicAlarmCount = 0;
            _PowerSupplyFaultCount = 0;
            _GroundFaultCount = 0;
            _FuseFaultCount = 0;
            _ShortFaultCount = 0;
            _TransmissionPathFaultCount = 0;
            _FireAlarmTransmissionPathFaultCount = 0;
            _AmplifierFailureFaultCount = 0;
            _SystemSoftwareFaultCount = 0;
            _SystemMemoryFaultCount = 0;
            _ZoneDisabledCount = 0;
            _CycleLocatButtonMessageCount = 0;
        }
        #endregion

        #region Methods

        public void Start(string gpzIp)
        {
            // Ends any earlier display thread first, so a restart does not leave an older loop
            // still sending to the panel.
            Stop();

            _activeStatesLock = new object();
        
            // The messages are rebuilt for the new IP, and the list and counts are cleared. A
            // restart therefore begins with nothing reported, and the loop's first pass sends
            // Quiescent.
            BuildDisplayMessagesDictionary(gpzIp);
            _activeSystemStates.Clear();

            _GeneralVoiceAlarmCount = 0;
            _ManualVoicAlarmCount = 0;
            _PowerSupplyFaultCount = 0;
            _GroundFaultCount = 0;
            _FuseFaultCount = 0;
            _ShortFaultCount = 0;
            _TransmissionPathFaultCount = 0;
            _FireAlarmTransmissionPathFaultCount = 0;
            _AmplifierFailureFaultCount = 0;
            _SystemSoftwareFaultCount = 0;
            _SystemMemoryFaultCount = 0;
            _ZoneDisabledCount = 0;
            _CycleLocatButtonMessageCount = 0;
            // The flag must be set before the thread starts. Otherwise the thread's first while
            // check could read false and exit at once.
            _updating = true;

            _updateDisplayThread = new Thread(UpdateDisplay);
            _updateDisplayThread.Name = "Update GPZ Display";
            // As a background thread, it does not keep the process alive at shutdown.
            _updateDisplayThread.IsBackground = true;
            _updateDisplayThread.Start();
        }

        public void Stop()
        {
            // Clearing the flag alone rarely stops the thread in time. A pass can sleep 4000 +
            // 4000 + 500 ms, so the 100 ms Join usually times out and the thread is aborted
            // instead.
            _updating = false;

            try
            {
                if (_updateDisplayThread != null)
                {
                    if (!_updateDisplayThread.Join(100))
                    {
                        _updateDisplayThread.Abort();
                    }

                    // Cleared so that a later Stop or Start skips the join.
                    _updateDisplayThread = null;
                }
            }
            catch (Exception)
            {
                // Catch un-needed exception here
            }
        }

        private void UpdateDisplay()
        {
            // displayQuiescent makes Quiescent go out once per idle period instead of every 500
            // ms. alreadyDisplaying makes ZoneDisabled go out once and then be held.
            bool displayQuiescent = false;
            bool alreadyDisplaying = false;

            // An exception ends only the current pass, not the loop. A ThreadAbortException is the
            // exception: the runtime re-raises it after its catch block, so an abort from Stop
            // still ends the thread.
            while (_updating)
            {
                try
                {
                    // Idle case: Quiescent is sent on the first pass after the last state clears.
                    // After that, each pass only sleeps 500 ms until a state is reported.
                    if (_activeSystemStates.Count == 0 && !displayQuiescent)
                    {
                        GPZCommunication.SetGPZOnOff(_displayMessages[GPZDisplayState.Quiescent]);

                        _currentPanelMessage = GPZDisplayState.Quiescent;
                        displayQuiescent = true;
                        alreadyDisplaying = false;
                    }
                    else if (_activeSystemStates.Count > 0)
                    {
                        // Reset here so that Quiescent is sent again the next time the list
                        // becomes empty.
                        displayQuiescent = false;

                        // ZoneDisabled is held with no repeats and no buzzer prompts. The first
                        // pass sets alreadyDisplaying before the check below, so even that pass
                        // skips the prompt.
                        if (_currentPanelMessage == GPZDisplayState.ZoneDisabled)
                        {
                            if (!alreadyDisplaying)
                            {
                                GPZCommunication.SetGPZOnOff(_displayMessages[_currentPanelMessage]);
                                alreadyDisplaying = true;
                            }
                        }
                        else
                        {
                            // Any other message, MultipleStates included, is resent on every pass.
                            // alreadyDisplaying is cleared so that a later return to ZoneDisabled
                            // sends it once more.
                            alreadyDisplaying = false;
                            GPZCommunication.SetGPZOnOff(_displayMessages[_currentPanelMessage]);
                        }

                        // The message stays up for 4 s before the buzzer prompt replaces it.
                        Thread.Sleep(4000);

                        // A full pass with a prompt takes about 4 + 4 + 0.5 = 8.5 s, plus send
                        // time. A held ZoneDisabled pass takes 4 + 0.5 s.
                        if (!alreadyDisplaying)
                        {
                            if (BuzzerSilencedWatcher)
                            {
                                GPZCommunication.SetGPZOnOff(_displayMessages[GPZDisplayState.ReinstateBuzzerMsg]);
                                Thread.Sleep(4000);
                            }
                            else
                            {
                                GPZCommunication.SetGPZOnOff(_displayMessages[GPZDisplayState.DisableBuzzerMsg]);
                                Thread.Sleep(4000);
                            }
                        }
                    }

                    // Pause between passes. It is also the only wait in an idle pass.
                    Thread.Sleep(500);
                }
                catch (ThreadAbortException)
                {
                    // do nothing, catch and exit
                } 
                catch (ThreadInterruptedException)
                {
                    // do nothing, keep running
                } 
                catch
                {
                    // catch to prevent unhandled processor faulted state, and wait as a pass does
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Returns the live list itself, not a snapshot. Callers see later additions and removals,
        /// which are made under _activeStatesLock.
        /// </summary>
        public List<GPZDisplayState> GetActiveDisplayStates()
        {
            return _activeSystemStates;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read each time a buzzer prompt is due. True selects ReinstateBuzzerMsg and false selects
        /// DisableBuzzerMsg, so a change takes effect at the next prompt.
        /// </summary>
        public bool BuzzerSilencedWatcher { get; set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// Each display message is a one-action NotifyGPZ schedule for the given IP, with
        /// LightValue true and SvId "1". Messages differ only in objectId.
        /// </summary>
        private Schedule CreateSwitchDisplaySchedule(string gpzIp, string objectId)
        {
            Schedule result = new Schedule();
            ScheduleAction sa = new ScheduleAction();

            sa.ScheduleActionType = ScheduleActionTypes.NotifyGPZ;
            sa.GpzInfo.LightValue = true;
            sa.GpzInfo.SvId = "1";
            sa.GpzInfo.ObjectId = objectId;
            sa.GpzInfo.IP = gpzIp;

            result.ScheduleActions.Add(sa);

            return result;
        }

        private void BuildDisplayMessagesDictionary(string ip)
        {
            // A new dictionary is built on every Start, so an IP change replaces every entry. Add
            // throws on a duplicate key, so each state can be listed only once.
            _displayMessages = new Dictionary<GPZDisplayState, Schedule>();

            // These twelve counted fault and alarm states match the cases in EnableDisplayState,
            // RemoveDisplayState and ShouldMessageDisplay.
            _displayMessages.Add(GPZDisplayState.AmplifierFailureFault, CreateSwitchDisplaySchedule(ip, "0200006a"));
            _displayMessages.Add(GPZDisplayState.FireAlarmTransmissionPathFault, CreateSwitchDisplaySchedule(ip, "02000072"));
            _displayMessages.Add(GPZDisplayState.FuseFault, CreateSwitchDisplaySchedule(ip, "02000066"));
            _displayMessages.Add(GPZDisplayState.GeneralVoiceAlarm, CreateSwitchDisplaySchedule(ip, "02000062"));
            _displayMessages.Add(GPZDisplayState.GroundFault, CreateSwitchDisplaySchedule(ip, "02000065"));
            _displayMessages.Add(GPZDisplayState.ManualVoiceAlarm, CreateSwitchDisplaySchedule(ip, "02000063"));
            _displayMessages.Add(GPZDisplayState.PowerSupplyFault, CreateSwitchDisplaySchedule(ip, "02000064"));
            _displayMessages.Add(GPZDisplayState.ShortFault, CreateSwitchDisplaySchedule(ip, "02000067"));
            _displayMessages.Add(GPZDisplayState.SystemMemoryFault, CreateSwitchDisplaySchedule(ip, "0200006c"));
            _displayMessages.Add(GPZDisplayState.SystemSoftwareFault, CreateSwitchDisplaySchedule(ip, "0200006b"));
            _displayMessages.Add(GPZDisplayState.TransmissionPathFault, CreateSwitchDisplaySchedule(ip, "02000068"));
            _displayMessages.Add(GPZDisplayState.ZoneDisabled, CreateSwitchDisplaySchedule(ip, "0200006f"));

            // These states are shown but never counted: the two buzzer prompts, the idle message
            // and the several-states message. That brings the total to 16 entries.
            _displayMessages.Add(GPZDisplayState.DisableBuzzerMsg, CreateSwitchDisplaySchedule(ip, "0200006d"));
            _displayMessages.Add(GPZDisplayState.ReinstateBuzzerMsg, CreateSwitchDisplaySchedule(ip, "0200006e"));
            _displayMessages.Add(GPZDisplayState.Quiescent, CreateSwitchDisplaySchedule(ip, "02000070"));
            _displayMessages.Add(GPZDisplayState.MultipleStates, CreateSwitchDisplaySchedule(ip, "02000071"));
        }

        /// <summary>
        /// True while a counted state has an outstanding report. Quiescent, MultipleStates and the
        /// buzzer prompts have no count and give false.
        /// </summary>
        private bool ShouldMessageDisplay(GPZDisplayState state)
        {
            switch (state)
            {
                case GPZDisplayState.AmplifierFailureFault: return _AmplifierFailureFaultCount > 0;
                case GPZDisplayState.FireAlarmTransmissionPathFault: return _FireAlarmTransmissionPathFaultCount > 0;
                case GPZDisplayState.FuseFault: return _FuseFaultCount > 0;
                case GPZDisplayState.GeneralVoiceAlarm: return _GeneralVoiceAlarmCount > 0;
                case GPZDisplayState.GroundFault: return _GroundFaultCount > 0;
                case GPZDisplayState.ManualVoiceAlarm: return _ManualVoicAlarmCount > 0;
                case GPZDisplayState.PowerSupplyFault: return _PowerSupplyFaultCount > 0;
                case GPZDisplayState.ShortFault: return _ShortFaultCount > 0;
                case GPZDisplayState.SystemMemoryFault: return _SystemMemoryFaultCount > 0;
                case GPZDisplayState.SystemSoftwareFault: return _SystemSoftwareFaultCount > 0;
                case GPZDisplayState.TransmissionPathFault: return _TransmissionPathFaultCount > 0;
                case GPZDisplayState.ZoneDisabled: return _ZoneDisabledCount > 0;
            }

            return false;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Each call adds one report, and only the first one (count going from 0 to 1) adds the
        /// state to the list. For example, GroundFault reported twice gives a count of 2 with one
        /// list entry, and two removals are then needed to clear it. A state without a case changes
        /// no count but still reruns the message choice below.
        /// </summary>
        public void EnableDisplayState(GPZDisplayState state)
        {
            switch (state)
            {
                case GPZDisplayState.AmplifierFailureFault:
                    _AmplifierFailureFaultCount++;
                    if (_AmplifierFailureFaultCount == 1)
                    {
                        AddToActiveList(state);
                    }
                    break;

                case GPZDisplayState.FireAlarmTransmissionPathFault:
                    _FireAlarmTransmissionPathFaultCount++;
                    if (_FireAlarmTransmissionPathFaultCount == 1)
                    {
                        AddToActiveList(state);
                    }
                    break;

                case GPZDisplayState.FuseFault:
                    _FuseFaultCount++;
                    if (_FuseFaultCount == 1)
                    {
                        AddToActiveList(state);
                    }
                    break;

                case GPZDisplayState.GeneralVoiceAlarm:
                    _GeneralVoiceAlarmCount++;
                    if (_GeneralVoiceAlarmCount == 1)
                    {
                        AddToActiveList(state);
                    }
                    break;

                case GPZDisplayState.GroundFault:
                    _GroundFaultCount++;
                    if (_GroundFaultCount == 1)
                    {
                        AddToActiveList(state);
                    }
                    break;

                case GPZDisplayState.ManualVoiceAlarm:
                    _ManualVoicAlarmCount++;
                    if (_ManualVoicAlarmCount == 1)
                    {
                        AddToActiveList(state);
                    }
                    break;

                case GPZDisplayState.PowerSupplyFault:
                    _PowerSupplyFaultCount++;
                    if (_PowerSupplyFaultCount == 1)
                    {
                        AddToActiveList(state);
                    }
                    break;

                case GPZDisplayState.ShortFault:
                    _ShortFaultCount++;
                    if (_ShortFaultCount == 1)
                    {
                        AddToActiveList(state);
                    }
                    break;

                case GPZDisplayState.SystemMemoryFault:
                    _SystemMemoryFaultCount++;
                    if (_SystemMemoryFaultCount == 1)
                    {
                        AddToActiveList(state);
                    }
                    break;

                case GPZDisplayState.SystemSoftwareFault:
                    _SystemSoftwareFaultCount++;
                    if (_SystemSoftwareFaultCount == 1)
                    {
                        AddToActiveList(state);
                    }
                    
                    break;

                case GPZDisplayState.TransmissionPathFault:
                    _TransmissionPathFaultCount++;
                    if (_TransmissionPathFaultCount == 1)
                    {
                        AddToActiveList(state);
                    }

                    break;

                case GPZDisplayState.ZoneDisabled:
                    _ZoneDisabledCount++;
                    if (_ZoneDisabledCount == 1)
                    {
                        AddToActiveList(state);
                    }
                    break;
            }

            // Picks what the loop shows. With GroundFault alone, GroundFault is shown. Once
            // FuseFault is also active, MultipleStates is shown. With an empty list, the current
            // message is left as it was.
            if (_activeSystemStates.Count == 1)
            {
                _currentPanelMessage = _activeSystemStates[0];
            }

            if (_activeSystemStates.Count > 1)
            {
                _currentPanelMessage = GPZDisplayState.MultipleStates;
            }
        }

        /// <summary>
        /// Each call removes one report. When the count drops below one, the state leaves the list
        /// and the count is clamped to 0. An extra removal (0 → -1 → 0) therefore does nothing and
        /// needs no matching enable later.
        /// </summary>
        public void RemoveDisplayState(GPZDisplayState state)
        {
            switch (state)
            {
                case GPZDisplayState.AmplifierFailureFault:
                    _AmplifierFailureFaultCount--;
                    if (_AmplifierFailureFaultCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _AmplifierFailureFaultCount = 0;
                    }
                    break;

                case GPZDisplayState.FireAlarmTransmissionPathFault:
                    _FireAlarmTransmissionPathFaultCount--;
                    if (_FireAlarmTransmissionPathFaultCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _FireAlarmTransmissionPathFaultCount = 0;
                    }
                    break;

                case GPZDisplayState.FuseFault:
                    _FuseFaultCount--;
                    if (_FuseFaultCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _FuseFaultCount = 0;
                    }
                    break;

                case GPZDisplayState.GeneralVoiceAlarm:
                    _GeneralVoiceAlarmCount--;
                    if (_GeneralVoiceAlarmCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _GeneralVoiceAlarmCount = 0;
                    }
                    break;

                case GPZDisplayState.GroundFault:
                    _GroundFaultCount--;
                    if (_GroundFaultCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _GroundFaultCount = 0;
                    }
                    break;

                case GPZDisplayState.ManualVoiceAlarm:
                    _ManualVoicAlarmCount--;
                    if (_ManualVoicAlarmCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _ManualVoicAlarmCount = 0;
                    }
                    break;

                case GPZDisplayState.PowerSupplyFault:
                    _PowerSupplyFaultCount--;
                    if (_PowerSupplyFaultCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _PowerSupplyFaultCount = 0;
                    }
                    break;

                case GPZDisplayState.ShortFault:
                    _ShortFaultCount--;
                    if (_ShortFaultCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _ShortFaultCount = 0;
                    }
                    break;

                case GPZDisplayState.SystemMemoryFault:
                    _SystemMemoryFaultCount--;
                    if (_SystemMemoryFaultCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _SystemMemoryFaultCount = 0;
                    }
                    break;

                case GPZDisplayState.SystemSoftwareFault:
                    _SystemSoftwareFaultCount--;
                    if (_SystemSoftwareFaultCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _SystemSoftwareFaultCount = 0;
                    }
                    break;

                case GPZDisplayState.TransmissionPathFault:
                    _TransmissionPathFaultCount--;
                    if (_TransmissionPathFaultCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _TransmissionPathFaultCount = 0;
                    }
                    break;

                case GPZDisplayState.ZoneDisabled:
                    _ZoneDisabledCount--;
                    if (_ZoneDisabledCount < 1)
                    {
                        RemoveFromActiveList(state);
                        _ZoneDisabledCount = 0;
                    }
                    break;
            }

            // Only the one-state case resets the message here. Going from GroundFault and
            // FuseFault down to FuseFault shows FuseFault. With two or more left, MultipleStates
            // stays. With none left, the loop switches to Quiescent by itself.
            if (_activeSystemStates.Count == 1)
            {
                _currentPanelMessage = _activeSystemStates[0];
            }
        }

        private void RemoveFromActiveList(GPZDisplayState state)
        {
            // Removing a state that is not listed does nothing. The removal itself runs under
            // _activeStatesLock.
            if (_activeSystemStates.Contains(state))
            {
                // use monitor for lock
                lock (_activeStatesLock)
                {
                    _activeSystemStates.Remove(state);
                }
            }
        }

        private void AddToActiveList(GPZDisplayState state)
        {
            // Adding a state that is already listed does nothing. The list therefore holds each
            // state once, in order of first report.
            if (!_activeSystemStates.Contains(state))
            {
                // use monitor for lock
                lock (_activeStatesLock)
                {
                    _activeSystemStates.Add(state);
                }
            }
        }

        #endregion
        /// <summary>
        /// Zeroing each count first makes the following RemoveDisplayState calls clear the state no
        /// matter how many reports were outstanding. For example, a count of 3 becomes -1, which is
        /// clamped to 0 and removed.
        /// </summary>
        internal void ResetAllFaultsExceptDisabledAndSoftwareFault()
        {
            // The voice alarm counts are also left as they are. GeneralVoiceAlarm and
            // ManualVoiceAlarm keep their state, as do ZoneDisabled and SystemSoftwareFault.
            _PowerSupplyFaultCount = 0;
            _GroundFaultCount = 0;
            _FuseFaultCount = 0;
            _ShortFaultCount = 0;
            _TransmissionPathFaultCount = 0;
            _FireAlarmTransmissionPathFaultCount = 0;
            _AmplifierFailureFaultCount = 0;
            _SystemMemoryFaultCount = 0;

            // Each call also reruns the one-state check. If exactly one state remains at the end,
            // it becomes the current message.
            RemoveDisplayState(GPZDisplayState.PowerSupplyFault);
            RemoveDisplayState(GPZDisplayState.GroundFault);
            RemoveDisplayState(GPZDisplayState.FuseFault);
            RemoveDisplayState(GPZDisplayState.ShortFault);
            RemoveDisplayState(GPZDisplayState.TransmissionPathFault);
            RemoveDisplayState(GPZDisplayState.FireAlarmTransmissionPathFault);
            RemoveDisplayState(GPZDisplayState.AmplifierFailureFault);
            RemoveDisplayState(GPZDisplayState.SystemMemoryFault);
        }
    }
}
