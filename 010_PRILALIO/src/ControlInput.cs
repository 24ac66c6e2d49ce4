using System;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// A control (contact) input of a device (PDXDSP, CT8S, GPZ), and the schedule it starts.
    /// Like AudioInput, IsDirty covers only its own fields.
    /// </summary>
    [Serializable]
    public class ControlInput : PRILALIOBase
    {
        #region private Variables

        private bool _IsDirty;
        private int _Index;
        private string _Name;
        private string _DisplayName;
        private bool _IsDisabled;
        private int _Input;
        private string _DeviceOwner;
        private Schedule _Schedule;

        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every field at its default and the input clean.
        /// </summary>
        public ControlInput()
        {
        }

        public ControlInput(string name, int input)
        {
            // Set through the properties, so the new input is dirty. ControlInput(null, 0) changes
            // nothing and stays clean.
            Name = name;
            Input = input;
        }
        #endregion

        #region Public Properties

        public bool IsDirty
        {
            get { return _IsDirty; }
            set
            {
                // Raised only on a real change, so clearing a clean input is silent.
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
                // DisplayName is not a design change, so it does not mark the input dirty.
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

        public int Input
        {
            get { return _Input; }
            set
            {
                if (value != _Input)
                {
                    _Input = value;
                    IsDirty = true;
                    OnPropertyChanged("Input");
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
                    // The owner counts as a design change, so setting it dirties the input.
                    _DeviceOwner = value;
                    IsDirty = true;
                    OnPropertyChanged("DeviceOwner");
                }
            }
        }

        /// <summary>
        /// The schedule that this input starts.
        /// </summary>
        public Schedule Schedule
        {
            get { return _Schedule; }
            set
            {
                // Changing the schedule marks only this input dirty. The schedule's own state is
                // not part of IsDirty.
                if (value != _Schedule)
                {
                    _Schedule = value;
                    IsDirty = true;
                    OnPropertyChanged("Schedule");
                }
            }
        }
        #endregion
    }
}
