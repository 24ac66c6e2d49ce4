/*
 * Holds serializable, change-notifying settings models for an audio system: zones that select
 * audio outputs, the outputs' routing indices and EQ defaults, schedule actions, and a plain GPZ
 * record. Most setters compare the new value with the field and, only on a real change, store it
 * and call the inherited OnPropertyChanged, often also for derived properties such as DetailText
 * or OutputList. Zone and ScheduleAction each keep a list of small info entries that their update
 * methods resync by ID against a current master list of outputs or zones: matching entries are
 * renamed, new IDs are added and vanished IDs are removed. Derived values such as OutputList,
 * ZoneList, AudioFileName and DetailText are rebuilt from these lists on every read. The Validate
 * methods check selections and return a Validation carrying string error keys.
 */
using System;
using System.Collections.ObjectModel;
using PRILALIO.Base;
using static PRILALIO.PRILALIOObject;


namespace PRILALIO
{
    /// <summary>
    /// A named zone that selects audio outputs through its OutputInfoList entries; the zone counts
    /// as dirty when its own flag or any of its entries is dirty.
    /// </summary>
    [System.Serializable]
    public class Zone : PRILALIOBase
    {
        /// <summary>
        /// Set only by the name constructor or the Name setter; the parameterless constructor
        /// leaves it null.
        /// </summary>
        private string _Name = null;
        public Zone()
        {
        }
        public Zone(string Name)
        {
            _Name = Name;
        }

        private bool _IsDirty = false;
        /// <summary>
        /// Reading aggregates: the zone's own flag first, then each OutputInfo, so an entry edited
        /// in place makes the zone dirty even though the zone's flag was never set. Writing false
        /// also clears every entry's flag, so one assignment resets the whole zone; writing true
        /// sets only the zone's own flag.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (_IsDirty)
                    return true;

                foreach(OutputInfo oi in _OutputInfoList)
                {
                    if (oi.IsDirty)
                        return true;
                }

                return false;
            }

            set
            {
                // Entries are cleared even when the zone's own flag is already false, in which
                // case no notification follows.
                if(!value)//if false, set all OutputInfo Is Dirty false
                {
                    foreach (OutputInfo oi in _OutputInfoList)
                    {
                        oi.IsDirty = false;
                    }
                }

                // Notifies only on a real change, so setting true twice raises one notification.
                if(value != _IsDirty)
                {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
                    
            }
        }

