/*
 * Models one DSP unit as a named, indexed device with four collections of audio and control inputs
 * and outputs, plus a status, IP and MAC addresses and ping settings. Its dirty state is
 * aggregated: IsDirty reads true when the unit's own flag or any item in the four collections is
 * dirty, and setting it false clears all of them. PopulateInputOutputs rebuilds the collections
 * from Name, so Name must be set first. Validate checks the IP text, and the nested IPInfo type
 * pairs an address with a selection flag.
 */
using System;
using System.Linq;
using PRILALIO.Base;
using PRILALIO.Interfaces;
using System.Collections.ObjectModel;
using System.Net;

namespace PRILALIO
{
    [Serializable]
    public class PDXDSP : PRILALIOBase, IPingable 
    {
        #region private
        /// <summary>
        /// Holds only the unit's own flag; the IsDirty getter also checks the items of the four
        /// collections.
        /// </summary>
        private bool _IsDirty = false;
        private int _DSPIndex;
        private string _Name;
        private PDXDSPStatus _Status;
        /// <summary>
        /// The four collections start empty, so the IsDirty loops and PopulateInputOutputs can run
        /// on a fresh instance.
        /// </summary>
        private ObservableCollection<AudioInput> _Inputs = new ObservableCollection<AudioInput>();
        private ObservableCollection<AudioOutput> _Outputs = new ObservableCollection<AudioOutput>();
        private ObservableCollection<ControlInput> _ControlInputs = new ObservableCollection<ControlInput>();
        private ObservableCollection<ControlOutput> _ControlOutputs = new ObservableCollection<ControlOutput>();
        /**
         * for ping offline detection
         * scheduler
         */
        private string _IP;
        /// <summary>
        /// Changing MAC never marks the unit dirty, unlike IP.
        /// </summary>
        private string _MAC;
        #endregion
        #region public
        /// <summary>
        /// Chains with the default name "PDP-DSP", which contains neither "1" nor "2", so
        /// PopulateInputOutputs would leave Inputs empty for it.
        /// </summary>
        public PDXDSP()
            : this("PDP-DSP")
        {
        }
        public PDXDSP(string name)
        {
            // Setting Name through the property marks a new instance dirty whenever the name is
            // non-null.
            Name = name;
        }
        /// <summary>
        /// Does not chain to the other constructors; Name is assigned before DSPIndex, and only
        /// Name affects IsDirty.
        /// </summary>
        public PDXDSP(string name,int dsp)
        {
            Name = name;
            DSPIndex = dsp;
        }
       
