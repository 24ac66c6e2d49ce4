/*
 * Holds the editable settings of one amplifier (index, name, channel count, IP and MAC address,
 * backup role and a list of HiQNet subscriptions) and tracks unsaved edits in a dirty flag. Only
 * changes to Name and Channels, and an IP change where either value is non-empty, set IsDirty.
 * Index, backup, MAC and subscription changes pass their names to OnPropertyChanged without
 * marking the object dirty. Both constructors go through the property setters, so a new amplifier
 * with a non-null name already reports IsDirty true.
 */
using System;
using PRILALIO.Base;
using PRILALIO.Interfaces;
using System.Collections.ObjectModel;
using System.Net;
using HiQNet;

namespace PRILALIO
{
    [Serializable]
    public class Amplifier : PRILALIOBase, IPingable
    {
        #region private
        /// <summary>
        /// Set by the Name, Channels and IP setters, and cleared only when a caller assigns IsDirty
        /// false.
        /// </summary>
        private bool _IsDirty = false;
        private int _AmplifierIndex;
        private string _Name;
        private int _Channels;
        private string _IP;
        private bool _IsBackup = false;
        private string _MAC;
        #endregion

        #region private

        /// <summary>
        /// Starts as an empty collection, so the getter returns null only if a caller assigns null.
        /// </summary>
        private ObservableCollection<HiQNetSubscription> _HiQNetSubscriptions = new ObservableCollection<HiQNetSubscription>();
        #endregion

        #region public

        /// <summary>
        /// returns true when IsDirty 
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (_IsDirty)
                    return true;
                return false;
            }
            set
            {
                // Guarding on a real change means assigning the same value twice calls
                // OnPropertyChanged only once.
                if (value != _IsDirty)
                {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }

        public int AmplifierIndex
        {
            get { return _AmplifierIndex; }
            set
            {
                if (_AmplifierIndex != value)
                {
                    _AmplifierIndex = value;
                    OnPropertyChanged("AmplifierIndex");
                }
            }
        }

        /// <summary>
        /// Friendly name of the amplifier
        /// </summary>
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
                    // Marks the amplifier dirty before passing "Name", so "IsDirty" reaches
                    // OnPropertyChanged first.
                    IsDirty = true;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Number of channels of the amplifier
        /// </summary>
        public int Channels
        {
            get
            {
                return _Channels;
            }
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
        public ObservableCollection<HiQNetSubscription> HiQNetSubscriptions
        {
            get { return _HiQNetSubscriptions; }
            set
            {
                // Compared by reference, so a different collection with the same items still
                // counts as a change, and replacing it does not mark the amplifier dirty.
                if (_HiQNetSubscriptions != value)
                {
                    _HiQNetSubscriptions = value;
                    OnPropertyChanged("HiQNetSubscriptions");
                }
            }
        }

        /// <summary>
        /// Gets or sets the IP.
        /// </summary>
        /// <value>The IP.</value>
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
                    // Marks dirty only when at least one side is non-empty; switching between null
                    // and an empty string updates the field and calls OnPropertyChanged but leaves
                    // IsDirty as it was.
                    if (!string.IsNullOrEmpty((value)) || !string.IsNullOrEmpty((_IP)))
                        IsDirty = true;
                    _IP = value;
                    OnPropertyChanged("IP");
                }
            }
        }

        public bool IsBackup
        {
            get { return _IsBackup; }
            set{
               if(value != _IsBackup){
                _IsBackup = value;
               OnPropertyChanged("IsBackup");
                   }
               }
        }

        /// <summary>
        /// Gets or sets the MAC.
        /// </summary>
        /// <value>The MAC.</value>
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

        #endregion

        #region methods


        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns>Returns <c>true</c> list of validation errors. <c>false</c> when there are no errors. </returns>
        public Validation Validate()
        {
            Validation result = new Validation();

            //check IP address
            IPAddress ip;
            // A null or empty IP passes as not yet configured; only non-empty text that
            // IPAddress.TryParse rejects, such as "amp-1", adds the error and sets IsValid false.
            if (!string.IsNullOrEmpty(IP) && !IPAddress.TryParse(IP, out ip))
            {
                result.IsValid = false;
                result.Errors.Add("Amplifier IP Address was invalid.");
            }


            return result;
        }

        /// <summary>
        /// implements IDisposable interface
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Finalization takes the same path as an explicit Dispose call, which forwards to the base
        /// class.
        /// </summary>
        ~Amplifier()
        {
            this.Dispose();
        }

        #endregion

        #region IPingable Members

        /// <summary>
        /// Gets or sets a value indicating whether [offline check].
        /// When <c>true</c>, will attempt a <see cref="System.Net.NetworkInformation.Ping"/> at system online
        /// </summary>
        /// <value><c>true</c> if [offline check]; otherwise, <c>false</c>.</value>
        public bool PingOnline
        {
            // Plain auto-property that defaults to false and has no effect on IsDirty.
            get;
            set;
        }
        /// <summary>
        /// Chains to the three-argument constructor with isBackup false.
        /// </summary>
        public Amplifier(string name, int index)
            : this(name, index, false)
        {
        }

        #endregion
        public Amplifier(string name, int index, bool isBackup)
        {
            // Goes through the setter, so a non-null name differs from the initial null field and
            // sets IsDirty true; a null name leaves the amplifier clean.
            Name = name;
            IsBackup = isBackup;
            AmplifierIndex = index;
        }
    }
}
