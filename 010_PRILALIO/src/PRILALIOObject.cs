using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// The design (system file): every device, zone, message, schedule and paging station of one
    /// system. The program saves it with saveBinaryFile and publishes it to the server. The
    /// device counts follow from Channels and the failover and EN54 choices of the wizard's first
    /// step.
    /// </summary>
    [Serializable]
    public class PRILALIOObject : PRILALIOBase
    {
        #region Private Variables
        private bool _IsDirty;
        private string _Name;
        private int _Channels;
        private bool _HasFailover;
        private bool _IsEN54;
        private bool _Mode_8_1;
        private bool _UseWizardValidation;
        private int _TabIndex;
        private int _ExtenderCount;
        private ObservableCollection<Zone> _Zones = new ObservableCollection<Zone>();
        private ObservableCollection<Amplifier> _Amplifiers = new ObservableCollection<Amplifier>();
        private ObservableCollection<AudioFile> _AudioFiles = new ObservableCollection<AudioFile>();
        private ObservableCollection<AudioFile> _Chimes = new ObservableCollection<AudioFile>();
        private ObservableCollection<CT16S> _CT16Ss = new ObservableCollection<CT16S>();
        private ObservableCollection<GPZ> _GPZs = new ObservableCollection<GPZ>();
        private ObservableCollection<PDXDSP> _PDXDSPs = new ObservableCollection<PDXDSP>();
        private ObservableCollection<PagingStation> _PagingStations = new ObservableCollection<PagingStation>();
        private ObservableCollection<Schedule> _Schedules = new ObservableCollection<Schedule>();
        private ObservableCollection<AudioOutput> _Outputs = new ObservableCollection<AudioOutput>();
        private ObservableCollection<Guid> _LifeSafetyMessageList = new ObservableCollection<Guid>();
        private Zone _DefaultZone;
        private AudioFile _DefaultAudioFile;
        #endregion

        #region Design
        /// <summary>
        /// Dirty if the design itself or any of its parts has unsaved changes. Clearing it clears
        /// the parts too.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // Null entries in any part list are skipped. A single dirty zone, output, device,
                // file, chime, station or schedule makes the whole design dirty.
                return _IsDirty
                    || _Zones.Any(z => z != null && z.IsDirty)
                    || _Outputs.Any(o => o != null && o.IsDirty)
                    || _Amplifiers.Any(a => a != null && a.IsDirty)
                    || _AudioFiles.Any(a => a != null && a.IsDirty)
                    || _Chimes.Any(c => c != null && c.IsDirty)
                    || _CT16Ss.Any(c => c != null && c.IsDirty)
                    || _GPZs.Any(g => g != null && g.IsDirty)
                    || _PDXDSPs.Any(d => d != null && d.IsDirty)
                    || _PagingStations.Any(p => p != null && p.IsDirty)
                    || _Schedules.Any(s => s != null && s.IsDirty);
            }
            set
            {
                // Clearing walks every part first, so the getter reads false afterwards. Setting
                // true touches only the design's own flag, and the parts keep theirs.
                if (!value)
                {
                    foreach (Zone z in _Zones.Where(z => z != null)) z.IsDirty = false;
                    foreach (AudioOutput o in _Outputs.Where(o => o != null)) o.IsDirty = false;
                    foreach (Amplifier a in _Amplifiers.Where(a => a != null)) a.IsDirty = false;
                    foreach (AudioFile a in _AudioFiles.Concat(_Chimes).Where(a => a != null)) a.IsDirty = false;
                    foreach (CT16S c in _CT16Ss.Where(c => c != null)) c.IsDirty = false;
                    foreach (GPZ g in _GPZs.Where(g => g != null)) g.IsDirty = false;
                    foreach (PDXDSP d in _PDXDSPs.Where(d => d != null)) d.IsDirty = false;
                    foreach (PagingStation p in _PagingStations.Where(p => p != null)) p.IsDirty = false;
                    foreach (Schedule s in _Schedules.Where(s => s != null)) s.IsDirty = false;
                }
                // The change event fires only when the design's own flag flips. Clearing a design
                // whose only dirty items were its parts clears them but raises no IsDirty event.
                if (value != _IsDirty)
                {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }

        /// <summary>
        /// The project name entered on the wizard's first step.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                if (value != _Name)
                {
                    _Name = value;
                    // Every design setter marks the design dirty before raising its own change, so
                    // the IsDirty event comes first.
                    IsDirty = true;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The number of output channels; the device counts follow from it.
        /// </summary>
        public int Channels
        {
            get { return _Channels; }
            set
            {
                if (value != _Channels)
                {
                    _Channels = value;
                    IsDirty = true;
                    OnPropertyChanged("Channels");
                    // The device counts are computed from Channels, HasFailover, IsEN54 and
                    // Mode_8_1. Each of those setters must raise them, or bound counts go stale.
                    OnCountsChanged();
                }
            }
        }

        /// <summary>
        /// Whether failover units (CT16S, or CT8S in EN54 systems) back the channels up.
        /// </summary>
        public bool HasFailover
        {
            get { return _HasFailover; }
            set
            {
                if (value != _HasFailover)
                {
                    _HasFailover = value;
                    IsDirty = true;
                    OnPropertyChanged("HasFailover");
                    OnCountsChanged();
                }
            }
        }

        public bool IsEN54
        {
            get { return _IsEN54; }
            set
            {
                if (value != _IsEN54)
                {
                    _IsEN54 = value;
                    IsDirty = true;
                    OnPropertyChanged("IsEN54");
                    // UseCT8S has no field or setter of its own; it reads _IsEN54, so its change
                    // is raised here.
                    OnPropertyChanged("UseCT8S");
                    OnCountsChanged();
                }
            }
        }

        /// <summary>
        /// Failover mode 8:1, where one backup channel serves eight channels; otherwise 1:1.
        /// </summary>
        public bool Mode_8_1
        {
            get { return _Mode_8_1; }
            set
            {
                if (value != _Mode_8_1)
                {
                    _Mode_8_1 = value;
                    IsDirty = true;
                    OnPropertyChanged("Mode_8_1");
                    OnCountsChanged();
                }
            }
        }

        /// <summary>
        /// EN54 systems fail over with eight-channel CT8S units instead of CT16S.
        /// </summary>
        public bool UseCT8S
        {
            get { return _IsEN54; }
        }

        /// <summary>
        /// Whether the panes show their validation errors as the wizard does.
        /// </summary>
        public bool UseWizardValidation
        {
            get { return _UseWizardValidation; }
            set
            {
                if (value != _UseWizardValidation)
                {
                    _UseWizardValidation = value;
                    // This is view state only: it neither marks the design dirty nor changes any
                    // count.
                    OnPropertyChanged("UseWizardValidation");
                }
            }
        }

        /// <summary>
        /// The wizard step shown, for its help text.
        /// </summary>
        public int TabIndex
        {
            get { return _TabIndex; }
            set
            {
                if (value != _TabIndex)
                {
                    // Like UseWizardValidation, this does not mark the design dirty.
                    _TabIndex = value;
                    OnPropertyChanged("TabIndex");
                }
            }
        }
        /// <summary>
        /// The paging station extenders of the whole system: the devices page keeps it at the sum
        /// of the stations' extender counts.
        /// </summary>
        public int ExtenderCount
        {
            get { return _ExtenderCount; }
            set
            {
                if (value != _ExtenderCount)
                {
                    _ExtenderCount = value;
                    IsDirty = true;
                    OnPropertyChanged("ExtenderCount");
                }
            }
        }
        #endregion

        #region Device counts
        /// <summary>
        /// The outputs that one PDXDSP drives; further channels go to the second DSP.
        /// </summary>
        public int MaxChannelsPerDSP
        {
            // This is a fixed value, not a setting, so the DSP count changes only with Channels.
            get { return 32; }
        }

        public int PDXDSPCount
        {
            // Capped at two DSPs: 32 channels give 1, 33 give 2, and 100 still give 2. Zero
            // channels still give 1.
            get { return _Channels > MaxChannelsPerDSP ? 2 : 1; }
        }

        /// <summary>
        /// One break-out box per eight channels.
        /// </summary>
        public int PDXBOBCount
        {
            // This rounds up, so 17 channels give (17 + 7) / 8 = 3 boxes. Zero channels give 0.
            get { return (_Channels + 7) / 8; }
        }

        /// <summary>
        /// One failover unit per sixteen channels, or per eight with CT8S units.
        /// </summary>
        public int CT16SCount
        {
            get
            {
                if (!_HasFailover)
                    return 0;
                int perUnit = UseCT8S ? 8 : 16;
                // This rounds up. With 20 channels, CT16S units give (20 + 15) / 16 = 2 and CT8S
                // units give (20 + 7) / 8 = 3.
                return (_Channels + perUnit - 1) / perUnit;
            }
        }

        /// <summary>
        /// EN54 systems drive two channels per amplifier.
        /// </summary>
        public int PrimaryAmplifierCount
        {
            // This rounds up, so 5 channels need 3 amplifiers. Non-EN54 systems count none.
            get { return _IsEN54 ? (_Channels + 1) / 2 : 0; }
        }

        /// <summary>
        /// A backup amplifier for each primary one; in mode 8:1 one per sixteen channels.
        /// </summary>
        public int BackupAmplifierCount
        {
            get
            {
                if (!_IsEN54)
                    return 0;
                // In 8:1 mode, 20 channels give (20 + 15) / 16 = 2 backups. In 1:1 mode, 5
                // channels give the same 3 as the primaries.
                return _Mode_8_1 ? (_Channels + 15) / 16 : PrimaryAmplifierCount;
            }
        }

        /// <summary>
        /// Any new count that depends on these inputs must be raised here as well.
        /// </summary>
        private void OnCountsChanged()
        {
            OnPropertyChanged("PDXDSPCount");
            OnPropertyChanged("PDXBOBCount");
            OnPropertyChanged("CT16SCount");
            OnPropertyChanged("PrimaryAmplifierCount");
            OnPropertyChanged("BackupAmplifierCount");
        }
        #endregion

        #region Parts
        public ObservableCollection<Zone> Zones
        {
            get { return _Zones; }
            set
            {
                // Replacing a part list does not mark the design dirty. From then on, IsDirty and
                // Validate read the new list's parts.
                if (value != _Zones)
                {
                    _Zones = value;
                    OnPropertyChanged("Zones");
                }
            }
        }

        public ObservableCollection<Amplifier> Amplifiers
        {
            get { return _Amplifiers; }
            set
            {
                if (value != _Amplifiers)
                {
                    _Amplifiers = value;
                    OnPropertyChanged("Amplifiers");
                }
            }
        }

        public ObservableCollection<AudioFile> AudioFiles
        {
            get { return _AudioFiles; }
            set
            {
                if (value != _AudioFiles)
                {
                    _AudioFiles = value;
                    OnPropertyChanged("AudioFiles");
                }
            }
        }

        public ObservableCollection<AudioFile> Chimes
        {
            get { return _Chimes; }
            set
            {
                if (value != _Chimes)
                {
                    _Chimes = value;
                    OnPropertyChanged("Chimes");
                }
            }
        }

        public ObservableCollection<CT16S> CT16Ss
        {
            get { return _CT16Ss; }
            set
            {
                if (value != _CT16Ss)
                {
                    _CT16Ss = value;
                    OnPropertyChanged("CT16Ss");
                }
            }
        }

        public ObservableCollection<GPZ> GPZs
        {
            get { return _GPZs; }
            set
            {
                if (value != _GPZs)
                {
                    _GPZs = value;
                    OnPropertyChanged("GPZs");
                }
            }
        }

        public ObservableCollection<PDXDSP> PDXDSPs
        {
            get { return _PDXDSPs; }
            set
            {
                if (value != _PDXDSPs)
                {
                    _PDXDSPs = value;
                    OnPropertyChanged("PDXDSPs");
                }
            }
        }

        public ObservableCollection<PagingStation> PagingStations
        {
            get { return _PagingStations; }
            set
            {
                if (value != _PagingStations)
                {
                    _PagingStations = value;
                    OnPropertyChanged("PagingStations");
                }
            }
        }

        public ObservableCollection<Schedule> Schedules
        {
            get { return _Schedules; }
            set
            {
                if (value != _Schedules)
                {
                    _Schedules = value;
                    OnPropertyChanged("Schedules");
                }
            }
        }

        /// <summary>
        /// The system's output channels, one per channel.
        /// </summary>
        public ObservableCollection<AudioOutput> Outputs
        {
            get { return _Outputs; }
            set
            {
                if (value != _Outputs)
                {
                    _Outputs = value;
                    OnPropertyChanged("Outputs");
                }
            }
        }

        /// <summary>
        /// The IDs of the (at most two) audio files chosen as life safety messages.
        /// </summary>
        public ObservableCollection<Guid> LifeSafetyMessageList
        {
            get { return _LifeSafetyMessageList; }
            set
            {
                if (value != _LifeSafetyMessageList)
                {
                    _LifeSafetyMessageList = value;
                    OnPropertyChanged("LifeSafetyMessageList");
                }
            }
        }
        #endregion

        #region Derived lists
        /// <summary>
        /// The zone that stands for "no zone"; the same instance each time, so lists and
        /// selections that hold it match.
        /// </summary>
        public Zone GetDefaultZone
        {
            get
            {
                // Built on first read and never added to Zones, so IsDirty and Validate never see
                // it.
                if (_DefaultZone == null)
                {
                    _DefaultZone = new Zone("None");
                    _DefaultZone.ID = Guid.Empty;
                }
                return _DefaultZone;
            }
        }

        /// <summary>
        /// The audio file that stands for "no message"; the same instance each time.
        /// </summary>
        public AudioFile GetDefaultAudioFile
        {
            get
            {
                if (_DefaultAudioFile == null)
                {
                    _DefaultAudioFile = new AudioFile("None");
                    _DefaultAudioFile.ID = Guid.Empty;
                }
                return _DefaultAudioFile;
            }
        }

        /// <summary>
        /// The audio files whose IDs are in LifeSafetyMessageList.
        /// </summary>
        public ObservableCollection<AudioFile> GetSafetyMessages
        {
            get
            {
                // A null ID list is read as empty and gives an empty result.
                var ids = _LifeSafetyMessageList ?? new ObservableCollection<Guid>();
                // Only AudioFiles are searched, so a chime's ID in the list yields nothing. The
                // result follows AudioFiles order, not list order, and is a new collection each
                // read; adding to it does not change the design.
                return new ObservableCollection<AudioFile>(_AudioFiles.Where(af => af != null && ids.Contains(af.ID)));
            }
        }

        /// <summary>
        /// The audio file or chime with this ID, or null.
        /// </summary>
        public AudioFile GetAudioFile(Guid id)
        {
            // Files are searched before chimes, so if an ID occurs in both, the file wins. A
            // missing ID gives null.
            return _AudioFiles.Concat(_Chimes).FirstOrDefault(af => af != null && af.ID == id);
        }

        public ObservableCollection<AudioInput> getAudioInputs
        {
            // This builds a new collection on every read. Adding or removing entries does not
            // reach the DSPs, but the inputs in it are the DSPs' own objects.
            get { return new ObservableCollection<AudioInput>(_PDXDSPs.SelectMany(d => d.Inputs)); }
        }

        public ObservableCollection<AudioInput> getEnabledAudioInputs
        {
            get { return new ObservableCollection<AudioInput>(getAudioInputs.Where(i => !i.IsDisabled)); }
        }

        public ObservableCollection<ControlInput> getControlInputs
        {
            get { return new ObservableCollection<ControlInput>(_PDXDSPs.SelectMany(d => d.ControlInputs)); }
        }

        public ObservableCollection<ControlInput> getEnabledControlInputs
        {
            get { return new ObservableCollection<ControlInput>(getControlInputs.Where(i => !i.IsDisabled)); }
        }

        /// <summary>
        /// The control outputs of every DSP, then of every failover unit.
        /// </summary>
        public ObservableCollection<ControlOutput> getControlOutputs
        {
            get { return new ObservableCollection<ControlOutput>(_PDXDSPs.SelectMany(d => d.ControlOutputs).Concat(_CT16Ss.SelectMany(c => c.ControlOutputs))); }
        }

        public ObservableCollection<ControlOutput> getEnabledControlOutputs
        {
            get { return new ObservableCollection<ControlOutput>(getControlOutputs.Where(o => !o.IsDisabled)); }
        }

        /// <summary>
        /// The chimes that can be chosen (the list may hold empty entries).
        /// </summary>
        public ObservableCollection<AudioFile> getEnabledChimes
        {
            get { return new ObservableCollection<AudioFile>(_Chimes.Where(c => c != null)); }
        }

        /// <summary>
        /// The button information of every button of every paging station, in station order.
        /// </summary>
        public ObservableCollection<SystemPSButtonInfo> getPSButtons
        {
            get { return new ObservableCollection<SystemPSButtonInfo>(_PagingStations.SelectMany(ps => ps.Buttons).Select(b => b.ButtonInfo)); }
        }
        #endregion

        #region Validation
        /// <summary>
        /// Gathers the validation of every part: zones, paging stations and their buttons,
        /// schedules, audio files and chimes (names unique within their list), DSPs, amplifiers
        /// and GPZs.
        /// </summary>
        public Validation Validate()
        {
            Validation validation = new Validation();
            List<Validation> results = new List<Validation>();
            results.AddRange(_Zones.Where(z => z != null).Select(z => z.Validate()));
            // Each station is checked against the whole station list, itself included.
            results.AddRange(_PagingStations.Where(p => p != null).Select(p => p.Validate(_PagingStations)));
            // Buttons are validated through their actions, station by station, in button order.
            results.AddRange(_PagingStations.Where(p => p != null).SelectMany(p => p.Buttons).Select(b => b.Action.Validate()));
            // Schedules are always validated in "Edit" mode here.
            results.AddRange(_Schedules.Where(s => s != null).Select(s => s.Validate(_Schedules, "Edit")));
            foreach (ObservableCollection<AudioFile> files in new[] { _AudioFiles, _Chimes })
            {
                // Each file is compared only with the other non-null entries of its own list, so a
                // file and a chime may share a name. Entries with the same ID are left out of each
                // other's comparison.
                results.AddRange(files.Where(f => f != null).Select(f => f.Validate(new ObservableCollection<AudioFile>(files.Where(o => o != null && o.ID != f.ID)))));
            }
            results.AddRange(_PDXDSPs.Where(d => d != null).Select(d => d.Validate()));
            results.AddRange(_Amplifiers.Where(a => a != null).Select(a => a.Validate()));
            results.AddRange(_GPZs.Where(g => g != null).Select(g => g.Validate()));

            // Only failing results add errors, in the order of the part kinds above. With no
            // failures, the fresh Validation is returned unchanged.
            foreach (Validation result in results.Where(r => !r.IsValid))
            {
                validation.IsValid = false;
                validation.Errors.AddRange(result.Errors);
            }
            return validation;
        }
        #endregion

        #region Nested types
        /// <summary>
        /// A zone's entry for one system output: whether the zone uses it.
        /// </summary>
        [Serializable]
        public class OutputInfo : PRILALIOBase
        {
            private bool _IsDirty;
            private Guid _OutputID;
            private bool _IsSelected;
            private string _Name;
            private int _DeviceIndex;
            private int _ChannelIndex;
            private AudioOutput _Output;

            public bool IsDirty
            {
                get { return _IsDirty; }
                set
                {
                    if (value != _IsDirty)
                    {
                        _IsDirty = value;
                        OnPropertyChanged("IsDirty");
                    }
                }
            }

            public Guid OutputID
            {
                get { return _OutputID; }
                set
                {
                    if (value != _OutputID)
                    {
                        _OutputID = value;
                        IsDirty = true;
                        OnPropertyChanged("OutputID");
                    }
                }
            }

            public bool IsSelected
            {
                get { return _IsSelected; }
                set
                {
                    if (value != _IsSelected)
                    {
                        _IsSelected = value;
                        IsDirty = true;
                        OnPropertyChanged("IsSelected");
                    }
                }
            }

            public string Name
            {
                get { return _Name; }
                set
                {
                    if (value != _Name)
                    {
                        _Name = value;
                        IsDirty = true;
                        OnPropertyChanged("Name");
                    }
                }
            }

            public int DeviceIndex
            {
                get { return _DeviceIndex; }
                set
                {
                    if (value != _DeviceIndex)
                    {
                        _DeviceIndex = value;
                        IsDirty = true;
                        OnPropertyChanged("DeviceIndex");
                    }
                }
            }

            public int ChannelIndex
            {
                get { return _ChannelIndex; }
                set
                {
                    if (value != _ChannelIndex)
                    {
                        _ChannelIndex = value;
                        IsDirty = true;
                        OnPropertyChanged("ChannelIndex");
                    }
                }
            }

            public AudioOutput Output
            {
                get { return _Output; }
                set
                {
                    // Unlike the other properties of this entry, assigning Output does not mark it
                    // dirty.
                    if (value != _Output)
                    {
                        _Output = value;
                        OnPropertyChanged("Output");
                    }
                }
            }
        }

        /// <summary>
        /// What the paging station buttons pane shows and offers for one button: the button and
        /// its station, and the choices for its function.
        /// </summary>
        [Serializable]
        public class SystemPSButtonInfo : PRILALIOBase
        {
            private int _Index;
            private string _DisplayPSName;
            private string _DeviceOwner;

            /// <summary>
            /// These auto-properties raise no change events; only Index, DisplayPSName and
            /// DeviceOwner notify.
            /// </summary>
            public PagingStation PagingStation { get; set; }
            public PagingStationButton PagingStationButton { get; set; }
            public ObservableCollection<string> KeyFunctions { get; set; }
            public ObservableCollection<AudioFile> AudioFiles { get; set; }
            public ObservableCollection<AudioFile> EmergencyMessages { get; set; }
            public ObservableCollection<AudioInput> AudioInputs { get; set; }
            public ObservableCollection<Schedule> Schedules { get; set; }
            public ObservableCollection<ControlOutput> SystemControlOutputs { get; set; }

            public int Index
            {
                get { return _Index; }
                set
                {
                    if (value != _Index)
                    {
                        _Index = value;
                        OnPropertyChanged("Index");
                    }
                }
            }

            public string DisplayPSName
            {
                get { return _DisplayPSName; }
                set
                {
                    if (value != _DisplayPSName)
                    {
                        _DisplayPSName = value;
                        OnPropertyChanged("DisplayPSName");
                    }
                }
            }

            public string DeviceOwner
            {
                get { return _DeviceOwner; }
                set
                {
                    if (value != _DeviceOwner)
                    {
                        _DeviceOwner = value;
                        OnPropertyChanged("DeviceOwner");
                    }
                }
            }
        }
        #endregion
    }
}
