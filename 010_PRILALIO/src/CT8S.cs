/*
 * Models a CT8S device with 16 control inputs, 5 control outputs, a network address and a status,
 * as a serializable object that notifies changes through PRILALIOBase. The constructor builds the
 * child inputs and outputs, names them after the device and stamps each one with the device name
 * as its owner. IsDirty ties parent and children together: reading it reports a change anywhere in
 * the device, and writing false clears every child as well. Validate checks only the IP text, and
 * CT8SIndex, MAC, Status and PingOnline change without marking the device dirty.
 */
using System;
using System.Net;
using System.Xml.Serialization;
using PRILALIO.Base;
using PRILALIO.Interfaces;
using System.Collections.ObjectModel;
using EvdeRex.Core;
using HiQnetServer;

namespace PRILALIO
{
    [Serializable()]
    class CT8S : PRILALIOBase, IPingable
    {
        #region Private Variables
        /// <summary>
        /// Holds only the device's own edits; the IsDirty property combines it with the flags of
        /// the children.
        /// </summary>
        private bool _IsDirty;
        private int _CT8SIndex;
        private string _Name;
        private int _Channels;
        /// <summary>
        /// Created at declaration so the constructor can add children straight away.
        /// </summary>
        private ObservableCollection<ControlInput> _ControlInputs = new ObservableCollection<ControlInput>();
        private ObservableCollection<ControlOutput> _ControlOutputs = new ObservableCollection<ControlOutput>();

        private string _IP;
        private string _MAC;

        private CT16SStatus _Status;

        #endregion

        #region Constructors
        public CT8S()
            : this("CT8S", 0)
        {
        }

        public CT8S(string name, int index)
        {
            Name = name;
            CT8SIndex = index;
            // With i running from 1 to 16, the default name gives inputs called "CT8S Control
            // Input 1" through "CT8S Control Input 16", numbered from 1.
            for (int i = 1; i < 17; i++)
            {
                ControlInputs.Add(new ControlInput(Name + " Control Input " + i, i));
            }
            // Name is copied into DeviceOwner only during construction, so renaming the device
            // later leaves the owners of the children unchanged.
            foreach (ControlInput i in ControlInputs)
            {
                i.DeviceOwner = Name;
            }
            // With i running from 1 to 5, this creates five outputs numbered 1 to 5.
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
        #region Destructor
        /// <summary>
        /// Routing the finalizer through Dispose lets the cleanup in PRILALIOBase also run when the
        /// object is collected without an explicit call.
        /// </summary>
        ~CT8S()
        {
            this.Dispose();
        }
        #endregion

        #region Public Properties

        public bool IsDirty
        {
            get
            {
                // Returns true as soon as the device or any single child is dirty, so one edited
                // input is enough for the whole device to count as modified.
                if (_IsDirty == true)
                {
                    return true;
                }
                foreach (ControlInput i in _ControlInputs)
                {
                    if (i.IsDirty == true)
                    {
                        return true;
                    }
                }
                foreach (ControlOutput o in _ControlOutputs)
                {
                    if (o.IsDirty == true)
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                // Writing false resets every child first, while writing true marks only the device
                // itself and leaves the children as they are.
                if (value == false)
                {
                    foreach (ControlInput i in _ControlInputs)
                    {
                        i.IsDirty = false;
                    }
                    foreach (ControlOutput o in _ControlOutputs)
                    {
                        o.IsDirty = false;
                    }
                }
                // The notification follows _IsDirty alone, so a change in a child's flag does not
                // raise IsDirty on the device.
                if (value != _IsDirty)
                {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }

        public int CT8SIndex
        {
            get { return _CT8SIndex; }
            set 
            {
                // Changing the index notifies but does not mark the device dirty.
                if (_CT8SIndex != value)
                {
                    _CT8SIndex = value;
                    OnPropertyChanged("CT8SIndex");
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
                    // A second notification under the name getControlInputs lets listeners bound
                    // to that name refresh as well.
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
                    if (!string.IsNullOrEmpty(value) || !string.IsNullOrEmpty(_IP))
                    {
                        IsDirty = true;
                    }
                    _IP = value;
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

        public CT16SStatus Status
        {
            get { return _Status; }
            set
            {
                // Casting both sides to object forces a reference comparison, so assigning any
                // different instance notifies even when its contents match.
                if ((object)value != (object)_Status)
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public bool PingOnline { get; set; }
        #endregion

        #region Public Methods
        public Validation Validate()
        {
            Validation v = new Validation();

            IPAddress n;
            // A null or empty IP passes unchecked; only non-empty text that IPAddress.TryParse
            // rejects adds an error and sets IsValid to false.
            if (!string.IsNullOrEmpty(IP))
            {
                if (!IPAddress.TryParse(IP, out n))
                {
                    v.IsValid = false;
                    v.Errors.Add("CT8S IP Address was invalid.");
                }
            }
            return v;
        }

        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion
    }
}
