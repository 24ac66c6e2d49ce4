/*
 * Holds one GPZ zone's settings and keeps track of which faults and states the zone should show.
 * SubscribeToEvents connects static ping, heard-audio, channel and end-of-line events to handlers.
 * Each handler first checks the event's key against the monitor dictionaries on Fault. It then
 * adds or removes an event record under a display state in DeviceFaultDisplay, OutputFaultsDisplay
 * or AmpChannelsFaultDisplay. Voice-alarm and disabled states come in through the public Add and
 * Remove methods instead, and every read or write of the five display dictionaries' contents goes
 * through _displayLock. GetActiveDisplayInformation reads them back according to
 * Disabled.DisabledLEDState, and ClearFaults resets both the monitor flags and the fault displays.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PRILALIO
{
	/// <summary>
	/// Binary serialization of a zone also writes its nested fault, disabled and display objects,
	/// so every field's type must be serializable for that to succeed.
	/// </summary>
	[Serializable()]
	public class GPZZone : PRILALIO.Base.PRILALIOBase
	{
		private int _Index;
		private Zone _Zone;
		private Guid _ZoneID;
		private AudioFile _SafetyMessage;
        private Schedule _Schedule;
        /// <summary>
        /// Every method in this class that reads or changes the contents of the five display
        /// dictionaries locks on this object, so those methods never run over each other.
        /// </summary>
        private Object _displayLock = new Object();
		private ObservableCollection<Schedule> _Events = new ObservableCollection<Schedule>();
		private ObservableCollection<AudioFile> _SafetyMessages = new ObservableCollection<AudioFile>();
		private ObservableCollection<Zone> _Zones = new ObservableCollection<Zone>();
		private GPZZoneVoiceAlaram _VoiceAlarm = new GPZZoneVoiceAlaram();
		/// <summary>
		/// Keyed by device IP address. The device handlers only record faults against keys already
		/// present here, so a device without an entry gets no fault display.
		/// </summary>
		private Dictionary<String, GPZDisplayInfo> _DeviceFaultDisplay = new Dictionary<String, GPZDisplayInfo>();
        /// <summary>
        /// Keyed by output Guid. As with devices, a fault is recorded only for an output that
        /// already has an entry.
        /// </summary>
        private Dictionary<Guid, GPZDisplayInfo> _OutputFaultsDisplay = new Dictionary<Guid, GPZDisplayInfo>();
        /// <summary>
        /// Keyed by IP address followed by channel number, as built in
        /// PRILALIOEvents_EndOfLineFailureChange. An address ending in 1 with channel 2 and one ending
        /// in 12 with no channel separator give the same text, so both map to one key.
        /// </summary>
        private Dictionary<String, GPZDisplayInfo> _AmpChannelsFaultDisplay = new Dictionary<string, GPZDisplayInfo>();
		/// <summary>
		/// Entries are created on first use by AddVoiceAlarmDisplayState, so this map starts empty
		/// and grows from any key string passed in.
		/// </summary>
		private Dictionary<String, GPZDisplayInfo> _VoiceAlarmDisplay = new Dictionary<string, GPZDisplayInfo>();
		/// <summary>
		/// Filled by AddDisabledDisplayState. GetActiveDisplayInformation returns it only while
		/// Disabled.DisabledLEDState is true, and then in place of all the fault and voice-alarm
		/// sets.
		/// </summary>
		private Dictionary<String, GPZDisplayInfo> _DisabledDisplay = new Dictionary<string, GPZDisplayInfo>();
		/// <summary>
		/// Holds the monitor dictionaries that decide which events this zone reacts to, along with
		/// the fault LED state.
		/// </summary>
		private GPZZoneFault _Fault = new GPZZoneFault();
		/// <summary>
		/// Its DisabledLEDState switches GetActiveDisplayInformation between the disabled set and
		/// the fault and voice-alarm sets.
		/// </summary>
		private GPZZoneDisabled _Disabled = new GPZZoneDisabled();

        #region Constructors

		public GPZZone() : base(){ }

		/// <summary>
		/// Index is set through the property, so an index of 0 equals the default value and raises
		/// no change notification.
		/// </summary>
		public GPZZone(int index){
			this.Index = index;
		}

        #endregion

        #region Public Properties

		public int Index {
			get {
				return _Index;
			}
			set {
				if (_Index != value){
					_Index = value;
					OnPropertyChanged("Index");
				}
			}
		}

		public Zone Zone {
			get {
				return _Zone;
			}
			set {
				// Null and unchanged values are ignored, so once Zone has been assigned it can
				// never be set back to null.
				if (_Zone != value && value != null){
					_Zone = value;
					// Choosing the zone named None clears the safety message through the field,
					// because the SafetyMessage setter rejects null. The SafetyMessage
					// notification is raised before the Zone notification.
					if (_Zone.Name == "None") {
						_SafetyMessage = null;
						OnPropertyChanged("SafetyMessage");
					}
					OnPropertyChanged("Zone");
				}
			}
		}

		public Guid ZoneID {
			get {
				return _ZoneID;
			}
			set {
				if (_ZoneID != value){
					_ZoneID = value;
					OnPropertyChanged("ZoneID");
				}
			}
		}

		public AudioFile SafetyMessage {
			get {
				return _SafetyMessage;
			}
			set {
				// Null is rejected here, so the message can only be cleared by the Zone setter
				// when a zone named None is chosen.
				if (_SafetyMessage != value && value != null){
					_SafetyMessage = value;
					OnPropertyChanged("SafetyMessage");
				}
			}
		}

		public Schedule Schedule {
			get {
				return _Schedule;
			}
			set {
				// Null is rejected, so once a schedule is assigned it cannot be cleared through
				// this property.
				if (_Schedule != value && value != null){
					_Schedule = value;
					OnPropertyChanged("Schedule");
				}
			}
		}

        public ObservableCollection<Schedule> Events {
			get {
				return _Events;
			}
			set {
				if (_Events != value){
					_Events = value;
					OnPropertyChanged("Events");
				}
			}
		}

		public ObservableCollection<AudioFile> SafetyMessages {
			get {
				return _SafetyMessages;
			}
			set {
				if (_SafetyMessages != value){
					_SafetyMessages = value;
					OnPropertyChanged("SafetyMessages");
				}
			}
		}

		public ObservableCollection<Zone> Zones {
			get {
				return _Zones;
			}
			set {
				if (_Zones != value){
					_Zones = value;
					OnPropertyChanged("Zones");
				}
			}
		}

		public GPZZoneVoiceAlaram VoiceAlarm {
			get {
				return _VoiceAlarm;
			}
			set {
				if (value != _VoiceAlarm){
					_VoiceAlarm = value;
					OnPropertyChanged("VoiceAlarm");
				}
			}
		}

		public Dictionary<String, GPZDisplayInfo> DeviceFaultDisplay {
			get {
				return _DeviceFaultDisplay;
			}
			set {
				if (value != _DeviceFaultDisplay){
					_DeviceFaultDisplay = value;
					OnPropertyChanged("DeviceFaultDisplay");
				}
			}
		}

		public Dictionary<Guid, GPZDisplayInfo> OutputFaultsDisplay {
			get {
				return _OutputFaultsDisplay;
			}
			set {
				if (value != _OutputFaultsDisplay){
					_OutputFaultsDisplay = value;
					OnPropertyChanged("OutputFaultsDisplay");
				}
			}
		}

		public Dictionary<String, GPZDisplayInfo> AmpChannelsFaultDisplay {
			get {
				return _AmpChannelsFaultDisplay;
			}
			set {
				if (value != _AmpChannelsFaultDisplay){
					_AmpChannelsFaultDisplay = value;
					OnPropertyChanged("AmpChannelsFaultDisplay");
				}
			}
		}

		public Dictionary<String, GPZDisplayInfo> VoiceAlarmDisplay {
			get {
				return _VoiceAlarmDisplay;
			}
			set {
				if (value != _VoiceAlarmDisplay){
					_VoiceAlarmDisplay = value;
					OnPropertyChanged("VoiceAlarmDisplay");
				}
			}
		}

		public Dictionary<String, GPZDisplayInfo> DisabledDisplay {
			get {
				return _DisabledDisplay;
			}
			set {
				if (value != _DisabledDisplay){
					_DisabledDisplay = value;
					OnPropertyChanged("DisabledDisplay");
				}
			}
		}

        public GPZZoneFault Fault
        {
			get{
				return _Fault;
			}
			set{
				if (value != _Fault){
					_Fault = value;
					OnPropertyChanged("Fault");
				}
			}
		}

		public GPZZoneDisabled Disabled {
			get {
				return _Disabled;
			}
			set {
				if (value != _Disabled){
					_Disabled = value;
					OnPropertyChanged("Disabled");
				}
			}
		}

        #endregion

        #region Public Methods

		/// <summary>
		/// A zone with a real zone chosen (not null and not named None) must also have a safety
		/// message. If it does not, one error is added: a resource key and context joined by a
		/// pipe. For example, Index 3 gives GPZUI_LifeSafetymessageselectionError|GPZ Zone Index 3.
		/// A null Zone passes without errors.
		/// </summary>
		public Validation Validate() {
			Validation result = new Validation();

			if (this.Zone != null && this.Zone.Name != "None" && this.SafetyMessage == null) {
				result.Errors.Add("GPZUI_LifeSafetymessageselectionError" + "|" + "GPZ Zone Index " + this.Index);
                result.IsValid = false;
			}

			return result;
		}

		/// <summary>
		/// The events are static, so each call adds one more set of handlers, and the static events
		/// keep this zone referenced while those handlers are registered. Repeated handlers still
		/// end in the same display state, because the Add methods skip an equal record and the
		/// Remove methods drop every equal one.
		/// </summary>
		public void SubscribeToEvents() {
			PRILALIO.Events.EN54Events.PingStatusChange += new EventHandler<PRILALIO.Events.PingStatusChangedEventArgs>(EN54Events_PingStatusChange);
			PRILALIO.Events.PRILALIOEvents.ChannelFailed += new EventHandler<PRILALIO.Events.ChannelFailedEventArgs>(PRILALIOEvents_ChannelFailedChange);
            PRILALIO.Events.PRILALIOEvents.EndOfLineFailure += new EventHandler<PRILALIO.Events.EndOfLineFailureEventArgs>(PRILALIOEvents_EndOfLineFailureChange);
			PRILALIO.Events.EN54Events.HeardAudioStatusChange += new EventHandler<PRILALIO.Events.HeardAudioStatusChangedEventArgs>(EN54Events_HeardAudioStatusChange);
			PRILALIO.Events.EN54Events.AmplifierHeardAudioStatusChange += new EventHandler<PRILALIO.Events.AmplifierHeardAudioStatusChangedEventArgs>(PRILALIOEvents_AmplifierHeardAudioFailedChange);
		}

		/// <summary>
		/// A heard-audio failure sets only the transmission path fault for the device, and a
		/// success clears only that fault. Devices missing from Fault.DevicesToMonitor are ignored.
		/// </summary>
		private void EN54Events_HeardAudioStatusChange(Object sender, PRILALIO.Events.HeardAudioStatusChangedEventArgs args) {
			if(this.Fault.DevicesToMonitor.ContainsKey(args.IPAddress)){
				if(args.State == false){
                    AddDeviceDisplayState(PRILALIO.GPZDisplayState.TransmissionPathFault, args.IPAddress, args);
				} else {
                    RemoveDeviceDisplayState(PRILALIO.GPZDisplayState.TransmissionPathFault, args.IPAddress, args);
				}
			}
		}

		/// <summary>
		/// An amplifier heard-audio failure sets all three fault states for the device, and a
		/// recovery removes all three, each matched against these same event args.
		/// </summary>
		private void PRILALIOEvents_AmplifierHeardAudioFailedChange(Object sender, PRILALIO.Events.AmplifierHeardAudioStatusChangedEventArgs args) {
			if(this.Fault.DevicesToMonitor.ContainsKey(args.IPAddress)){
				if(args.State == false){
                    AddDeviceDisplayState(PRILALIO.GPZDisplayState.AmplifierFailureFault, args.IPAddress, args);
					AddDeviceDisplayState(PRILALIO.GPZDisplayState.FireAlarmTransmissionPathFault, args.IPAddress, args);
					AddDeviceDisplayState(PRILALIO.GPZDisplayState.TransmissionPathFault, args.IPAddress, args);
				} else {
                    RemoveDeviceDisplayState(PRILALIO.GPZDisplayState.AmplifierFailureFault, args.IPAddress, args);
					RemoveDeviceDisplayState(PRILALIO.GPZDisplayState.FireAlarmTransmissionPathFault, args.IPAddress, args);
					RemoveDeviceDisplayState(PRILALIO.GPZDisplayState.TransmissionPathFault, args.IPAddress, args);
				}
			}
		}

		/// <summary>
		/// When a DSP, amplifier or CT16 stops answering pings, all three fault states are set.
		/// When a GPZ stops answering, only the fire-alarm transmission path fault is set. A device
		/// type with no case in the switch changes nothing, whether the ping is lost or restored.
		/// </summary>
		private void EN54Events_PingStatusChange(Object sender, PRILALIO.Events.PingStatusChangedEventArgs args){
			if(this.Fault.DevicesToMonitor.ContainsKey(args.IPAddress)){
                if (args.State == false)
                {
					switch (args.DeviceType)
					{
					case PRILALIO.Events.PingableDeviceType.DSP:
					case PRILALIO.Events.PingableDeviceType.Amplifier:
					case PRILALIO.Events.PingableDeviceType.CT16:
                        AddDeviceDisplayState(PRILALIO.GPZDisplayState.AmplifierFailureFault, args.IPAddress, args);
                        AddDeviceDisplayState(PRILALIO.GPZDisplayState.TransmissionPathFault, args.IPAddress, args);
                        AddDeviceDisplayState(PRILALIO.GPZDisplayState.FireAlarmTransmissionPathFault, args.IPAddress, args);
						break;
					case PRILALIO.Events.PingableDeviceType.GPZ:
                        AddDeviceDisplayState(PRILALIO.GPZDisplayState.FireAlarmTransmissionPathFault, args.IPAddress, args);
						break;
					}
				} else {
					switch (args.DeviceType)
					{
					case PRILALIO.Events.PingableDeviceType.DSP:
					case PRILALIO.Events.PingableDeviceType.Amplifier:
					case PRILALIO.Events.PingableDeviceType.CT16:
                        RemoveDeviceDisplayState(PRILALIO.GPZDisplayState.AmplifierFailureFault, args.IPAddress, args);
						RemoveDeviceDisplayState(PRILALIO.GPZDisplayState.TransmissionPathFault, args.IPAddress, args);
						RemoveDeviceDisplayState(PRILALIO.GPZDisplayState.FireAlarmTransmissionPathFault, args.IPAddress, args);
						break;
					case PRILALIO.Events.PingableDeviceType.GPZ:
						RemoveDeviceDisplayState(PRILALIO.GPZDisplayState.FireAlarmTransmissionPathFault, args.IPAddress, args);
						break;
					}
				}
			}
		}

		/// <summary>
		/// The polarity is the reverse of the other handlers: here Failed true records the faults,
		/// while the others record on State false. Monitoring is checked in Fault.OutputsToMonitor
		/// by output Guid.
		/// </summary>
		private void PRILALIOEvents_ChannelFailedChange(Object sender, PRILALIO.Events.ChannelFailedEventArgs args) {
			if (this.Fault.OutputsToMonitor.ContainsKey(args.OutputID)) {
				if (args.Failed == true) {
					AddOutputDisplayState(PRILALIO.GPZDisplayState.AmplifierFailureFault, args.OutputID, args);
					AddOutputDisplayState(PRILALIO.GPZDisplayState.FireAlarmTransmissionPathFault, args.OutputID, args);
					AddOutputDisplayState(PRILALIO.GPZDisplayState.TransmissionPathFault, args.OutputID, args);
				}
				else {
					RemoveOutputDisplayState(PRILALIO.GPZDisplayState.AmplifierFailureFault, args.OutputID, args);
					RemoveOutputDisplayState(PRILALIO.GPZDisplayState.FireAlarmTransmissionPathFault, args.OutputID, args);
					RemoveOutputDisplayState(PRILALIO.GPZDisplayState.TransmissionPathFault, args.OutputID, args);
				}
			}
		}

        /// <summary>
        /// Records args under the given state for this output and creates that state's list on
        /// first use. An output with no entry in OutputFaultsDisplay is skipped, not added.
        /// Contains uses the args' equality, so an equal event raised twice is stored only once.
        /// </summary>
        private void AddOutputDisplayState(PRILALIO.GPZDisplayState gPZDisplayState, Guid guid, PRILALIO.Events.EquatableEventArgs args)
        {
            lock (this._displayLock)
            {
                if (this.OutputFaultsDisplay.ContainsKey(guid))
                {
                    if (!this.OutputFaultsDisplay[guid].ContainsKey(gPZDisplayState))
                    {
                        this.OutputFaultsDisplay[guid].Add(gPZDisplayState, new List<PRILALIO.Events.EquatableEventArgs>());
                    }

                    if (!this.OutputFaultsDisplay[guid][gPZDisplayState].Contains(args))
                    {
                        this.OutputFaultsDisplay[guid][gPZDisplayState].Add(args);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every record equal to args under the state, then drops the state once its list
        /// is empty. The output's own entry stays in place. An unknown output or state changes
        /// nothing.
        /// </summary>
        private void RemoveOutputDisplayState(PRILALIO.GPZDisplayState gPZDisplayState, Guid guid, PRILALIO.Events.EquatableEventArgs args)
        {
            lock (this._displayLock)
            {
                if (this.OutputFaultsDisplay.ContainsKey(guid))
                {
                    if (this.OutputFaultsDisplay[guid].ContainsKey(gPZDisplayState))
                    {
                        if (this.OutputFaultsDisplay[guid][gPZDisplayState].Count > 0)
                        {
                            // Matches are collected first because removing from a List while a
                            // foreach is enumerating it throws InvalidOperationException.
                            List<PRILALIO.Events.EquatableEventArgs> removeList = new List<PRILALIO.Events.EquatableEventArgs>();

                            foreach (PRILALIO.Events.EquatableEventArgs obj in this.OutputFaultsDisplay[guid][gPZDisplayState])
                            {
                                if (args.Equals(obj))
                                {
                                    removeList.Add(obj);
                                }
                            }

                            foreach (PRILALIO.Events.EquatableEventArgs rem in removeList)
                            {
                                this.OutputFaultsDisplay[guid][gPZDisplayState].Remove(rem);
                            }
                        }

                        // This check also runs when the list was already empty, so an empty list
                        // left behind earlier is pruned here too.
                        if (this.OutputFaultsDisplay[guid][gPZDisplayState].Count < 1)
                        {
                            this.OutputFaultsDisplay[guid].Remove(gPZDisplayState);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as AddOutputDisplayState, but uses the IP-plus-channel key built by
        /// the end-of-line handler. The key must already exist in AmpChannelsFaultDisplay or the
        /// record is dropped.
        /// </summary>
        private void AddAmpChannelDisplayState(PRILALIO.GPZDisplayState gPZDisplayState, String key, PRILALIO.Events.EquatableEventArgs args)
        {
            lock (this._displayLock)
            {
                if (this.AmpChannelsFaultDisplay.ContainsKey(key))
                {
                    if (!this.AmpChannelsFaultDisplay[key].ContainsKey(gPZDisplayState))
                    {
                        this.AmpChannelsFaultDisplay[key].Add(gPZDisplayState, new List<PRILALIO.Events.EquatableEventArgs>());
                    }

                    if (!this.AmpChannelsFaultDisplay[key][gPZDisplayState].Contains(args))
                    {
                        this.AmpChannelsFaultDisplay[key][gPZDisplayState].Add(args);
                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as RemoveOutputDisplayState for the amplifier channel map. The key
        /// entry survives even after its last state is removed.
        /// </summary>
        private void RemoveAmpChannelDisplayState(PRILALIO.GPZDisplayState gPZDisplayState, String key, PRILALIO.Events.EquatableEventArgs args)
        {
            lock (this._displayLock)
            {
                if (this.AmpChannelsFaultDisplay.ContainsKey(key))
                {
                    if (this.AmpChannelsFaultDisplay[key].ContainsKey(gPZDisplayState))
                    {
                        if (this.AmpChannelsFaultDisplay[key][gPZDisplayState].Count > 0)
                        {
                            List<PRILALIO.Events.EquatableEventArgs> removeList = new List<PRILALIO.Events.EquatableEventArgs>(); // Need to remove in a second step

                            foreach (PRILALIO.Events.EquatableEventArgs obj in this.AmpChannelsFaultDisplay[key][gPZDisplayState])
                            {
                                if (args.Equals(obj))
                                {
                                    removeList.Add(obj);
                                }
                            }

                            foreach (PRILALIO.Events.EquatableEventArgs rem in removeList)
                            {
                                this.AmpChannelsFaultDisplay[key][gPZDisplayState].Remove(rem);
                            }

                        }

                        if (this.AmpChannelsFaultDisplay[key][gPZDisplayState].Count < 1)
                        {
                            this.AmpChannelsFaultDisplay[key].Remove(gPZDisplayState);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Only records against a device key already in DeviceFaultDisplay; one equal record is
		/// kept per state.
		/// </summary>
		private void AddDeviceDisplayState(PRILALIO.GPZDisplayState gPZDisplayState, String key, PRILALIO.Events.EquatableEventArgs args) {
            lock (this._displayLock)
            {
			    if(this.DeviceFaultDisplay.ContainsKey(key)){
				    if(!this.DeviceFaultDisplay[key].ContainsKey(gPZDisplayState)){
					    this.DeviceFaultDisplay[key].Add(gPZDisplayState, new List<PRILALIO.Events.EquatableEventArgs>());
				    }

				    if(!this.DeviceFaultDisplay[key][gPZDisplayState].Contains(args)){
					    this.DeviceFaultDisplay[key][gPZDisplayState].Add(args);
				    }
			    }
            }
		}

        /// <summary>
        /// Removes all records equal to args and prunes the state once it is empty; the device key
        /// itself is kept.
        /// </summary>
        private void RemoveDeviceDisplayState(PRILALIO.GPZDisplayState gPZDisplayState, String key, PRILALIO.Events.EquatableEventArgs args)
        {
            lock (this._displayLock)
            {
                if (this.DeviceFaultDisplay.ContainsKey(key))
                {
                    if (this.DeviceFaultDisplay[key].ContainsKey(gPZDisplayState))
                    {
                        if (this.DeviceFaultDisplay[key][gPZDisplayState].Count > 0)
                        {
                            List<PRILALIO.Events.EquatableEventArgs> removeList = new List<PRILALIO.Events.EquatableEventArgs>(); // Need to remove in a second step

                            foreach (PRILALIO.Events.EquatableEventArgs obj in this.DeviceFaultDisplay[key][gPZDisplayState])
                            {
                                if (args.Equals(obj))
                                {
                                    removeList.Add(obj);
                                }
                            }

                            foreach (PRILALIO.Events.EquatableEventArgs rem in removeList)
                            {
                                this.DeviceFaultDisplay[key][gPZDisplayState].Remove(rem);
                            }

                        }

                        if (this.DeviceFaultDisplay[key][gPZDisplayState].Count < 1)
                        {
                            this.DeviceFaultDisplay[key].Remove(gPZDisplayState);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the fault variants, this method creates the key's entry when it is missing, so
        /// any key string is accepted.
        /// </summary>
        public void AddVoiceAlarmDisplayState(PRILALIO.GPZDisplayState gPZDisplayState, String key, PRILALIO.Events.EquatableEventArgs args)
        {
            lock (this._displayLock)
            {
                if (this.VoiceAlarmDisplay.ContainsKey(key) == false)
                {
                    this.VoiceAlarmDisplay.Add(key, new GPZDisplayInfo());
                }

                if (this.VoiceAlarmDisplay[key].ContainsKey(gPZDisplayState) == false)
                {
                    this.VoiceAlarmDisplay[key].Add(gPZDisplayState, new List<PRILALIO.Events.EquatableEventArgs>());
                }

                if (this.VoiceAlarmDisplay[key][gPZDisplayState].Contains(args) == false)
                {
                    this.VoiceAlarmDisplay[key][gPZDisplayState].Add(args);
                }
            }
        }

        /// <summary>
        /// Returns true only when at least one record equal to args was actually removed; an
        /// unknown key or state returns false. The key's entry is never deleted, even after its
        /// last state goes.
        /// </summary>
        public Boolean RemoveVoiceAlarmDisplayState(PRILALIO.GPZDisplayState gPZDisplayState, String key, PRILALIO.Events.EquatableEventArgs args)
        {
            Boolean result = false;
            lock (this._displayLock)
            {
                if (this.VoiceAlarmDisplay.ContainsKey(key))
                {
                    if (this.VoiceAlarmDisplay[key].ContainsKey(gPZDisplayState))
                    {
                        if (this.VoiceAlarmDisplay[key][gPZDisplayState].Count > 0)
                        {
                            List<PRILALIO.Events.EquatableEventArgs> removeList = new List<PRILALIO.Events.EquatableEventArgs>(); // Need to remove in a second step

                            foreach (PRILALIO.Events.EquatableEventArgs obj in this.VoiceAlarmDisplay[key][gPZDisplayState])
                            {
                                if (args.Equals(obj))
                                {
                                    removeList.Add(obj);
                                }
                            }

                            foreach (PRILALIO.Events.EquatableEventArgs rem in removeList)
                            {
                                this.VoiceAlarmDisplay[key][gPZDisplayState].Remove(rem);
                                // Set once for each removed record. With the duplicate check in
                                // the Add method, this normally happens at most once per call.
                                result = true;
                            }

                        }

                        if (this.VoiceAlarmDisplay[key][gPZDisplayState].Count < 1)
                        {
                            this.VoiceAlarmDisplay[key].Remove(gPZDisplayState);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates the key and the state list on demand, like AddVoiceAlarmDisplayState; an equal
        /// record is stored only once.
        /// </summary>
        public void AddDisabledDisplayState(PRILALIO.GPZDisplayState gPZDisplayState, String key, PRILALIO.Events.EquatableEventArgs args)
        {
            lock (this._displayLock)
            {
                if (this.DisabledDisplay.ContainsKey(key) == false)
                {
                    this.DisabledDisplay.Add(key, new GPZDisplayInfo());
                }

                if (this.DisabledDisplay[key].ContainsKey(gPZDisplayState) == false)
                {
                    this.DisabledDisplay[key].Add(gPZDisplayState, new List<PRILALIO.Events.EquatableEventArgs>());
                }

                if (this.DisabledDisplay[key][gPZDisplayState].Contains(args) == false)
                {
                    this.DisabledDisplay[key][gPZDisplayState].Add(args);
                }
            }
        }

        /// <summary>
        /// Removes matching records and prunes the empty state; it reports nothing back, unlike the
        /// voice-alarm variant.
        /// </summary>
        public void RemoveDisabledDisplayState(PRILALIO.GPZDisplayState gPZDisplayState, String key, PRILALIO.Events.EquatableEventArgs args)
        {
            lock (this._displayLock)
            {
                if (this.DisabledDisplay.ContainsKey(key))
                {
                    if (this.DisabledDisplay[key].ContainsKey(gPZDisplayState))
                    {
                        if (this.DisabledDisplay[key][gPZDisplayState].Count > 0)
                        {
                            List<PRILALIO.Events.EquatableEventArgs> removeList = new List<PRILALIO.Events.EquatableEventArgs>(); // Need to remove in a second step

                            foreach (PRILALIO.Events.EquatableEventArgs obj in this.DisabledDisplay[key][gPZDisplayState])
                            {
                                if (args.Equals(obj))
                                {
                                    removeList.Add(obj);
                                }
                            }

                            foreach (PRILALIO.Events.EquatableEventArgs rem in removeList)
                            {
                                this.DisabledDisplay[key][gPZDisplayState].Remove(rem);
                            }

                        }

                        if (this.DisabledDisplay[key][gPZDisplayState].Count < 1)
                        {
                            this.DisabledDisplay[key].Remove(gPZDisplayState);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns either the disabled set or the combined device, output, amplifier channel and
        /// voice-alarm sets, never both. For example, with DisabledLEDState true and two keys in
        /// DisabledDisplay, the list has two items whatever faults are active. Keys whose state
        /// maps are empty are still included, so the result has one item per key, not one per
        /// active state.
        /// </summary>
        public List<PRILALIO.GPZDisplayInfo> GetActiveDisplayInformation()
        {
            List<PRILALIO.GPZDisplayInfo> result = new List<PRILALIO.GPZDisplayInfo>();

            // The disabled flag is read outside the lock, so it decides which branch runs before
            // any dictionary is locked.
            if (this.Disabled.DisabledLEDState == false)
            {
                lock (this._displayLock)
                {
                    foreach (PRILALIO.GPZDisplayInfo disp in this.DeviceFaultDisplay.Values)
                    {
                        result.Add(disp);
                    }

                    foreach (PRILALIO.GPZDisplayInfo disp in this.OutputFaultsDisplay.Values)
                    {
                        result.Add(disp);
                    }

                    foreach (PRILALIO.GPZDisplayInfo disp in this.AmpChannelsFaultDisplay.Values)
                    {
                        result.Add(disp);
                    }

                    foreach (PRILALIO.GPZDisplayInfo disp in this.VoiceAlarmDisplay.Values)
                    {
                        result.Add(disp);
                    }
                }
            }
            else
            {
                // This branch reads DisabledDisplay under _displayLock, like the other branch.
                lock (this._displayLock)
                {
                    foreach (PRILALIO.GPZDisplayInfo disp in this.DisabledDisplay.Values)
                    {
                        result.Add(disp);
                    }
                }
            }

            return result;
        }

		/// <summary>
		/// The display state comes from the event itself rather than a fixed set. State false
		/// records it and true removes it.
		/// </summary>
		private void PRILALIOEvents_EndOfLineFailureChange(Object sender, PRILALIO.Events.EndOfLineFailureEventArgs args) {
			// The address text and the channel digits are joined with no separator, for example
			// channel 2 simply appends "2". The same text must be used as the key in
			// Fault.AmpChannelsToMonitor and in AmpChannelsFaultDisplay.
			String compId = args.IPAddress + args.Channel.ToString();

			if (this.Fault.AmpChannelsToMonitor.ContainsKey(compId)) {
				if (args.State == false) {
					AddAmpChannelDisplayState(args.DisplayState, compId, args);
				} else {
					RemoveAmpChannelDisplayState(args.DisplayState, compId, args);
				}
			}
		}

        /// <summary>
        /// Sets every monitor flag to its healthy value: true for devices and amplifier channels,
        /// false for outputs, matching the polarity GetFaultState uses. GetFaultState therefore
        /// reports no fault afterwards until a flag changes again. It then empties each fault
        /// display entry but keeps its key, because the fault Add methods only record against keys
        /// that already exist. VoiceAlarmDisplay and DisabledDisplay are left untouched.
        /// </summary>
        public void ClearFaults()
        {
            // The keys are copied to a list first because assigning through the indexer while
            // enumerating Keys can invalidate the enumerator.
            List<String> toMonitorKeys = new List<String>(this.Fault.DevicesToMonitor.Keys);

            foreach (String key in toMonitorKeys)
            {
                this.Fault.DevicesToMonitor[key] = true;
            }

            List<String> channelToMonitorKeys = new List<String>(this.Fault.AmpChannelsToMonitor.Keys);

            foreach (String key in channelToMonitorKeys)
            {
                this.Fault.AmpChannelsToMonitor[key] = true;
            }

            List<Guid> outputMonitorKeys = new List<Guid>(this.Fault.OutputsToMonitor.Keys);

            foreach (Guid key in outputMonitorKeys)
            {
                this.Fault.OutputsToMonitor[key] = false;
            }

            // The monitor flags above are changed outside _displayLock; only the display
            // dictionaries are cleared while holding it.
            lock (this._displayLock)
            {
                // Clean all display dictionaries
                List<String> ampChannelKeys = new List<String>(this.AmpChannelsFaultDisplay.Keys);
                foreach (String key in ampChannelKeys)
                {
                    // Clear empties the key's state map but keeps the key itself, so later faults
                    // for this channel are still recorded.
                    this.AmpChannelsFaultDisplay[key].Clear();
                }

                List<String> toMonitorDisplayKeys = new List<String>(this.DeviceFaultDisplay.Keys);

                foreach (String key in toMonitorDisplayKeys)
                {
                    this.DeviceFaultDisplay[key].Clear();
                }

                List<Guid> outputDisplayKeys = new List<Guid>(this.OutputFaultsDisplay.Keys);

                foreach (Guid key in outputDisplayKeys)
                {
                    this.OutputFaultsDisplay[key].Clear();
                }
            }
        }

        #endregion
    }
}