        /// <summary>
        /// gets or sets a value indicating whether this instance is dirty.
        /// </summary>
        /// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
        public bool IsDirty
        {
            get
            {
                // Returns true at the first dirty source it finds, checking the own flag, then
                // audio inputs, audio outputs, control inputs and control outputs.
                if (_IsDirty)
                    return true;
                foreach (var input in _Inputs)
                {
                    if (input.IsDirty)
                        return true;
                }
                foreach (var output in _Outputs)
                {
                    if (output.IsDirty)
                        return true;
                }
                foreach (var input in _ControlInputs)
                {
                    if (input.IsDirty)
                        return true;
                }
                foreach (var output in _ControlOutputs)
                {
                    if (output.IsDirty)
                        return true;
                }
                return false;
            }
            set
            {
                // Clearing cascades to every item in the collections, while setting true raises
                // only the unit's own flag and leaves the items as they are.
                if (false == value)
                {
                    foreach (var input in _Inputs)
                    {
                        input.IsDirty = false;
                    }
                    foreach (var output in _Outputs)
                    {
                        output.IsDirty = false;
                    }
                    foreach (var input in _ControlInputs)
                    {
                        input.IsDirty = false;
                    }
                    foreach (var output in _ControlOutputs)
                    {
                        output.IsDirty = false;
                    }
                }
                // OnPropertyChanged("IsDirty") runs only when the own flag changes, so clearing
                // dirty items while _IsDirty is already false passes no "IsDirty" name.
                if (value != _IsDirty)
                {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
         }

        public int DSPIndex
        {
            get { return _DSPIndex; }
            set
            {
                if (_DSPIndex != value)
                {
                    _DSPIndex = value;
                    OnPropertyChanged("DSPIndex");
                }
            }
        }

        public ObservableCollection<AudioInput> Inputs
        {
            get { return _Inputs; }
            set
            {
                // Replacing the collection, compared by reference, marks the unit dirty; adding or
                // removing items in the existing collection does not reach this setter.
                if (value != _Inputs)
                {
                    _Inputs = value;
                    IsDirty = true;
                    OnPropertyChanged("Inputs");
                }
            }
        }
        
        public ObservableCollection<AudioOutput> Outputs
        {
            get { return _Outputs; }
            set
            {
                if (value != _Outputs)
                {
                    _Outputs = value;
                    IsDirty = true;
                    OnPropertyChanged("Outputs");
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
                    IsDirty = true;
                    OnPropertyChanged("ControlInputs");
                    // The change is passed to OnPropertyChanged under a second name as well as
                    // "ControlInputs".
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
                    IsDirty = true;
                    OnPropertyChanged("ControlOutputs");
                    // As with control inputs, the change is passed under a second name too.
                    OnPropertyChanged("getControlOutputs");
                }
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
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
        public PDXDSPStatus Status
        {
            get { return _Status; }
            set
            {
                // Status changes call OnPropertyChanged but never mark the unit dirty.
                if (value != _Status)
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }
        /// <summary>
        /// IP address
        /// </summary>
        public string IP
        {
            get
            {
                return _IP;
            }
            set
            {
                if (value != _IP)
                {
                    // Marks dirty unless both old and new values are null or empty; going from
                    // null to "" updates the field without setting IsDirty.
                    if (!string.IsNullOrEmpty((value)) || !string.IsNullOrEmpty((_IP)))
                        IsDirty = true;
                    _IP = value;
                    OnPropertyChanged("IP");
                }
            }
        }
        /// <summary>
        /// MAC address
        /// </summary>
        public string MAC
        {
            get
            {
                return _MAC;
            }
            set
            {
                if (value != _MAC)
                {
                    _MAC = value;
                    OnPropertyChanged("MAC");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [offline check].
        /// When <c>true</c>, will attempt a <see cref="System.Net.NetworkInformation.Ping"/> at system online
        /// </summary>
        /// <value><c>true</c> if [offline check]; otherwise, <c>false</c>.</value>
        public bool PingOnline
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ping offline schedule.
        /// </summary>
        /// <value>The ping offline schedule.</value>
        public Schedule PingOfflineSchedule
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the ping online schedule.
        /// </summary>
        /// <value>The ping online schedule.</value>
        public Schedule PingOnlineSchedule
        {
            get;
            set;
        }

        #endregion
        #region methods
        /// <summary>
        /// This generates the controls/comboboxes needed for mapping PDXDSPs in ControlBUOs
        /// </summary>
        public void PopulateInputOutputs()
        {
            // Rebuilds from scratch, so removed items no longer count toward IsDirty; the method
            // never calls the collection setters and so does not set the unit's own flag.
            ControlInputs.Clear();
            // Counts 1 to 12, giving twelve control inputs named like "<Name> Control Input 3",
            // each with its number as index.
            for (int input = 1; input < 13; input++)
            {
                ControlInputs.Add(new ControlInput(Name + " Control Input " + input.ToString(), input)); 
            }
            // The collection holds only the items just added, so each control input gets the
            // current Name as its owner.
            foreach (ControlInput value in ControlInputs)
            {
                value.DeviceOwner = Name;
            }
            ControlOutputs.Clear();
            // Counts 1 to 6, giving six control outputs numbered the same way.
            for (int output = 1; output < 7; output++)
            {
                ControlOutputs.Add(new ControlOutput(Name + " Control Output " + output.ToString(), output)); 
            }
            foreach (ControlOutput value in ControlOutputs)
            {
                value.DeviceOwner = Name;
            }
            //AudioInputs...it's hard coded
            Inputs.Clear();
            // Audio inputs depend on digits in Name: a "1" adds BGM 1 to 6 with indices 1 to 6.
            // Name must be non-null here, since Contains is called on it.
            if (Name.Contains("1"))
                for (int input = 1; input < 7; input++)
                {
                    Inputs.Add(new AudioInput("BGM " + input.ToString(), input));  
                }
            // A "2" adds BGM 7 to 14 with indices restarting at 1 (7-6=1 up to 14-6=8). The checks
            // are independent, so a name like "DSP 12" gets all fourteen inputs, indexed 1 to 6
            // and then 1 to 8.
            if (Name.Contains("2"))
                for (int input = 7; input < 15; input++)
                {
                    Inputs.Add(new AudioInput("BGM " + input.ToString(),input-6));  
                }
            // Runs after both blocks, so inputs from either range get the owner.
            foreach (AudioInput value in Inputs)
            {
                value.DeviceOwner = Name;
            }
        }
        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns>Returns <c>true</c> list of validation errors. <c>false</c> when there are no errors. </returns>
        public Validation Validate()
        {
            Validation result = new Validation();

            //check IP address
            IPAddress ip;
            // A null or empty IP passes; only non-empty text that IPAddress.TryParse rejects adds
            // the error and sets IsValid false.
            if (!string.IsNullOrEmpty(IP) && !IPAddress.TryParse(IP, out ip))
            {
                result.IsValid = false;
                result.Errors.Add("PDXDSP IP Address was invalid.");
            }


            return result;
        }
        #endregion
        /// <summary>
        /// Pairs an IP string with a selection flag; both setters call OnPropertyChanged only on a
        /// real change, and there is no dirty tracking.
        /// </summary>
        [Serializable]
        public class IPInfo : PRILALIOBase
        {
            #region public
            private string _IP;
            public string IP
            {
                get { return _IP; }
                set
                {
                    if (_IP != value)
                    {
                        _IP = value;
                        OnPropertyChanged("IP");
                    }
                }
            }
            private bool _IsSelected;
            public bool IsSelected
            {
                get { return _IsSelected; }
                set
                {
                    if (_IsSelected != value)
                    {
                        _IsSelected = value;
                        OnPropertyChanged("IsSelected");
                    }
                }
            }
            #endregion
        }
    }
}
