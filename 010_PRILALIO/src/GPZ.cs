/*
 * Models one GPZ-2002 panel as a serializable object: twelve control inputs, six control outputs,
 * twenty-four GPIs and eight GPZ zones, plus its LEDs, buzzer, display and a per-device fault
 * table. Ping status events reach the panel only after SubscribeToEvents is called; they add or
 * remove entries in DeviceFaultDisplay, and ClearFaults and GetActiveDisplayInformation read or
 * reset that table, all four under one lock. Whether the panel needs saving comes from its own
 * dirty flag together with those of its control inputs and outputs. The LED and buzzer classes
 * send on/off schedules through GPZCommunication when their states change, and GPZHiQAddresses
 * holds fixed address strings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PRILALIO.Base;
using PRILALIO.Interfaces;

using System;
using System.Net;
using PRILALIO.Events;

namespace PRILALIO
{
    /// <summary>
    ///     The main GPZ-2002 Object. This class is serialized to the pdxn file format and represents all values
    ///     that are persisted from one run to the next.
    /// </summary>
    [Serializable]
    public class GPZ : PRILALIOBase, IPingable, IDisposable
    {
        private int _GPZIndex;
        private bool _IsDirty;
        private String _Name;

        /// <summary>
        /// NonSerialized keeps the test schedule out of the pdxn file, so after deserialization
        /// this field holds its default of null until TestSchedules is assigned again.
        /// </summary>
        [NonSerialized] private TestGpzLightSchedule _testSchedule;
        /// <summary>
        /// Field initializers run before this body, so every collection below already exists when
        /// the constructor fills it.
        /// </summary>
        public GPZ(string name, int index)
        {
            // Name is set first because each control input and output takes its display name and
            // DeviceOwner from it. Any non-null name also marks the new GPZ dirty through the Name
            // setter.
            Name = name;
            GPZIndex = index;
            ControlInputs.Clear();
            // Runs for i = 1 through 12, giving twelve inputs numbered from 1, with names such as
            // "<Name> Control Input 1".
            for (var i = 1; i < 13; i++)
            {
                ControlInputs.Add(new ControlInput(Name + " Control Input " + i.ToString(), i));
            }
            // DeviceOwner is set in a separate pass after all twelve inputs exist, so the owner is
            // always the Name the GPZ held at construction.
            foreach (var input in ControlInputs)
            {
                input.DeviceOwner = Name;
            }
            ControlOutputs.Clear();
            // Runs for i = 1 through 6, giving six outputs numbered from 1, with names such as
            // "<Name> Control Output 6".
            for (var i = 1; i < 7; i++)
            {
                ControlOutputs.Add(new ControlOutput(Name + " Control Output " + i.ToString(), i));
            }
            foreach (var output in ControlOutputs)
            {
                output.DeviceOwner = Name;
            }
            // The loop counts from 0, but each GPI gets i + 1, so the indices run from 1 to 24.
            for (var i = 0; i < 24; i++)
            {
                GPIs.Add(new GPI(i + 1));
            }
            // Creates eight GPZ zones numbered 1 to 8 in the same way.
            for (var i = 0; i < 8; i++)
            {
                GPZZones.Add(new GPZZone(i+1));
            }
            // This replaces the buzzer made by the field initializer. Because the reference
            // changes, the Buzzer setter raises a change notification.
            Buzzer = new GPZBuzzer();
        }
        /// <summary>
        /// The finalizer and an explicit Dispose call reach the same method, so the display's Stop
        /// can run twice for one object.
        /// </summary>
        ~GPZ()
        {
            Dispose();
        }

        // index of this device in the GPZ file.
        public int GPZIndex
        {
            get { return _GPZIndex; }
            // Unlike Name, changing the index raises a notification but does not mark the GPZ
            // dirty.
            set
            {
                if (_GPZIndex != value)
                {
                    _GPZIndex = value;
                    OnPropertyChanged("GPZIndex");
                }
            }
        }

        /// <summary>
        /// The getter returns true if this panel's own flag is set or if any control input or
        /// output is dirty. For example, with _IsDirty false and only input 3 dirty, the result is
        /// true.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // if you need a second opinion about whether or not the IsDirty variable 
                // has been set ..
                if (_IsDirty)
                {
                    return true;
                }

                // because different control inputs on the panel can fire the isDirty bit separately,
                // we need to check each control input's isDirty bit.
                foreach (var input in _ControlInputs)
                {
                    // The search stops at the first dirty input. Outputs are checked only when no
                    // input is dirty.
                    if (input.IsDirty)
                    {
                        return true;
                    }
                }

                foreach (var output in _ControlOutputs)
                {
                    if (output.IsDirty)
                    {
                        return true;
                    }
                }

                return false;
            }
            set
            {
                // Only a false assignment reaches the children: it clears every input and output
                // flag before the panel's own flag. Setting true marks the panel alone and leaves
                // the children as they are.
                if (!value)
                {
                    // if they are trying to set the GPZ.IsDirty value, we need to clear our 
                    // subordinate control inputs and outputs as well
                    foreach (var input in _ControlInputs)
                    {
                        input.IsDirty = false;
                    }
                    foreach (var output in _ControlOutputs)
                    {
                        output.IsDirty = false;
                    }
                }

                // The comparison is against the panel's own flag, not the combined getter. So if
                // only input 3 was dirty, setting false clears that input but raises no IsDirty
                // notification, because _IsDirty was already false.
                if (value != _IsDirty)
                {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }

        public String Name
        {
            get { return _Name; }
            set
            {
                if (value != _Name)
                {
                    _Name = value;
                    // Renaming marks the panel dirty before the Name notification is raised.
                    // Control inputs and outputs keep the names and DeviceOwner they were given at
                    // construction.
                    IsDirty = true;
                    OnPropertyChanged("Name");
                }
            }
        }

        public ObservableCollection<GPI> GPIs
        {
            get { return _GPIs; }
            set
            {
                if (_GPIs != value)
                {
                    _GPIs = value;
                    OnPropertyChanged("GPIs");
                }
            }
        }

        public ObservableCollection<HiQNetSubscription> HiQNetSubscriptions
        {
            get { return _HiQNetSubscriptions; }
            set
            {
                if (_HiQNetSubscriptions != value)
                {
                    _HiQNetSubscriptions = value;
                    OnPropertyChanged("HiQNetSubscriptions");
                }
            }
        }

        public ObservableCollection<EthernetTrigger> EthernetTriggers
        {
            get { return _EthernetTriggers; }
            set
            {
                if (_EthernetTriggers != value)
                {
                    _EthernetTriggers = value;
                    OnPropertyChanged("EthernetTriggers");
                }
            }
        }


        public ObservableCollection<PagingStation> ActivePagingStations
        {
            get { return _ActivePagingStations; }
            set
            {
                if (_ActivePagingStations != value)
                {
                    _ActivePagingStations = value;
                    OnPropertyChanged("ActivePagingStations");
                }
            }
        }

        public ObservableCollection<ControlInput> ControlInputs
        {
            get { return _ControlInputs; }
            set
            {
                if (_ControlInputs != value)
                {
                    _ControlInputs = value;
                    // Replacing the whole collection marks the panel dirty. Adding or removing
                    // items in the existing collection goes through no setter and does not.
                    IsDirty = true;
                    OnPropertyChanged("ControlInputs");
                    // A second notification is raised under the name "getControlInputs", so
                    // bindings on either name refresh.
                    OnPropertyChanged("getControlInputs");
                }
            }
        }

        public ObservableCollection<ControlOutput> ControlOutputs
        {
            get { return _ControlOutputs; }
            set
            {
                if (value != _ControlOutputs)
                {
                    _ControlOutputs = value;
                    // As with inputs, only replacing the collection marks the panel dirty, and the
                    // same pair of notifications is raised, including "getControlOutputs".
                    IsDirty = true;
                    OnPropertyChanged("ControlOutputs");
                    OnPropertyChanged("getControlOutputs");
                }
            }
        }

        public String IP
        {
            get { return _IP; }
            set
            {
                if (value != _IP)
                {
                    // The check runs before the assignment, so both the old and new value are
                    // tested, as for the heartbeat source address below.
                    if (!String.IsNullOrEmpty(value) || !String.IsNullOrEmpty(_IP))
                    {
                        IsDirty = true;
                    }
                    _IP = value;
                    OnPropertyChanged("IP");
                }
            }
        }

        /// <summary>
        /// Each key is a device IP address, as passed by the ping handler. Each value maps a
        /// display state to the list of events that raised it. This setter does not take
        /// _displayLock, unlike the methods that read and change the contents.
        /// </summary>
        public Dictionary<String, GPZDisplayInfo> DeviceFaultDisplay
        {
            get { return _DeviceFaultDisplay; }
            set
            {
                if (value != _DeviceFaultDisplay)
                {
                    _DeviceFaultDisplay = value;
                    OnPropertyChanged("DeviceFaultDisplay");
                }
            }
        }

        /// <summary>
        /// The schedule is backed by the non-serialized field, so it is not saved with the panel,
        /// yet assigning it still marks the panel dirty.
        /// </summary>
        public TestGpzLightSchedule TestSchedules
        {
            get { return _testSchedule; }
            set
            {
                if (value != _testSchedule)
                {
                    _testSchedule = value;
                    IsDirty = true;
                    OnPropertyChanged("TestSchedules");
                }
            }
        }

        public String HeartbeatLogicSourceAddress
        {
            get { return _heartbeatLogicSourceAddress; }
            set
            {
                if (value != _heartbeatLogicSourceAddress)
                {
                    // Uses the same old-or-new emptiness test as IP. The backing field starts as
                    // null rather than empty, but IsNullOrEmpty treats the two alike.
                    if (!String.IsNullOrEmpty(value) || !String.IsNullOrEmpty(_heartbeatLogicSourceAddress))
                    {
                        IsDirty = true;
                    }
                    _heartbeatLogicSourceAddress = value;
                    OnPropertyChanged("HeartbeatLogicSourceAddress");
                }
            }
        }

        /// <summary>
        /// A MAC change raises a notification but does not mark the panel dirty.
        /// </summary>
        public String MAC
        {
            get { return _MAC; }
            set
            {
                if (value != _MAC)
                {
                    _MAC = value;
                    OnPropertyChanged("MAC");
                }
            }
        }

        public ObservableCollection<Zone> Zones
        {
            get { return _Zones; }
            set
            {
                if (_Zones != value)
                {
                    _Zones = value;
                    OnPropertyChanged("Zones");
                }
            }
        }

        public ObservableCollection<GPZZone> GPZZones
        {
            get { return _GPZZones; }
            set
            {
                if (_GPZZones != value)
                {
                    _GPZZones = value;
                    OnPropertyChanged("GPZZones");
                }
            }
        }

        public GPZPowerSupplyLED PowerSupplyLED
        {
            get { return _PowerSupplyLED; }
            set
            {
                if (value != _PowerSupplyLED)
                {
                    _PowerSupplyLED = value;
                    OnPropertyChanged("PowerSupplyLED");
                }
            }
        }

        public GPZSystemFaultLED SystemFaultLED
        {
            get { return _SystemFaultLED; }
            set
            {
                if (value != _SystemFaultLED)
                {
                    _SystemFaultLED = value;
                    OnPropertyChanged("SystemFaultLED");
                }
            }
        }

        /// <summary>
        /// Exposes the _GPZ collection of further GPZ objects, which starts empty.
        /// </summary>
        public ObservableCollection<GPZ> GPZColone
        {
            get { return _GPZ; }
            set
            {
                if (_GPZ != value)
                {
                    _GPZ = value;
                    OnPropertyChanged("GPZColone");
                }
            }
        }

        /// <summary>
        /// Change notification fires only when a different buzzer instance is assigned.
        /// </summary>
        public GPZBuzzer Buzzer
        {
            get { return _Buzzer; }
            set
            {
                if (value != _Buzzer)
                {
                    _Buzzer = value;
                    OnPropertyChanged("Buzzer");
                }
            }
        }

        /// <summary>
        /// This setter has no equality check and raises no notification, unlike the other
        /// properties here.
        /// </summary>
        public GPZDisplay AlphaNumericDisplay
        {
            get { return _AlphaNumericDisplay; }
            set { _AlphaNumericDisplay = value; }
        }

        public bool PingOnline { get; set; }
        /**************************************************************
         * Method name: ClearFaults                                   *
         * parameters: none                                           *
         * return type: none                                          *
         * Description: This method clears all faults including sys,  *
         * fault led, and reset all but disabled zone and software    *
         * faults                                                     *
         * ************************************************************/

        public void ClearFaults()
        {
            // CutError, OpenError and HeardAudio are set to their non-fault values here. Together
            // with the monitored-device loop below, this clears every condition GetFaultState
            // tests except SoftwareError, so afterwards GetFaultState returns just the
            // SoftwareError value.
            SystemFaultLED.CutError = false;
            SystemFaultLED.HeardAudio = true;
            SystemFaultLED.OpenError = false;
            // The keys are copied into a list first, because assigning through the indexer while
            // enumerating the Keys collection can invalidate that enumerator.
            var monitor = new List<String>(SystemFaultLED.DevicesToMonitor.Keys);
            foreach (var devices in monitor)
            {
                // Every monitored device is marked true, which GetFaultState counts as no fault,
                // until a caller sets it false again.
                SystemFaultLED.DevicesToMonitor[devices] = true;
            }
            AlphaNumericDisplay.ResetAllFaultsExceptDisabledAndSoftwareFault();

            // clear the fault states of every device in the devicefault dictionary
            lock (_displayLock)
            {
                // Each device entry is emptied in place but stays in the dictionary. Clearing an
                // inner value does not change the outer dictionary, so enumerating its keys here
                // is allowed.
                var keys = DeviceFaultDisplay.Keys;
                foreach (var key in keys)
                {
                    DeviceFaultDisplay[key].Clear();
                }
            }


        }

        /***********************************************
         * Method name:  Validate                      *
         * parameters: none                            *
         * return type:  Validation                    *
         * This method validates the amplifier ip      *
         * address.                                    *
         * ********************************************/
        public Validation Validate()
        {
            var v = new Validation();

            IPAddress val;
            if (!String.IsNullOrEmpty(IP) && !IPAddress.TryParse(IP, out val))
            {
                v.IsValid = false;
                v.Errors.Add("Amplifier IP Address was invalid.");
                return v;
            }

            return v;
        }

        public void SetBuzzer(BuzzerAction action)
        {
            // Action values not listed in the switch change nothing.
            switch (action)
            {
                case BuzzerAction.SoundBuzzer:
                    // Setting BuzzerActive true also clears the silenced flag and sends the
                    // buzzer-on schedule inside GPZBuzzer. The display watcher is reset so the
                    // display no longer treats the buzzer as silenced.
                    Buzzer.BuzzerActive = true;
                    AlphaNumericDisplay.BuzzerSilencedWatcher = false;
                    break;
                case BuzzerAction.SilenceBuzzer:
                    Buzzer.BuzzerSilenced = true;
                    AlphaNumericDisplay.BuzzerSilencedWatcher = true;
                    break;
                case BuzzerAction.UnSilenceBuzzer:
                    Buzzer.BuzzerSilenced = false;
                    AlphaNumericDisplay.BuzzerSilencedWatcher = false;
                    break;
                // Turning the buzzer off leaves the display's BuzzerSilencedWatcher as it was,
                // unlike the other three actions.
                case BuzzerAction.TurnOffBuzzer:
                    Buzzer.BuzzerActive = false;
                    break;
            }
        }

        public void SubscribeToEvents()
        {
            // The handler is added to a static event, so each call adds one more subscription, and
            // a GPZ subscribed twice handles every ping change twice.
            PRILALIO.Events.EN54Events.PingStatusChange += EN54Events_PingStatusChange;
        }

        void EN54Events_PingStatusChange(object sender, PingStatusChangedEventArgs args)
        {
            // Only addresses listed in SystemFaultLED.DevicesToMonitor are handled.
            // AddDeviceDisplayState additionally needs the address as a key in DeviceFaultDisplay,
            // so a device must be registered in both dictionaries for its fault to show.
            if (SystemFaultLED.DevicesToMonitor.ContainsKey(args.IPAddress))
            {
                // A false state means the device went offline and adds a fault entry; a true state
                // removes the matching one. DSP and GPZ devices map to different fault states, and
                // any other device type is ignored. This handler does not change DevicesToMonitor
                // itself.
                switch (args.DeviceType)
                {
                    case PingableDeviceType.DSP:
                        if (!args.State)
                        {
                            AddDeviceDisplayState(GPZDisplayState.TransmissionPathFault, args.IPAddress, args);
                        }
                        else
                        {
                            RemoveDeviceDisplayState(GPZDisplayState.TransmissionPathFault, args.IPAddress, args);
                        }
                        break;
                    case PingableDeviceType.GPZ:
                        if (!args.State)
                        {
                            AddDeviceDisplayState(GPZDisplayState.FireAlarmTransmissionPathFault, args.IPAddress, args);
                        }
                        else
                        {
                            RemoveDeviceDisplayState(GPZDisplayState.FireAlarmTransmissionPathFault, args.IPAddress,
                                                     args);
                        }
                        break;
                }
            }
        }

        public List<GPZDisplayInfo> GetActiveDisplayInformation()
        {
            // The new list is filled under the display lock, but callers walk it after the lock is
            // released, so later add, remove or clear calls can change the entries it refers to.
            var deviceDisplays = new List<GPZDisplayInfo>();
            lock (_displayLock)
            {
                foreach (GPZDisplayInfo display in DeviceFaultDisplay.Values)
                {
                    deviceDisplays.Add(display);
                }    
            }

            return deviceDisplays;
        }

        private void AddDeviceDisplayState(GPZDisplayState gPZDisplayState, String key, EquatableEventArgs args)
        {
            // If the device address is not already a key, nothing is recorded. This method never
            // creates device entries; it only adds states and events under existing ones.
            lock (_displayLock)
            {
                // first, check to see if the deviceFaultDisplay
                // has the ip address in its keys
                if (DeviceFaultDisplay.ContainsKey(key))
                {
                    // if we got this far, the device display info must contain the key.. 
                    // grab the gpzDisplay if it has the right state in it, otherwise, 
                    // create one and add it to the dictionary.
                    if (!DeviceFaultDisplay[key].ContainsKey(gPZDisplayState))
                    {
                        // The first fault of a given state for a device creates that state's event
                        // list.
                        DeviceFaultDisplay[key].Add(gPZDisplayState, new List<EquatableEventArgs>());
                    }

                    // double check to see if the eventargs issue hasn't 
                    // been logged yet, if it has not been, add it to the list.
                    if (!(DeviceFaultDisplay[key][gPZDisplayState].Contains(args)))
                    {
                        // The Contains check uses the args' equality, so repeating the same event
                        // for a device and state leaves one entry, not two.
                        DeviceFaultDisplay[key][gPZDisplayState].Add(args);
                    }
                }
            }
        }

        private void RemoveDeviceDisplayState(GPZDisplayState gPZDisplayState, String key, EquatableEventArgs args)
        {
            // check to make sure all the necessary parts and pieces are here
            lock (_displayLock)
            {
                // Removal happens only when both the device and the state exist. Unknown devices
                // or states are ignored.
                if (DeviceFaultDisplay.ContainsKey(key)
                    &&
                    DeviceFaultDisplay[key].ContainsKey(gPZDisplayState)
                    )
                {
                    // remove only the singular issue from the dictionary's value list.
                    if (DeviceFaultDisplay[key][gPZDisplayState].Count > 0)
                    {
                        // Matches are gathered first and removed afterwards, because removing from
                        // a List while a foreach walks it throws InvalidOperationException. Every
                        // entry equal to args is removed, not only the first.
                        var eventsToRemove = new List<EquatableEventArgs>();
                        foreach (EquatableEventArgs e in DeviceFaultDisplay[key][gPZDisplayState])
                        {
                            if (args.Equals(e))
                            {
                                eventsToRemove.Add(e);
                            }
                        }
                        foreach (var eTR in eventsToRemove)
                        {
                            // Whether an online event clears an earlier offline event depends
                            // entirely on how EquatableEventArgs defines Equals, since the two
                            // arrive as separate args objects.
                            DeviceFaultDisplay[key][gPZDisplayState].Remove(eTR);
                        }
                    }

                    // if the value list is empty, remove the key.
                    if (DeviceFaultDisplay[key][gPZDisplayState].Count < 1)
                    {
                        // Only the empty state is dropped; the device's own key stays in
                        // DeviceFaultDisplay with its remaining states.
                        DeviceFaultDisplay[key].Remove(gPZDisplayState);
                    }
                }
            }
        }

        public override void Dispose()
        {
            // Only the alphanumeric display is stopped here. The PingStatusChange subscription
            // made by SubscribeToEvents is not removed.
            _AlphaNumericDisplay.Stop();
        }

        #region private member declarations

        private ObservableCollection<GPI> _GPIs = new ObservableCollection<GPI>();
        private ObservableCollection<HiQNetSubscription> _HiQNetSubscriptions = new ObservableCollection<HiQNetSubscription>();
        private ObservableCollection<EthernetTrigger> _EthernetTriggers = new ObservableCollection<EthernetTrigger>();
        private ObservableCollection<PagingStation> _ActivePagingStations = new ObservableCollection<PagingStation>();
        private ObservableCollection<ControlInput> _ControlInputs = new ObservableCollection<ControlInput>();
        private ObservableCollection<ControlOutput> _ControlOutputs = new ObservableCollection<ControlOutput>();

        /// <summary>
        /// The IP starts as an empty string, which Validate treats as valid and which the IP setter
        /// treats the same as null.
        /// </summary>
        private String _IP = string.Empty;

        // DeviceFaultDisplay is a 2 dimensional structure.. we first look up the device using its IP Address,
        // then after finding a key for the ip address, we see a dictionary list if states, which are then compared to
        // events. If the event list is not empty, then we display the gpzDisplayState text.

        private Dictionary<String, GPZDisplayInfo> _DeviceFaultDisplay =
            new Dictionary<String, GPZDisplayInfo>();

        // Zone collection for the GPZ
        private ObservableCollection<Zone> _Zones = new ObservableCollection<Zone>();

        // GPZ Zone Collection for the GPZ
        private ObservableCollection<GPZZone> _GPZZones = new ObservableCollection<GPZZone>();

        //GPZPowerSupplyLED for the GPZ
        private GPZPowerSupplyLED _PowerSupplyLED = new GPZPowerSupplyLED();

        //GPZSystemFaultLED for the GPZ
        private GPZSystemFaultLED _SystemFaultLED = new GPZSystemFaultLED();

        //GPZ Collection for the GPZ
        private ObservableCollection<GPZ> _GPZ = new ObservableCollection<GPZ>();

        //GPZBuzzer
        private GPZBuzzer _Buzzer = new GPZBuzzer();

        //GPZ display
        private GPZDisplay _AlphaNumericDisplay = new GPZDisplay();

        /// <summary>
        /// Guards the contents of DeviceFaultDisplay in ClearFaults, GetActiveDisplayInformation,
        /// AddDeviceDisplayState and RemoveDeviceDisplayState, which the ping event handler may run
        /// on another thread.
        /// </summary>
        private object _displayLock = new object();

        /// <summary>
        /// Starts as null, unlike _IP, and is changed only through HeartbeatLogicSourceAddress.
        /// </summary>
        private String _heartbeatLogicSourceAddress;

        private String _MAC;
        #endregion
    }

    /// <summary>
    /// One numbered general-purpose input, holding a condition string, the element chosen for it,
    /// and the true and false state strings. Its own paging station, amplifier and zone collections
    /// supply the choices for Elements. They start empty and are read only when Condition changes,
    /// so they must be filled before Condition is set for the element list to contain anything.
    /// </summary>
    [Serializable]
    public class GPI : PRILALIOBase
    {
        private int _Index;

        #region PrivateMemberDeclarations

        private Dictionary<Utility.Enums.Condition, String> _GetConditions;
        private Dictionary<Utility.Enums.State, String> _GetStates = new Dictionary<Utility.Enums.State, String>();
        private String _Condition;
        private Dictionary<String, String> _Elements = new Dictionary<String, String>();
        private String _Element;

        #endregion PrivateMemberDeclarations

        public GPI(int index)
        {
            Index = index;
        }

        public int Index
        {
            get { return _Index; }
            set
            {
                if (_Index != value)
                {
                    _Index = value;
                    OnPropertyChanged("Index");
                }
            }
        }

        public Dictionary<Utility.Enums.Condition, String> GetConditions
        {
            get
            {
                // Each read replaces the backing field with the current Utility.Enums.Conditions
                // dictionary, so the returned dictionary is whatever that member holds at the time
                // of the read.
                _GetConditions = Utility.Enums.Conditions;
                return _GetConditions;
            }
        }

        public Dictionary<Utility.Enums.State, String> GetStates
        {
            get
            {
                // Like GetConditions, every read refreshes the backing field from
                // Utility.Enums.States.
                _GetStates = Utility.Enums.States;
                return _GetStates;
            }
        }

        /// <summary>
        /// Maps each selectable element name to itself. It becomes null after Condition is set to
        /// PrimaryServerOnline or BackupServerOnline, so readers must allow for null.
        /// </summary>
        public Dictionary<string, string> Elements
        {
            get { return _Elements; }
            set
            {
                if (_Elements != value)
                {
                    _Elements = value;
                    OnPropertyChanged("Elements");
                }
            }
        }

        // Paging staion Collection for the GPZ
        private ObservableCollection<PagingStation> _PagingStations = new ObservableCollection<PagingStation>();

        public ObservableCollection<PagingStation> PagingStations
        {
            get { return _PagingStations; }
            set
            {
                if (_PagingStations != value)
                {
                    _PagingStations = value;
                    OnPropertyChanged("PagingStations");
                }
            }
        }

        // Amplifier Collection for the GPZ
        private ObservableCollection<Amplifier> _Amplifiers = new ObservableCollection<Amplifier>();

        public ObservableCollection<Amplifier> Amplifiers
        {
            get { return _Amplifiers; }
            set
            {
                if (_Amplifiers != value)
                {
                    _Amplifiers = value;
                    OnPropertyChanged("Amplifiers");
                }
            }
        }

        // Zone Collection for the GPZ
        private ObservableCollection<Zone> _Zones = new ObservableCollection<Zone>();

        public ObservableCollection<Zone> Zones
        {
            get { return _Zones; }
            set
            {
                if (_Zones != value)
                {
                    _Zones = value;
                    OnPropertyChanged("Zones");
                }
            }
        }

        public String Condition
        {
            get { return _Condition; }
            set
            {
                if (_Condition != value)
                {
                    // clear out the elements list
                    Elements = new Dictionary<String, String>();

                    // The Elements setter already raised this notification when the new dictionary
                    // was assigned, so at this point it fires a second time.
                    OnPropertyChanged("Elements");
                    _Condition = value;
                    IsElementEnabled = true;
                    // Enum.Parse matches the stored string against member names of
                    // Utility.Enums.Condition and throws if there is no match. By then _Condition
                    // and Elements have already changed, so a bad string leaves them changed.
                    var parsedCondition = (Utility.Enums.Condition)Enum.Parse(typeof(Utility.Enums.Condition), _Condition);
                    switch (parsedCondition)
                    {
                        // Conditions not handled in this switch keep the empty dictionary from
                        // above, with IsElementEnabled true.
                        case Utility.Enums.Condition.HiQnetDeviceOnline:
                            {
                                _IsElementEnabled = true;
                                Elements.Clear();
                                var amplifierElements = new Dictionary<String, String>();
                                foreach (Amplifier amp in Amplifiers)
                                {
                                    // Amplifier names become both key and value. Two amplifiers
                                    // with the same name make Dictionary.Add throw
                                    // ArgumentException.
                                    amplifierElements.Add(amp.Name, amp.Name);
                                }
                                Elements = amplifierElements;
                            } break;
                        case Utility.Enums.Condition.PrimaryServerOnline:
                            {
                                // this condition doesn't require selecting an element.
                                Elements.Clear();
                                // Setting Elements to null, together with IsElementEnabled false,
                                // is how these two conditions show that no element is chosen.
                                Elements = null;
                                IsElementEnabled = false;
                            } break;
                        case Utility.Enums.Condition.BackupServerOnline:
                            {
                                // this condition doesn't require selecting an element.
                                Elements.Clear();
                                Elements = null;
                                IsElementEnabled = false;
                            } break;
                        case Utility.Enums.Condition.PagingStationOnline:
                            {
                                // this condition needs all paging stations.
                                Elements.Clear();
                                foreach (PagingStation pagingStation in PagingStations)
                                {
                                    // As with amplifiers, a repeated paging station name throws
                                    // from Add. The station list is taken from this GPI's
                                    // PagingStations as it stands when Condition is set.
                                    Elements.Add(pagingStation.Name, pagingStation.Name);
                                }
                            } break;
                        case Utility.Enums.Condition.ZoneActivelyPaged:
                            {
                                // this condition needs all zones.
                                Elements.Clear();
                                foreach (Zone zone in Zones)
                                {
                                    // Zone names come from this GPI's own Zones collection, not
                                    // from the GPZ's, and repeated names throw from Add.
                                    Elements.Add(zone.Name, zone.Name);
                                }
                            } break;
                    }
                    // Condition and Elements are both notified only after the switch, so bindings
                    // see the final element list.
                    OnPropertyChanged("Condition");
                    OnPropertyChanged("Elements");
                }
            }
        }

        public String Element
        {
            get { return _Element; }
            set
            {
                if (_Element != value)
                {
                    // Element is stored as given; nothing checks that it is one of the keys in
                    // Elements.
                    _Element = value;
                    OnPropertyChanged("Element");
                }
            }
        }

        /// <summary>
        /// Starts true, so a GPI without a condition offers element selection; only the two server
        /// conditions turn it off.
        /// </summary>
        private bool _IsElementEnabled = true;

        public bool IsElementEnabled
        {
            get { return _IsElementEnabled; }
            set
            {
                if (_IsElementEnabled != value)
                {
                    _IsElementEnabled = value;
                    OnPropertyChanged("IsElementEnabled");
                }
            }
        }

        #region True/False

        private String _TrueState;

        /// <summary>
        /// TrueState and FalseState are stored strings with change notification and no checks
        /// against GetStates.
        /// </summary>
        public String TrueState
        {
            get { return _TrueState; }
            set
            {
                if (_TrueState != value)
                {
                    _TrueState = value;
                    OnPropertyChanged("TrueState");
                }
            }
        }

        private String _FalseState;

        public String FalseState
        {
            get { return _FalseState; }
            set
            {
                if (_FalseState != value)
                {
                    _FalseState = value;
                    OnPropertyChanged("FalseState");
                }
            }
        }

        #endregion True/False
    }

    /// <summary>
    /// Holds the power-supply LED state and the two schedules kept for it. Unlike the system fault
    /// LED, changing this state sends no schedule; it only stores values and raises notifications.
    /// </summary>
    [Serializable]
    public class GPZPowerSupplyLED : PRILALIOBase
    {
        private bool _PowerSupplyLEDState;
        private Schedule _PowerSupplyFailSchedule;
        private Schedule _PowerSupplyOKSchedule;
        private bool _BuzzerAcknowledged;

        public GPZPowerSupplyLED()
        {
        }

        public bool PowerSupplyLEDState
        {
            get { return _PowerSupplyLEDState; }
            set
            {
                if (value != _PowerSupplyLEDState)
                {
                    // Any change of the LED state, in either direction, resets the buzzer
                    // acknowledgement before the new state is stored.
                    BuzzerAcknowledged = false;
                    _PowerSupplyLEDState = value;
                    OnPropertyChanged("PowerSupplyLEDState");
                }
            }
        }

        public Schedule PowerSupplyFailSchedule
        {
            get { return _PowerSupplyFailSchedule; }
            set
            {
                if (value != _PowerSupplyFailSchedule)
                {
                    _PowerSupplyFailSchedule = value;
                    OnPropertyChanged("PowerSupplyFailSchedule");
                }
            }
        }

        public Schedule PowerSupplyOKSchedule
        {
            get { return _PowerSupplyOKSchedule; }
            set
            {
                if (value != _PowerSupplyOKSchedule)
                {
                    _PowerSupplyOKSchedule = value;
                    OnPropertyChanged("PowerSupplyOKSchedule");
                }
            }
        }

        public bool BuzzerAcknowledged
        {
            get { return _BuzzerAcknowledged; }
            set
            {
                if (value != _BuzzerAcknowledged)
                {
                    _BuzzerAcknowledged = value;
                    OnPropertyChanged("BuzzerAcknowledged");
                }
            }
        }
    }

    /// <summary>
    /// Tracks the conditions behind the system fault LED and sends the matching on or off schedule
    /// when the LED state changes. Each DevicesToMonitor entry maps a device IP address to true for
    /// reachable and false for faulted; ClearFaults sets them all true.
    /// </summary>
    [Serializable]
    public class GPZSystemFaultLED : PRILALIOBase
    {
        private bool _SoftwareError;
        private bool _MemoryError;
        private bool _HeardAudio;
        private bool _BuzzerAcknowledged;
        private bool _SystemFaultLEDState;
        private Schedule _SystemFaultOnSchedule;
        private Schedule _SystemFaultOFFSchedule;
        private bool _OpenError;
        private bool _CutError;

        public GPZSystemFaultLED()
        {
        }

        private Dictionary<String,bool> _DevicesToMonitor = new Dictionary<string, bool>();

        public Dictionary<String,bool> DevicesToMonitor
        {
            get { return _DevicesToMonitor; }
            set
            {
                if (value != _DevicesToMonitor)
                {
                    _DevicesToMonitor = value;
                    OnPropertyChanged("DevicesToMonitor");
                }
            }
        }

        public bool SoftwareError
        {
            get { return _SoftwareError; }
            set
            {
                if (value != _SoftwareError)
                {
                    _SoftwareError = value;
                    OnPropertyChanged("SoftwareError");
                }
            }
        }

        public bool MemoryError
        {
            get { return _MemoryError; }
            set
            {
                if (value != _MemoryError)
                {
                    _MemoryError = value;
                    OnPropertyChanged("MemoryError");
                }
            }
        }

        public bool HeardAudio
        {
            get { return _HeardAudio; }
            set
            {
                if (value != _HeardAudio)
                {
                    _HeardAudio = value;
                    OnPropertyChanged("HeardAudio");
                }
            }
        }

        public bool BuzzerAcknowledged
        {
            get { return _BuzzerAcknowledged; }
            set
            {
                if (value != _BuzzerAcknowledged)
                {
                    _BuzzerAcknowledged = value;
                    OnPropertyChanged("BuzzerAcknowledged");
                }
            }
        }

        public bool SystemFaultLEDState
        {
            get { return _SystemFaultLEDState; }
            set
            {
                if (value != _SystemFaultLEDState)
                {
                    // As with the power-supply LED, any state change resets BuzzerAcknowledged
                    // first.
                    BuzzerAcknowledged = false;
                    _SystemFaultLEDState = value;
                    OnPropertyChanged("SystemFaultLEDState");

                    if (_SystemFaultLEDState)
                    {
                        // The schedule is sent after the notification is raised and only when the
                        // state actually changes, so assigning the same value twice sends nothing.
                        GPZCommunication.SetGPZOnOff(SystemFaultOnSchedule);
                    }
                    else
                    {
                        GPZCommunication.SetGPZOnOff(SystemFaultOFFSchedule);
                    }
                } 
            }
        }
        /******************************************
         * Method name: get fault state
         * parameters: none
         * return type: bool
         * Description: it checks the fault leds value.
         ******************************************/
        public bool GetFaultState()
        {
            // Any of these five gives true. For example, DevicesToMonitor {"a": true, "b": false}
            // alone is enough, as is HeardAudio false with everything else clear.
            if (DevicesToMonitor.ContainsValue(false)||SoftwareError||HeardAudio==false||CutError||OpenError)
            {
                return true;
            }
            return false;
        }

        public Schedule SystemFaultOnSchedule
        {
            get { return _SystemFaultOnSchedule; }
            set
            {
                if (value != _SystemFaultOnSchedule)
                {
                    _SystemFaultOnSchedule = value;
                    OnPropertyChanged("SystemFaultOnSchedule");
                }
            }
        }

        public Schedule SystemFaultOFFSchedule
        {
            get { return _SystemFaultOFFSchedule; }
            set
            {
                if (value != _SystemFaultOFFSchedule)
                {
                    _SystemFaultOFFSchedule = value;
                    OnPropertyChanged("SystemFaultOFFSchedule");
                }
            }
        }

        public bool OpenError
        {
            get { return _OpenError; }
            set
            {
                if (value != _OpenError)
                {
                    _OpenError = value;
                    OnPropertyChanged("OpenError");
                }
            }
        }

        public bool CutError
        {
            get { return _CutError; }
            set
            {
                if (value != _CutError)
                {
                    _CutError = value;
                    OnPropertyChanged("CutError");
                }
            }
        }
    }

    /// <summary>
    /// Holds the buzzer's active and silenced flags and sends its on or off schedule through
    /// GPZCommunication. Traced through GPZ.SetBuzzer: sound sets active, clears silenced and sends
    /// on; silence sends off but keeps active true; unsilence sets active and sends on; turn off
    /// clears both flags and sends off.
    /// </summary>
    [Serializable]
    public class GPZBuzzer : PRILALIOBase
    {
        private bool _buzzerActive;
        private bool _buzzerSilenced;
        private Schedule _buzzerOnSchedule;
        private Schedule _buzzerOffSchedule;

        public GPZBuzzer()
        {
            // The fields are set directly rather than through the properties, so no schedule is
            // sent while the buzzer is being constructed.
            _buzzerActive = false;
            _buzzerSilenced = false;
        }

        public bool BuzzerActive
        {
            get { return _buzzerActive; }
            set
            {
                // There is no equality check, so every assignment, even of the same value, raises
                // a notification and sends a schedule.
                _buzzerActive = value;
                OnPropertyChanged("BuzzerActive");

                if (_buzzerActive)
                {
                    // Both branches reset the silenced flag through the field, so no
                    // BuzzerSilenced notification is raised when sounding or turning off clears
                    // it.
                    _buzzerSilenced = false;
                    GPZCommunication.SetGPZOnOff(BuzzerOnSchedule);
                }
                else
                {
                    _buzzerSilenced = false;
                    GPZCommunication.SetGPZOnOff(BuzzerOffSchedule);
                }
            }
        }

        public bool BuzzerSilenced
        {
            get { return _buzzerSilenced; }
            set
            {
                // Silencing an inactive buzzer only stores the flag and sends nothing.
                if (value != _buzzerSilenced)
                {
                    _buzzerSilenced = value;

                    // added after finding bug in fault screen where software unsilenced 
                    // buzzer, but then clicked silence immediately after, no unsilence
                    // event would trigger on buzzer, so it would remain on... this 
                    // check allows unsilencing of buzzer before a silence event.. even 
                    // between silence events, doesn't allow them to happen without it.
                    if (_buzzerActive && _buzzerSilenced)
                    {
                        GPZCommunication.SetGPZOnOff(BuzzerOffSchedule);
                    }
                    // if buzzer is unsilenced, then turn on the buzzer so we can give the 
                    // customer an acoustic cue they forgot to silence the panel.
                    if (!_buzzerSilenced)
                    {
                        // Unsilencing turns the buzzer on even if it was inactive before, and this
                        // changes the active flag through the field, so no BuzzerActive
                        // notification is raised.
                        _buzzerActive = true;
                        GPZCommunication.SetGPZOnOff(BuzzerOnSchedule);
                    }
                    OnPropertyChanged("BuzzerSilenced");
                }
            }
        }

        public Schedule BuzzerOnSchedule
        {
            get { return _buzzerOnSchedule; }
            set
            {
                // Unlike the off schedule, this setter has no equality check and raises a
                // notification on every assignment.
                _buzzerOnSchedule = value;
                OnPropertyChanged("BuzzerOnSchedule");
            }
        }

        public Schedule BuzzerOffSchedule
        {
            get { return _buzzerOffSchedule; }
            set
            {
                if (value != _buzzerOffSchedule)
                {
                    _buzzerOffSchedule = value;
                    OnPropertyChanged("BuzzerOffSchedule");
                }
            }
        }
    }

    /// <summary>
    /// A set of fixed eight-digit address strings, grouped by name into alarm, fault, disablement
    /// and alarm-trigger entries for zones 1 to 8, plus general and panel-wide entries. The class
    /// only declares constants; it adds no instance state of its own.
    /// </summary>
    [Serializable]
    public class GPZHiQAddresses : PRILALIOBase
    {
        /// <summary>
        /// Being const, these values are copied into the calling code when it is compiled, so code
        /// built against them must be rebuilt after any of them is changed.
        /// </summary>
        public const string zone1Alarm = "02000009";
        public const string zone2Alarm = "0200000a";
        public const string zone3Alarm = "0200000b";
        public const string zone4Alarm = "0200000c";
        public const string zone5Alarm = "0200000d";
        public const string zone6Alarm = "0200000e";
        public const string zone7Alarm = "0200000f";
        public const string zone8Alarm = "02000010";
        public const string zone1Fault = "02000011";
        public const string zone2Fault = "02000012";
        public const string zone3Fault = "02000013";
        public const string zone4Fault = "02000014";
        public const string zone5Fault = "02000015";
        public const string zone6Fault = "02000016";
        public const string zone7Fault = "02000017";
        public const string zone8Fault = "02000018";
        public const string zone1Disablement = "02000019";
        public const string zone2Disablement = "0200001a";
        public const string zone3Disablement = "0200001b";
        public const string zone4Disablement = "0200001c";
        public const string zone5Disablement = "0200001d";
        public const string zone6Disablement = "0200001e";
        public const string zone7Disablement = "0200001f";
        public const string zone8Disablement = "02000020";

        public const string generalAlarm = "02000000";
        public const string generalFault = "02000000";
        public const string generalDisablement = "02000000";

        public const string systemFault = "0200002c";
        public const string powerSupply = "0200012b";

        public const string Zone1AlarmTrigger = "02000099";
        public const string Zone2AlarmTrigger = "020000ae";
        public const string Zone3AlarmTrigger = "020000c1";
        public const string Zone4AlarmTrigger = "020000d4";
        public const string Zone5AlarmTrigger = "020000e7";
        public const string Zone6AlarmTrigger = "020000fa";
        public const string Zone7AlarmTrigger = "0200010d";
        public const string Zone8AlarmTrigger = "02000120";

        public const string heartBeatLogicSource = "02000021";
        public const string locateButtonSensor = "02000029";
        public const string audibleAlarm = "02000025";
        public const string resetButton = "0200013e";

        public const String LogicEndBlockCut = "02000061";
        public const String LogicEndBlockOpen = "02000060";

    }
}
