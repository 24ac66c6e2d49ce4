/*
 * Holds the display state of one unit with eight boolean signal inputs and a power input, each
 * paired with a string tip. Every property follows one pattern: the setter compares the new value
 * with the stored one and, only on a real change, stores it and raises a change notification named
 * after the property through the base class. No property reads or changes another, so they can be
 * set in any order.
 */
using System;

namespace PRILALIO
{
    /// <summary>
    /// Marked serializable, so the private backing fields below, tips included, are what a
    /// formatter would persist.
    /// </summary>
    [Serializable]
    public class PDXBOB : PRILALIO.Base.PRILALIOBase
    {
        /// <summary>
        /// Leaves every signal and power flag false and every tip null until they are set.
        /// </summary>
        public PDXBOB()
        {
            
        }
        /// <summary>
        /// Signal1 to Signal8 are independent flags with identical logic, and each number matches
        /// its tip, e.g. Signal3 pairs with SignalTip3.
        /// </summary>
        private bool _Signal1;
        public bool Signal1
        {
            get { return _Signal1; }
            set
            {
                if (value != _Signal1)
                {
                    _Signal1 = value;
                    // The notification name must match the property name exactly, or bindings that
                    // listen for Signal1 will not refresh.
                    this.OnPropertyChanged("Signal1");
                }
            }
        }

        private bool _Signal2;
        public bool Signal2
        {
            get { return _Signal2; }
            set
            {
                if (value != _Signal2)
                {
                    _Signal2 = value;
                    this.OnPropertyChanged("Signal2");

                }
            }
        }


        private bool _Signal3;
        public bool Signal3
        {
            get { return _Signal3; }
            set
            {
                if (value != _Signal3)
                {
                    _Signal3 = value;
                    this.OnPropertyChanged("Signal3");
                }
            }
        }

        private bool _Signal4;
        public bool Signal4
        {
            get { return _Signal4; }
            set
            {
                if (value != _Signal4)
                {
                    _Signal4 = value;
                    this.OnPropertyChanged("Signal4");
                }
            }
        }

        /// <summary>
        /// Setting a flag to its current value raises nothing; for example, Signal5 = false on a
        /// new instance stays silent because the field already starts false.
        /// </summary>
        private bool _Signal5;
        public bool Signal5
        {
            get { return _Signal5; }
            set
            {
                if (value != _Signal5)
                {
                    _Signal5 = value;
                    this.OnPropertyChanged("Signal5");
                }
            }
        }

        private bool _Signal6;
        public bool Signal6
        {
            get { return _Signal6; }
            set
            {
                if (value != _Signal6)
                {
                    _Signal6 = value;
                    this.OnPropertyChanged("Signal6");
                }
            }
        }

        private bool _Signal7;
        public bool Signal7
        {
            get { return _Signal7; }
            set
            {
                if (value != _Signal7)
                {
                    _Signal7 = value;
                    this.OnPropertyChanged("Signal7");
                }
            }
        }

        private bool _Signal8;
        public bool Signal8
        {
            get { return _Signal8; }
            set
            {
                if (value != _Signal8)
                {
                    _Signal8 = value;
                    this.OnPropertyChanged("Signal8");
                }
            }
        }

        /// <summary>
        /// Power is a flag separate from the eight signals, with its own PowerTip.
        /// </summary>
        private bool _Power;
        public bool Power
        {
            get { return _Power; }
            set
            {
                if (value != _Power)
                {
                    _Power = value;
                    this.OnPropertyChanged("Power");
                }
            }
        }

        /// <summary>
        /// Tips compare with string !=, which compares contents, so assigning an equal string built
        /// elsewhere raises nothing; null to null is also no change, while null to any text counts
        /// as one.
        /// </summary>
        private string _SignalTip1;
        public string SignalTip1
        {
            get { return _SignalTip1; }
            set
            {
                if (value != _SignalTip1)
                {
                    _SignalTip1 = value;
                    this.OnPropertyChanged("SignalTip1");
                }
            }
        }

        private string _SignalTip2;
        public string SignalTip2
        {
            get { return _SignalTip2; }
            set
            {
                if (value != _SignalTip2)
                {
                    _SignalTip2 = value;
                    this.OnPropertyChanged("SignalTip2");

                }
            }
        }


        private string _SignalTip3;
        public string SignalTip3
        {
            get { return _SignalTip3; }
            set
            {
                if (value != _SignalTip3)
                {
                    _SignalTip3 = value;
                    this.OnPropertyChanged("SignalTip3");
                }
            }
        }

        /// <summary>
        /// As with the other tips, nothing validates or trims the text, and whatever is assigned is
        /// stored as given.
        /// </summary>
        private string _SignalTip4;
        public string SignalTip4
        {
            get { return _SignalTip4; }
            set
            {
                if (value != _SignalTip4)
                {
                    _SignalTip4 = value;
                    this.OnPropertyChanged("SignalTip4");
                }
            }
        }

        private string _SignalTip5;
        public string SignalTip5
        {
            get { return _SignalTip5; }
            set
            {
                if (value != _SignalTip5)
                {
                    _SignalTip5 = value;
                    this.OnPropertyChanged("SignalTip5");
                }
            }
        }

        private string _SignalTip6;
        public string SignalTip6
        {
            get { return _SignalTip6; }
            set
            {
                if (value != _SignalTip6)
                {
                    _SignalTip6 = value;
                    this.OnPropertyChanged("SignalTip6");
                }
            }
        }

        private string _SignalTip7;
        public string SignalTip7
        {
            get { return _SignalTip7; }
            set
            {
                if (value != _SignalTip7)
                {
                    _SignalTip7 = value;
                    this.OnPropertyChanged("SignalTip7");
                }
            }
        }

        /// <summary>
        /// This is the last signal tip; there is no ninth signal, and the power text lives in
        /// PowerTip instead.
        /// </summary>
        private string _SignalTip8;
        public string SignalTip8
        {
            get { return _SignalTip8; }
            set
            {
                if (value != _SignalTip8)
                {
                    _SignalTip8 = value;
                    this.OnPropertyChanged("SignalTip8");
                }
            }
        }

        /// <summary>
        /// Notifies under the name PowerTip, apart from the SignalTip names, so listeners can tell
        /// power text from signal text.
        /// </summary>
        private string _PowerTip;
        public string PowerTip
        {
            get { return _PowerTip; }
            set
            {
                if (value != _PowerTip)
                {
                    _PowerTip = value;
                    this.OnPropertyChanged("PowerTip");
                }
            }
        }
    }
}
