/*
 * Holds the settings of one audio input as a serializable object that reports each change through
 * OnPropertyChanged from PRILALIOBase. Every setter stores the value and notifies only when the
 * new value differs from the old one. All setters except Gain and IsDirty also set IsDirty, so an
 * owner can tell whether the input was edited since the flag was last cleared, and clearing it is
 * left to the caller.
 */
using System;
using System.Xml.Serialization;
using PRILALIO.Base;

namespace PRILALIO
{
    [Serializable()]
    public class AudioInput : PRILALIOBase
    {
        #region private Variables

        private bool _IsDirty;
        private int _Index;
        private string _Name;
        private bool _IsDisabled;
        private int _Input;
        private string _DeviceOwner;
        private int _Gain;
        #endregion

        #region Constructors
        /// <summary>
        /// A public parameterless constructor is what XmlSerializer requires to create instances;
        /// it leaves every field at its default, so Gain stays 0 here while the named constructors
        /// set it to 1.
        /// </summary>
        public AudioInput()
        {
        }

        public AudioInput(string name)
        {
            // Assigning through the Name setter marks the new input dirty whenever name is
            // non-null, because _Name starts null.
            Name = name;
            Gain = 1;
        }
        public AudioInput(string name, int input)
        {
            Name = name;
            // An input number of 0 equals the field default and so raises nothing, while any other
            // number also sets IsDirty.
            Input = input;
            Gain = 1;
        }
        #endregion

        #region Public Properties

        public bool IsDirty
        {
            get { return _IsDirty; }
            set
            {
                // Notifying only on a real change keeps repeated writes of true from the other
                // setters from raising extra IsDirty events.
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
                    _DeviceOwner = value;
                    IsDirty = true;
                    OnPropertyChanged("DeviceOwner");
                }
            }
        }

        public int Gain
        {
            get { return _Gain; }
            set
            {
                // Unlike the other settings, a Gain change only notifies and leaves IsDirty
                // untouched, so a gain edit alone does not mark the input as modified.
                if (value != _Gain)
                {
                    _Gain = value;
                    OnPropertyChanged("Gain");
                }
            }
        }
        #endregion
    }
}
