using System;
using System.Collections.ObjectModel;
using PRILALIO.Base;
using PRILALIO.Interfaces;

namespace PRILALIO
{
    /// <summary>
    /// A failover unit (CT16S, or CT8S with eight channels) with five control outputs. Like its
    /// twin CT8S, its dirty state also covers every control output.
    /// </summary>
    [Serializable]
    public class CT16S : PRILALIOBase, IPingable
    {
        #region Private Variables
        private bool _IsDirty;
        private int _CT16SIndex;
        private string _Name;
        private int _Channels;
        private ObservableCollection<ControlOutput> _ControlOutputs = new ObservableCollection<ControlOutput>();
        private string _IP;
        private string _MAC;
        private CT16SStatus _Status;
        #endregion

        #region Constructors
        public CT16S(string name, int index, int channels)
        {
            Name = name;
            CT16SIndex = index;
            Channels = channels;
            // Outputs are numbered 1 to 5 and named after the unit, as on CT8S.
            for (int i = 1; i < 6; i++)
            {
                ControlOutputs.Add(new ControlOutput(Name + " Control Output " + i, i));
            }
            foreach (ControlOutput o in ControlOutputs)
            {
                o.DeviceOwner = Name;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Dirty if this unit or any of its control outputs has unsaved changes; clearing it
        /// clears the outputs too.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (_IsDirty)
                {
                    return true;
                }
                foreach (ControlOutput o in _ControlOutputs)
                {
                    if (o.IsDirty)
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                if (value == false)
                {
                    foreach (ControlOutput o in _ControlOutputs)
                    {
                        o.IsDirty = false;
                    }
                }
                if (value != _IsDirty)
                {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }

        public int CT16SIndex
        {
            get { return _CT16SIndex; }
            set
            {
                if (_CT16SIndex != value)
                {
                    _CT16SIndex = value;
                    OnPropertyChanged("CT16SIndex");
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
        /// The channels that this unit fails over: 16, or 8 for a CT8S.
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
                    OnPropertyChanged("getControlOutputs");
                }
            }
        }

        public string IP
        {
            get { return _IP; }
            set
            {
                if (value != _IP)
                {
                    _IP = value;
                    IsDirty = true;
                    OnPropertyChanged("IP");
                }
            }
        }

        public string MAC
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

        /// <summary>
        /// The lamps of the unit as the server last reported them; not part of the design.
        /// </summary>
        public CT16SStatus Status
        {
            get { return _Status; }
            set
            {
                if ((object)value != (object)_Status)
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public bool PingOnline { get; set; }
        #endregion
    }
}