        private int _Index;
        /// <summary>
        /// Changing Index marks the zone dirty, as Name and AudioFileID do; replacing
        /// OutputInfoList does not.
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set
            {
                if (_Index != value)
                {
                    _Index = value;
                    IsDirty = true;
                    OnPropertyChanged("Index");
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

        /// <summary>
        /// Reused by every read of OutputList rather than replaced.
        /// </summary>
        private ObservableCollection<Guid> _OutputList = new ObservableCollection<Guid>();
        /// <summary>
        /// Rebuilt on every read from the entries whose IsSelected is true, into the same
        /// collection instance, so a caller holding the collection sees it cleared and refilled
        /// whenever anyone reads it again. Example: three entries with only the second selected
        /// give a one-element list holding that entry's OutputID. There is no setter; changes are
        /// announced by raising OutputList from the OutputInfoList setter and from
        /// updateOutputInfoList.
        /// </summary>
        public ObservableCollection<Guid> OutputList
        {
            get
            {
                _OutputList.Clear();
                foreach (OutputInfo oi in OutputInfoList)
                {
                    if (oi.IsSelected)
                    {
                        _OutputList.Add(oi.OutputID);
                    }
                }
                return _OutputList;
            }
        }

        /// <summary>
        /// Each entry pairs an AudioOutput's ID with its selection and dirty state for this zone.
        /// </summary>
        private ObservableCollection<OutputInfo> _OutputInfoList = new ObservableCollection<OutputInfo>();
        public ObservableCollection<OutputInfo> OutputInfoList
        {
            get { return _OutputInfoList; }
            set 
            {
                // Reference comparison: assigning the same collection instance raises nothing, and
                // the new list does not mark the zone dirty.
                if(value != _OutputInfoList)
                {
                    _OutputInfoList = value;
                    OnPropertyChanged("OutputInfoList");
                    OnPropertyChanged("OutputList");
                }
            }
        }

        private Guid _AudioFileID;
        public Guid AudioFileID
        {
            get { return _AudioFileID; }
            set
            {
                if(_AudioFileID != value)
                {
                    _AudioFileID = value;
                    IsDirty = true;
                    OnPropertyChanged("AudioFileID");
                }
            }
        }

        /// <summary>
        /// Resyncs the entries with the current outputs by ID in two passes. Pass one renames each
        /// matching entry without breaking, so duplicate entries for one ID are all renamed, and
        /// appends a new entry for each unmatched output; only new entries get DeviceIndex,
        /// ChannelIndex and Output, while existing ones keep their earlier values. Pass two removes
        /// entries whose ID no longer appears. Example: entries {A, B} and outputs {B, C} become
        /// {A, B, C} and then {B, C}. An empty outputs list removes every entry.
        /// </summary>
        public void updateOutputInfoList(ObservableCollection<AudioOutput> outputs)
        {
            bool exists = false;

            foreach (AudioOutput ao in outputs)
            {
                exists = false;

                foreach (OutputInfo oi in _OutputInfoList)
                {
                    if (oi.OutputID == ao.ID)
                    {
                        exists = true;
                        oi.Name = ao.Name;
                    }
                }

                if (!exists)
                {
                    // A new entry also keeps a reference to the AudioOutput itself in Output.
                    OutputInfo oi = new OutputInfo();
                    oi.OutputID = ao.ID;
                    oi.Name = ao.Name;
                    oi.DeviceIndex = ao.DeviceIndex;
                    oi.ChannelIndex = ao.ChannelIndex;
                    oi.Output = ao;
                    _OutputInfoList.Add(oi);
                }
            }

            // remove is the same collection as outputs, under another name.
            var remove = outputs;
            // Making a List about removing outputinfolist 
            {
                // Entries to drop are collected first and removed afterwards, because removing
                // from an ObservableCollection while a foreach is enumerating it throws
                // InvalidOperationException.
                var removeList = new System.Collections.Generic.List<OutputInfo>();
                bool isExisted = false;
                foreach (OutputInfo oi in _OutputInfoList)
                {
                    isExisted = false;
                    foreach (AudioOutput item in remove)
                    {
                        if(item.ID == oi.OutputID)
                        {
                            isExisted = true;
                            break;
                        }
                    }
                    if (!isExisted)
                    {
                        removeList.Add(oi);
                    }
                }
                foreach (var item in removeList)
                {
                    // Goes through the public property, which returns the same collection as
                    // _OutputInfoList; each Remove raises the collection's own change event.
                    OutputInfoList.Remove(item);
                }
            }
        
            // Raised after both passes even when nothing changed, so bindings re-read OutputList
            // and pick up renamed or removed entries.
            OnPropertyChanged("OutputInfoList");
            OnPropertyChanged("OutputList");
        }
        
        /// <summary>
        /// Passes only when at least one entry is selected, so a zone with no entries fails too.
        /// The error is the key and the zone name joined by '|', so a zone named Lobby gives
        /// "Zone_Output_Is_Required|Lobby", and a consumer can split on '|' to recover the name.
        /// </summary>
        public Validation Validate()
        {
            Validation v = new Validation();

            // First make sure there are some speakers seleted for the zone
            bool err = false;
            // err ends true once any entry is selected, and the error below is added only when it
            // stays false; every entry is visited even after a match.
            foreach (OutputInfo oi in _OutputInfoList)
            {
                if (oi.IsSelected)
                    err = true;
            }

            if (!err)
            {
                v.IsValid = false;
                v.Errors.Add("Zone_Output_Is_Required|" + Name);
            }

            return v;
        }



    }

    /// <summary>
    /// One output channel with its device and channel position, routing indices (Bob, Amp, backup
    /// Amp, CT16s), EQ entries and levels. Most setters mark IsDirty; CT16sIndex, EQSettings,
    /// Volume and BGMVolume change without doing so.
    /// </summary>
    [System.Serializable]
    public class AudioOutput : PRILALIOBase
    {
        private bool _IsDirty;
        private string _Name;
        private int _DeviceIndex;
        private int _ChannelIndex;
        private int _BobIndex;
        private int _BobChannel;
        private int _AmpIndex;
        private int _AmpChannel;
        private int _CT16sIndex;
        private int _AmpIndexBackup;
        private int _AmpChannelBackup;
        private bool _ByPassAll;
        private int _BGMVolume;
        private int _HiQA;

        /// <summary>
        /// Short form: the amp, backup amp and CT16s arguments all default to 0.
        /// </summary>
        public AudioOutput(string name, int deviceindex, int channelindex, int bobindex, int bobchannel)
            : this(name, deviceindex, channelindex, bobindex, bobchannel, 0, 0, 0, 0, 0)
        { }

        /// <summary>
        /// Assigns through the properties rather than the fields, so any argument that differs from
        /// the field's default marks the output dirty; a non-null name alone leaves IsDirty true on
        /// a freshly built object. It then appends twelve default EQ entries, labelled "1" to "12"
        /// with rising values from 500 to 4000, to this instance's own EQSettings list.
        /// </summary>
        public AudioOutput(string name, int deviceindex, int channelindex, int bobindex, int bobchannel, int ampindex, int ampchannel, int ampindexBackup, int ampchannelBackup, int ct16sindex)
        {
            Name = name;
            DeviceIndex = deviceindex;
            ChannelIndex = channelindex;
            BobIndex = bobindex;
            BobChannel = bobchannel;
            AmpChannel = ampchannel;
            AmpIndex = ampindex;
            AmpChannelBackup = ampchannelBackup;
            AmpIndexBackup = ampindexBackup;
            // The CT16sIndex setter does not set IsDirty, so this argument alone never makes a new
            // output dirty.
            CT16sIndex = ct16sindex;

            //Defaults
            EQSettings.Add(new ParametricEQControls("1", (decimal)500));
            EQSettings.Add(new ParametricEQControls("2", (decimal)600));
            EQSettings.Add(new ParametricEQControls("3", (decimal)700));
            EQSettings.Add(new ParametricEQControls("4", (decimal)800));
            EQSettings.Add(new ParametricEQControls("5", (decimal)900));
            EQSettings.Add(new ParametricEQControls("6", (decimal)1000));
            EQSettings.Add(new ParametricEQControls("7", (decimal)1300));
            EQSettings.Add(new ParametricEQControls("8", (decimal)1600));
            EQSettings.Add(new ParametricEQControls("9", (decimal)1900));
            EQSettings.Add(new ParametricEQControls("10", (decimal)2400));
            EQSettings.Add(new ParametricEQControls("11", (decimal)3000));
            EQSettings.Add(new ParametricEQControls("12", (decimal)4000));
        }

        /// <summary>
        /// Only the flag itself; unlike Zone.IsDirty, nothing is aggregated or cleared here.
        /// </summary>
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

        /// <summary>
        /// Converts the zero-based DeviceIndex to a one-based label: 0 gives "1" and 3 gives "4".
        /// </summary>
        public string DeviceIndexDisplay { get { return (DeviceIndex + 1).ToString(); } }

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

        public int BobIndex
        {
            get { return _BobIndex; }
            set
            {
                if (value != _BobIndex)
                {
                    _BobIndex = value;
                    IsDirty = true;
                    OnPropertyChanged("BobIndex");
                }
            }
        }

        public int BobChannel
        {
            get { return _BobChannel; }
            set
            {
                if (value != _BobChannel)
                {
                    _BobChannel = value;
                    IsDirty = true;
                    OnPropertyChanged("BobChannel");
                }
            }
        }

        public int AmpIndex
        {
            get { return _AmpIndex; }
            set
            {
                if (value != _AmpIndex)
                {
                    _AmpIndex = value;
                    IsDirty = true;
                    OnPropertyChanged("AmpIndex");
                }
            }
        }

        public int AmpChannel
        {
            get { return _AmpChannel; }
            set
            {
                if (value != _AmpChannel)
                {
                    _AmpChannel = value;
                    IsDirty = true;
                    OnPropertyChanged("AmpChannel");
                }
            }
        }

        /// <summary>
        /// Changes here raise a notification but leave IsDirty untouched.
        /// </summary>
        public int CT16sIndex
        {
            get
            {
                return _CT16sIndex;
            }
            set
            {
                if (value != _CT16sIndex)
                {
                    _CT16sIndex = value;
                    OnPropertyChanged("CT16sIndex");
                }
            }
        }

        public int AmpIndexBackup
        {
            get { return _AmpIndexBackup; }
            set
            {
                if (value != _AmpIndexBackup)
                {
                    _AmpIndexBackup = value;
                    IsDirty = true;
                    OnPropertyChanged("AmpIndexBackup");
                }
            }
        }

        public int AmpChannelBackup
        {
            get { return _AmpChannelBackup; }
            set
            {
                if (value != _AmpChannelBackup)
                {
                    _AmpChannelBackup = value;
                    IsDirty = true;
                    OnPropertyChanged("AmpChannelBackup");
                }
            }
        }

        private ObservableCollection<ParametricEQControls> _EQSettings = new ObservableCollection<ParametricEQControls>();
        /// <summary>
        /// Replacing the collection neither marks the output dirty nor touches its entries, and
        /// edits made to entries in place do not pass through this setter.
        /// </summary>
        public ObservableCollection<ParametricEQControls> EQSettings
        {
            get { return _EQSettings; }
            set
            {
                if (value != _EQSettings)
                {
                    _EQSettings = value;
                    OnPropertyChanged("EQSettings");
                }
            }
        }

        public bool ByPassAll
        {
            get { return _ByPassAll; }
            set
            {
                if (value != _ByPassAll)
                {
                    _ByPassAll = value;
                    IsDirty = true;
                    OnPropertyChanged("ByPassAll");
                }
            }
        }

        /// <summary>
        /// Starts at 1, not 0; changes here and to BGMVolume do not mark the output dirty.
        /// </summary>
        private int _Volume = 1;
        public int Volume
        {
            get { return _Volume; }
            set
            {
                if (_Volume != value)
                {
                    _Volume = value;
                    OnPropertyChanged("Volume");
                }
            }
        }

        public int BGMVolume
        {
            get { return _BGMVolume; }
            set
            {
                if (value != _BGMVolume)
                {
                    _BGMVolume = value;
                    OnPropertyChanged("BGMVolume");
                }
            }
        }

        public int HiQA
        {
            get { return _HiQA; }
            set
            {
                if (value != _HiQA)
                {
                    _HiQA = value;
                    IsDirty = true;
                    OnPropertyChanged("HiQA");
                }
            }
        }
    }//End Output Class

    /// <summary>
    /// One step of a schedule, whose ScheduleActionType decides which fields matter: playback file,
    /// audio input, volume adjustment, control output state, or a stop message, plus the zones it
    /// targets. It carries lookup lists (AudioInputs, AudioFiles, ControlOutputs) so names can be
    /// resolved from IDs, and TextInfo fragments used to compose DetailText. It has no IsDirty of
    /// its own; many setters raise DetailText so the summary refreshes.
    /// </summary>
    [System.Serializable]
    public class ScheduleAction : PRILALIOBase
    {
        private string _Name;
        private string _FriendlyName;
        private string _Description;
        private ScheduleActionTypes _ScheduleActionType;
        private Guid _FileNameID;
        private bool _IsAllZonesSelected;
        private Guid _AudioInputID;
        private string _AudioInputName;

        /// <summary>
        /// An empty name is replaced on read by a label for the current action type, and that label
        /// is stored, so a later type change no longer alters it even though the ScheduleActionType
        /// setter raises Name; assigning "" again makes the next read produce a fresh label. A type
        /// outside the listed cases leaves the name empty.
        /// </summary>
        public string Name
        {
            get
            {
                if (_Name.Length == 0)
                {
                    switch (_ScheduleActionType)
                    {
                        case ScheduleActionTypes.Playback:
                            _Name = "Play Back"; break;
                        case ScheduleActionTypes.Input:
                            _Name = "Input"; break;
                        case ScheduleActionTypes.Volume:
                            _Name = "Volume"; break;
                        case ScheduleActionTypes.ControlOutput:
                            _Name = "Output"; break;
                        case ScheduleActionTypes.EMReset:
                            _Name = "Stop Message"; break;
                    }
                }
                return _Name;
            }
            set
            {
                if (value != _Name)
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string FriendlyName
        {
            get { return _FriendlyName; }
            set
            {
                if (_FriendlyName != value)
                {
                    _FriendlyName = value;
                    OnPropertyChanged("FriendlyName");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        public string Description
        {
            get { return _Description; }
            set
            {
                if (value != _Description)
                {
                    _Description = value;
                    OnPropertyChanged("Description");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        /// <summary>
        /// Also raises Name and DetailText, since both are computed from the type.
        /// </summary>
        public ScheduleActionTypes ScheduleActionType
        {
            get { return _ScheduleActionType; }
            set
            {
                if (value != _ScheduleActionType)
                {
                    _ScheduleActionType = value;
                    OnPropertyChanged("ScheduleActionType");
                    OnPropertyChanged("DetailText");
                    OnPropertyChanged("Name");
                }
            }
        }

        public Guid FileNameID
        {
            get { return _FileNameID; }
            set
            {
                if (value != _FileNameID)
                {
                    _FileNameID = value;
                    OnPropertyChanged("FileNameID");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        public bool IsAllZoneSelected
        {
            get { return _IsAllZonesSelected; }
            set
            {
                if(_IsAllZonesSelected != value)
                {
                    _IsAllZonesSelected = value;
                    OnPropertyChanged("IsAllZoneSelected");
                }
            }
        }

        /// <summary>
        /// Passes "", so a new action reports its type label as its name.
        /// </summary>
        public ScheduleAction() : this("") { }

        /// <summary>
        /// Assigns through the Name setter and gives each action its own GPZInfo.
        /// </summary>
        public ScheduleAction(string name)
        {
            Name = name;
            GpzInfo = new GPZInfo();
        }

        #region Zones

        /// <summary>
        /// Per-action record of one zone: its ID, a cached name, and whether this action targets
        /// it.
        /// </summary>
        [System.Serializable]
        public class ZoneInfo : PRILALIOBase, IEquatable<ZoneInfo>
        {
            private bool _IsDirty;
            private bool _IsSelected;
            private string _Name;
            private Guid _ZoneID;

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

            /// <summary>
            /// Selecting marks the entry dirty and raises DetailText and ZoneBorderColor on the
            /// ZoneInfo itself, not on the owning ScheduleAction, so the action's DetailText is not
            /// refreshed by this alone.
            /// </summary>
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
                        OnPropertyChanged("DetailText");
                        OnPropertyChanged("ZoneBorderColor");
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

            public Guid ZoneID
            {
                get { return _ZoneID; }
                set
                {
                    if (value != _ZoneID)
                    {
                        _ZoneID = value;
                        IsDirty = true;
                        OnPropertyChanged("ZoneID");
                    }
                }
            }

            /// <summary>
            /// Equality is by ZoneID only; ObservableCollection.Remove and Contains use it through
            /// the default equality comparer, so Remove(x) drops the first entry with x's ZoneID.
            /// </summary>
            public bool Equals(ZoneInfo other)
            {
                return this.ZoneID == other.ZoneID;
            }
        }

        private ObservableCollection<Guid> _ZoneList = new ObservableCollection<Guid>();
        private ObservableCollection<ZoneInfo> _ZoneInfoList = new ObservableCollection<ZoneInfo>();

        /// <summary>
        /// Rebuilt into the same instance on each read from every ZoneInfo, selected or not, unlike
        /// Zone.OutputList, which keeps only selected entries. Example: three zone entries with one
        /// selected still give three IDs.
        /// </summary>
        public ObservableCollection<Guid> ZoneList
        {
            get
            {
                _ZoneList.Clear();
                foreach (ZoneInfo zi in _ZoneInfoList)
                {
                    _ZoneList.Add(zi.ZoneID);
                }
                return _ZoneList;
            }
        }

        /// <summary>
        /// Reference comparison, as in Zone.OutputInfoList; replacing the list also refreshes
        /// ZoneList and DetailText.
        /// </summary>
        public ObservableCollection<ZoneInfo> ZoneInfoList
        {
            get { return _ZoneInfoList; }
            set 
            {
                if (value != _ZoneInfoList)
                {
                    _ZoneInfoList = value;
                    OnPropertyChanged("ZoneInfoList");
                    OnPropertyChanged("ZoneList");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        #endregion Zones

        #region Audio Input
        public Guid AudioInputID
        {
            get { return _AudioInputID; }
            set
            {
                if (value != _AudioInputID)
                {
                    _AudioInputID = value;
                    OnPropertyChanged("AudioInputID");
                    OnPropertyChanged("AudioInputName");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        /// <summary>
        /// Lookup source for AudioInputName; it is not checked by Validate.
        /// </summary>
        ObservableCollection<AudioInput> _AudioInputs = new ObservableCollection<AudioInput>();
        public ObservableCollection<AudioInput> AudioInputs
        {
            get { return _AudioInputs; }
            set
            {
                if(_AudioInputs != value)
                {
                    _AudioInputs = value;
                    OnPropertyChanged("AudioInputs");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        /// <summary>
        /// Looks up the input whose ID equals AudioInputID and caches its name. With several
        /// matches the last one wins; with none, the last cached or assigned value is returned, so
        /// an earlier name survives after its input disappears.
        /// </summary>
        public string AudioInputName
        {
            get
            {
                foreach (var item in AudioInputs)
                {
                    if (item.ID == _AudioInputID) _AudioInputName = item.Name;
                }
                return _AudioInputName;
            }
            set
            {
                if (_AudioInputName != value)
                {
                    _AudioInputName = value;
                    OnPropertyChanged("AudioInputName");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        #endregion Audio Input

        #region Performance
        /// <summary>
        /// Lookup sources and selection for the playback case; Validate also checks the chosen
        /// file's IsEmergency flag here.
        /// </summary>
        private ObservableCollection<AudioFile> _AudioFiles = new ObservableCollection<AudioFile>();
        private Guid _AudioFileID;
        private string _AudioFileName = "";
        private string _AudioFileExtention;
        private int _VolumeAdjustment = 1;

        public ObservableCollection<AudioFile> AudioFiles
        {
            get { return _AudioFiles; }
            set
            {
                if (_AudioFiles != value)
                {
                    _AudioFiles = value;
                    OnPropertyChanged("AudioFiles");
                    OnPropertyChanged("DetailText");
                }
            }
        }
        
        public Guid AudioFileID
        {
            get { return _AudioFileID; }
            set
            {
                if (_AudioFileID != value)
                {
                    _AudioFileID = value;
                    OnPropertyChanged("AudioFileID");
                    OnPropertyChanged("AudioFileName");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        public string AudioFileName
        {
            get 
            {
                // Same lookup as AudioInputName, over AudioFiles. The lock is taken on the current
                // collection instance, so it only excludes other code that locks that same
                // instance.
                lock (AudioFiles)
                {
                    foreach (var item in AudioFiles)
                    {
                        if (item.ID == _AudioFileID) _AudioFileName = item.Name;
                    }
                }
                return _AudioFileName; 
            }
            set
            {
                if(value != _AudioFileName)
                {
                    _AudioFileName = value;
                    OnPropertyChanged("AudioFileName");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        public string AudioFileExtention
        {
            get { return _AudioFileExtention; }
            set
            {
                if (value != _AudioFileExtention)
                {
                    _AudioFileExtention = value;
                    OnPropertyChanged("AudioFileExtention");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        /// <summary>
        /// Starts at 1; this is the number shown between TextInfo[5] and TextInfo[6] in the Volume
        /// summary.
        /// </summary>
        public int VolumeAdjustment
        {
            get { return _VolumeAdjustment; }
            set
            {
                if (value != _VolumeAdjustment)
                {
                    _VolumeAdjustment = value;
                    OnPropertyChanged("VolumeAdjustment");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        #endregion

        #region Control Outputs

        /// <summary>
        /// Control output selection, the shared delay, and the cached summary and text fragments
        /// used by DetailText.
        /// </summary>
        private Guid _ControlOutputID;
        private string _ControlOutputName;
        private bool _ControlOutputState;
        private double _ActionDelaySec;
        private string _DetailText;
        private string[] _TextInfo;
        private GPZInfo _gpzInfo;

        private ObservableCollection<ControlOutput> _ControlOutputs = new ObservableCollection<ControlOutput>();

        public Guid ControlOutputID
        {
            get { return _ControlOutputID; }
            set
            {
                if (value != _ControlOutputID)
                {
                    _ControlOutputID = value;
                    OnPropertyChanged("ControlOutputID");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        public ObservableCollection<ControlOutput> ControlOutputs
        {
            get { return _ControlOutputs; }
            set
            {
                if(_ControlOutputs != value)
                {
                    _ControlOutputs = value;
                    OnPropertyChanged("ControlOutputs");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        /// <summary>
        /// Returns "" when ControlOutputs is null; otherwise it gives the looked-up or last cached
        /// name, as AudioInputName does.
        /// </summary>
        public string ControlOutputName
        {
            get
            {
                if (ControlOutputs != null)
                {
                    foreach (var item in ControlOutputs)
                    {
                        if (item.ID == _ControlOutputID) _ControlOutputName = item.Name;
                    }
                    return _ControlOutputName;
                }
                else
                    return "";
            }
            set
            {
                if(_ControlOutputName != value)
                {
                    _ControlOutputName = value;
                    OnPropertyChanged("ControlOutputName");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        public bool ControlOutputState
        {
            get { return _ControlOutputState; }
            set
            {
                if (value != _ControlOutputState)
                {
                    _ControlOutputState = value;
                    OnPropertyChanged("ControlOutputState");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        public double ActionDelaySec
        {
            get { return _ActionDelaySec; }
            set
            {
                if (value != _ActionDelaySec)
                {
                    _ActionDelaySec = value;
                    OnPropertyChanged("ActionDelaySec");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        /// <summary>
        /// Composed on every read from TextInfo fragments, so TextInfo must hold at least ten
        /// entries (indices 0 to 9) before it is read. Selected zone names are joined with ", ",
        /// and a trailing ", " becomes a full stop. Each read overwrites the stored field, so a
        /// value given to the setter shows only until the next read.
        /// </summary>
        public string DetailText
        {
            get
            {
                // Collected once for Playback and EMReset; the Input and Volume cases append the
                // names themselves in the same way.
                string zoneInfo = "";

                foreach (var item in ZoneInfoList)
                {
                    if (item.IsSelected)
                        zoneInfo += item.Name + ", ";
                }

                _DetailText = string.Empty;

                switch (_ScheduleActionType)
                {
                    // Example: a delay of 1.5 formats as "1.50" under "#0.00", and selected zones
                    // A and B give "A, B, ", so the text is TextInfo[0] + "1.50" + TextInfo[1] +
                    // TextInfo[2] + file name + TextInfo[3] + "A, B." after the trailing trim. A
                    // zero delay omits the first two fragments and the number.
                    case ScheduleActionTypes.Playback:
                        if (ActionDelaySec != 0)
                            _DetailText = TextInfo[0] + ActionDelaySec.ToString("#0.00") + TextInfo[1] + TextInfo[2] + AudioFileName + TextInfo[3] + zoneInfo;
                        else
                            _DetailText = TextInfo[2] + AudioFileName + TextInfo[3] + zoneInfo;
                        break;
                    case ScheduleActionTypes.Input:
                        _DetailText = AudioInputName + TextInfo[4];
                        foreach (ZoneInfo item in _ZoneInfoList)
                        {
                            if (item.IsSelected)
                                _DetailText += item.Name + ", ";
                        }
                        break;
                    case ScheduleActionTypes.Volume:
                        _DetailText = TextInfo[5] + _VolumeAdjustment + TextInfo[6];
                        foreach (ZoneInfo item in _ZoneInfoList)
                        {
                            if (item.IsSelected)
                                _DetailText += item.Name + ", ";
                        }
                        break;
                    // Ignores zones entirely; TextInfo[7] or TextInfo[8] is chosen by
                    // ControlOutputState, and the text ends with its own full stop.
                    case ScheduleActionTypes.ControlOutput:
                        string controlOutputState;
                        if (_ControlOutputState)
                            controlOutputState = TextInfo[7];
                        else
                            controlOutputState = TextInfo[8];

                        _DetailText = ControlOutputName + TextInfo[9] + controlOutputState + ".";
                        break;
                    case ScheduleActionTypes.EMReset:
                        // Reads through the Name getter, so an empty name first resolves to the
                        // EMReset type label.
                        _DetailText = Name + TextInfo[3] + zoneInfo;
                        break;
                }

                // Checks only the last two characters, so text ending in ", " from the zone list
                // loses it and gains ".": "X, Y, " becomes "X, Y.".
                if (_DetailText.Substring(_DetailText.Length - 2) == ", ")
                {
                    _DetailText = _DetailText.Remove(_DetailText.Length - 2);
                    _DetailText += ".";
                }
                return _DetailText;
            }
            set
            {
                if (value != _DetailText)
                {
                    _DetailText = value;
                    OnPropertyChanged("DetailText");
                }
            }
        }

        #endregion Control Outputs

        #region Execution of Schedule Action

        /// <summary>
        /// Mirrors Zone.updateOutputInfoList for zones. Existing entries take the zone's current
        /// name, each unknown zone ID gets a new entry, and entries whose zone is gone are removed.
        /// A new entry starts unselected but dirty, because assigning ZoneID and Name goes through
        /// setters that set IsDirty. Example: entries {A selected, B} and zones {A, C} end as {A
        /// selected, C unselected}.
        /// </summary>
        public void updateZoneInfoList(ObservableCollection<Zone> zones)
        {
            bool exists = false;

            foreach (Zone z in zones)
            {
                exists = false;

                foreach (ZoneInfo zi in _ZoneInfoList)
                {
                    if (zi.ZoneID == z.ID)
                    {
                        exists = true;
                        zi.Name = z.Name;
                    }
                }

                if (!exists)
                {
                    ZoneInfo zi = new ZoneInfo();
                    zi.ZoneID = z.ID;
                    zi.Name = z.Name;

                    _ZoneInfoList.Add(zi);
                }
            }
            // Making a List about removing zoneinfolist 
            {
                // Collected before removing, for the same enumeration reason as in
                // Zone.updateOutputInfoList.
                var removeList = new System.Collections.Generic.List<ZoneInfo>();
                bool isExisted = false;
                foreach (ZoneInfo zi in _ZoneInfoList)
                {
                    isExisted = false;
                    foreach (Zone item in zones)
                    {
                        if (item.ID == zi.ZoneID)
                        {
                            isExisted = true;
                            break;
                        }
                    }
                    if (!isExisted)
                    {
                        removeList.Add(zi);
                    }
                }
                foreach (var item in removeList)
                {
                    // Matches by ZoneID through ZoneInfo.Equals.
                    ZoneInfoList.Remove(item);
                }
            }

            // Raised after both passes even when nothing changed, so the rebuilt ZoneList and
            // DetailText are re-read.
            OnPropertyChanged("ZoneInfoList");
            OnPropertyChanged("ZoneList");
            OnPropertyChanged("DetailText");
        }

        /// <summary>
        /// Holds the fragments DetailText concatenates; assigning a different array refreshes
        /// DetailText, but editing the array in place does not.
        /// </summary>
        public string[] TextInfo
        {
            get { return _TextInfo; }
            set
            {
                if (_TextInfo != value)
                {
                    _TextInfo = value;
                    OnPropertyChanged("TextInfo");
                    OnPropertyChanged("DetailText");
                }
            }
        }

        /// <summary>
        /// Always notifies, even when the same object is assigned again.
        /// </summary>
        public GPZInfo GpzInfo
        {
            get { return _gpzInfo; }
            set
            {
                _gpzInfo = value;
                OnPropertyChanged("GpzInfo");
            }
        }
        #endregion Execution of Schedule Action

        /// <summary>
        /// Applies per-type rules and returns one Validation with every failing key added, not only
        /// the first. Playback needs a file, a zone and a file whose IsEmergency matches the
        /// argument; Input needs an input and a zone; Volume and EMReset need a zone; ControlOutput
        /// needs only a control output. The delay check runs for every type.
        /// </summary>
        public Validation Validate(bool IsEmergency)
        {
            Validation v = new Validation();

            // First make sure there are some zones seleted
            bool selected = false;
            // selected ends true if any entry is selected, and each case below reuses it.
            foreach (ZoneInfo zi in ZoneInfoList)
            {
                if (zi.IsSelected)
                    selected = true;
            }
            switch (ScheduleActionType)
            {
                case ScheduleActionTypes.Playback:
                    // Guid.Empty stands for no file chosen.
                    if (AudioFileID == Guid.Empty)
                    {
                        v.IsValid = false;
                        v.Errors.Add("Schedule_Action_Error_No_Audio_File_Selected");
                    }
                    if (!selected)
                    {
                        v.IsValid = false;
                        v.Errors.Add("Schedule_Action_Error_No_Zone_Selected");
                    }
                    // A file ID not found in AudioFiles passes this loop; only a found file with
                    // the opposite emergency flag fails, and the key says which way it is wrong.
                    foreach (AudioFile af in AudioFiles)
                    {
                        if (af.ID == AudioFileID && af.IsEmergency != IsEmergency)
                        {
                            v.IsValid = false;
                            if (IsEmergency)
                                v.Errors.Add("Schedule_Action_Error_Non_Em_File_Selected");
                            else
                                v.Errors.Add("Schedule_Action_Error_Em_File_Selected");
                        }
                    }
                    break;
                case ScheduleActionTypes.Input:
                    if (AudioInputID == Guid.Empty)
                    {
                        v.IsValid = false;
                        v.Errors.Add("Schedule_Action_Error_No_Audio_Input_Selected");
                    }
                    if (!selected)                                              
                    {
                        v.IsValid = false;
                        v.Errors.Add("Schedule_Action_Error_No_Zone_Selected");
                    }
                    break;
                case ScheduleActionTypes.Volume:
                    if (!selected)
                    {
                        v.IsValid = false;
                        v.Errors.Add("Schedule_Action_Error_No_Zone_Selected");
                    }
                    break;
                case ScheduleActionTypes.ControlOutput:
                    // Zones are not required for this type.
                    if (ControlOutputID == Guid.Empty)
                    {
                        v.IsValid = false;
                        v.Errors.Add("Schedule_Action_Error_No_Control_Output_Selected");
                    }
                    break;
                case ScheduleActionTypes.EMReset:
                    if (!selected)
                    {
                        v.IsValid = false;
                        v.Errors.Add("Schedule_Action_Error_No_Zone_Selected");
                    }
                    break;
            }

            // Whole-second delays only: double.ToString of 2.0 gives "2", which parses, while 2.5
            // gives "2.5" (or "2,5" in some cultures), which does not.
            int res;
            if (!int.TryParse(ActionDelaySec.ToString(), out res))
            {
                v.IsValid = false;
                v.Errors.Add("Schedule_Action_Error_Delay_Time_Integer");
            }
            return v;
        }

        /// <summary>
        /// Copies part of another action onto this one through the setters, so notifications fire
        /// for each changed value. GpzInfo and TextInfo become shared references, not copies.
        /// Zones, inputs, control output, delay, FriendlyName and Description keep their current
        /// values. Name is read through sa's getter, so an empty name arrives as sa's type label.
        /// </summary>
        public void WithValue(ScheduleAction sa)
        {
            GpzInfo = sa.GpzInfo;
            IsAllZoneSelected = sa.IsAllZoneSelected;
            Name = sa.Name;
            ScheduleActionType = sa.ScheduleActionType;
            TextInfo = sa.TextInfo;
            AudioFileID = sa.AudioFileID;
            VolumeAdjustment = sa.VolumeAdjustment;
        }
    }

    /// <summary>
    /// Plain data record for a GPZ target: identifiers, a data string, zone and GPZ indices, an
    /// on/off light value and an IP address. Unlike the other classes in this file, its setters
    /// store values without comparing or notifying, so bindings are not told of changes. IP starts
    /// as an empty string and the other strings start null.
    /// </summary>
    [System.Serializable]
    public class GPZInfo : PRILALIOBase
    {
        string _objectId;
        string _svId;
        string _data;
        int _zoneIndex;
        int _gpzIndex;
        bool _lightValue;
        string _ip = string.Empty;
        
        #region property
        public string ObjectId
        {
            get { return _objectId; }
            set { _objectId = value; }
        }

        public string IP
        {
            get { return _ip; }
            set { _ip = value; }
        }

        public bool LightValue
        {
            get { return _lightValue; }
            set { _lightValue = value; }
        }
        public string SvId
        {
            get { return _svId; }
            set { _svId = value; }
        }
        public string Data
        {
            get { return _data; }
            set { _data = value; }
        }
        public int GPZZoneIndex
        {
            get { return _zoneIndex; }
            set { _zoneIndex = value; }
        }
        public int GPZIndex
        {
            get { return _gpzIndex; }
            set { _gpzIndex = value; }
        }
        #endregion
    }

}
