using System;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// A control (relay) output of a device (PDXDSP, CT16S, GPZ). Like AudioInput, IsDirty covers
    /// only its own fields.
    /// </summary>
    [Serializable]
    public class ControlOutput : PRILALIOBase
    {
        #region private Variables

        private bool _IsDirty;
        private int _Index;
        private string _Name;
        private string _DisplayName;
        private bool _IsDisabled;
        private int _Output;
        private string _DeviceOwner;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every field at its default and the output clean.
        /// </summary>
        public ControlOutput()
        {
        }

        public ControlOutput(string name, int output)
        {
            // Set through the properties, so the new output is dirty. ControlOutput(null, 0)
            // changes nothing and stays clean.
            Name = name;
            Output = output;
        }
        #endregion

        #region Public Properties

        public bool IsDirty
        {
            get { return _IsDirty; }
            set
            {
                // Raised only on a real change. A CT16S clearing its outputs relies on this setter
                // to clear each one.
                if (value != _IsDirty)
                {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }

        public int Index
        {
            get { return _Index; }
            set
            {
                if (value != _Index)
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
                // String comparison is by content, so assigning an equal name neither dirties nor
                // notifies.
                if (value != _Name)
                {
                    _Name = value;
                    IsDirty = true;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                // DisplayName is not a design change, so it does not mark the output dirty.
                if (value != _DisplayName)
                {
                    _DisplayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public bool IsDisabled
        {
            get { return _IsDisabled; }
            set
            {
                if (value != _IsDisabled)
                {
                    _IsDisabled = value;
                    IsDirty = true;
                    OnPropertyChanged("IsDisabled");
                }
            }
        }

        public int Output
        {
            get { return _Output; }
            set
            {
                if (value != _Output)
                {
                    _Output = value;
                    IsDirty = true;
                    OnPropertyChanged("Output");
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
                    // The owner counts as a design change. A CT16S sets it on each output it
                    // creates, which makes each of them dirty.
                    _DeviceOwner = value;
                    IsDirty = true;
                    OnPropertyChanged("DeviceOwner");
                }
            }
        }
        #endregion
    }
}
