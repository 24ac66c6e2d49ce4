/*
 * Models a paging station with a name, network addresses, chime choices, a PTT timeout and a list
 * of numbered buttons whose length follows ExtenderCount: fifteen for the station and ten per
 * extender. Most setters mark the station dirty. IsDirty also reads true when any button is dirty,
 * so one flag covers the station and its buttons, and clearing it clears the buttons too. Validate
 * checks the name against a list of stations and checks the IP format.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Net;

using PRILALIO.Base;

namespace PRILALIO
{
    [Serializable]
    public class PagingStation : PRILALIOBase
    {
        /// <summary>
        /// Starts with fifteen buttons, first argument 0 and numbers 1 to 15, which matches
        /// ExtenderCount 0.
        /// </summary>
        public PagingStation()
        {
            Buttons.Clear();
            for (int i = 0; i < 15; i++)
            {
                Buttons.Add(new PagingStationButton(0, i + 1));
            }
        }
        #region Private Variables
        private bool _IsDirty;
        private int _PSIndex;
        private string _Name;
        private bool _isEmergency;
        private string _IP;
        private string _MAC;        
        private int _ExtenderCount;
        private AudioFile _PreChime;
        private AudioFile _PostChime;
        private int _PTTTimeoutIndex;
        private ObservableCollection<PagingStationButton> _Buttons = new ObservableCollection<PagingStationButton>();

        #endregion

        #region Properties

        /// <summary>
        /// Setting true only sets the station's own flag. Setting false clears every button's flag
        /// first, then the station's, so the getter reads false until something is changed again.
        /// </summary>
        public bool IsDirty 
        {
            get
            {
                if (_IsDirty) return true;
                foreach (PagingStationButton psb in Buttons)
                {
                    if (psb.IsDirty) return true;
                }

                return false;
            }
            set
            {
                if (!value)
                {
                    foreach (PagingStationButton psb in Buttons)
                    {
                        psb.IsDirty = false;
                    }
                }
                // The notification fires only when the station's own flag changes; clearing button
                // flags alone raises nothing here.
                if (value != _IsDirty)
                {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            } 
        }

        public int PSIndex 
        {
            get { return _PSIndex; }
            set
            {
                if (_PSIndex != value)
                {
                    _PSIndex = value;
                    OnPropertyChanged("PSIndex");
                }
            }
        }

        public String Name
        {
            get { return _Name; }
            set 
            {
                if (value != _Name)
                {
                    _Name = value;
                    this.IsDirty = true;
                    OnPropertyChanged("Name"); 
                }
            }
        }

        public bool isEmergency
        {
            get { return _isEmergency; } 
            set
            {
                if(value != _isEmergency)
                {
                    _isEmergency = value;
                    this.IsDirty = true;
                    OnPropertyChanged("isEmergency");
                }
            }
        }

        public String IP
        {
            get { return _IP; }
            set
            {
                if (value != _IP)
                {
                    // Switching between null and empty changes the value but does not mark the
                    // station dirty, since both count as no address; any other change does.
                    if (!string.IsNullOrEmpty(value) || !string.IsNullOrEmpty(_IP))
                    {
                        this.IsDirty = true;
                    }
                    _IP = value;
                    OnPropertyChanged("IP");
                }
            }
        }

        /// <summary>
        /// MAC, like PSIndex, notifies on change but does not set IsDirty.
        /// </summary>
        public String MAC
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
        
        public int ExtenderCount
        {
            get { return _ExtenderCount; }
            set
            {
                // Lowering the count rebuilds the list from scratch with fifteen buttons for index
                // 0, then ten per extender, numbered consecutively. Example: value 1 gives 25
                // buttons, 1 to 15 with index 0 and 16 to 25 with index 1. Existing button objects
                // and their settings are discarded, and a negative value leaves the list empty.
                if (value < _ExtenderCount)
                {
                    _ExtenderCount = value;
                    Buttons.Clear();
                    int x = 1;
                    int numButtons = 10;
                    for (int i = 0; i <= value; i++)
                    {
                        if (i == 0) numButtons = 15;
                        else numButtons = 10;

                        for (int j = 0; j < numButtons; j++)
                        {
                            Buttons.Add(new PagingStationButton(i, x));
                            x++;
                        }
                    }
                    this.IsDirty = true;
                    OnPropertyChanged("ExtenderCount");
                    return;
                }

                // Raising the count keeps existing buttons and appends ten per new extender,
                // numbering from Buttons.Count + 1. Example: going from 0 to 2 adds buttons 16 to
                // 25 with index 1 and 26 to 35 with index 2. An equal value changes and raises
                // nothing.
                if (value > _ExtenderCount)
                {
                    //get the current value. we'll start with this + 1
                    int current = _ExtenderCount;
                    //set the current value to the incoming value.
                    //because we explicitly set the number of extenders, when the incoming value goes down
                    //we want to remove the additional buttons. If the number goes up then we can
                    //add the new buttons in.
                    _ExtenderCount = value;
                    
                    //grab the next button index to use
                    int x = Buttons.Count + 1;
                    int numButtons = 10;
                    for (int i = current + 1; i <= value; i++)
                    {
                        if (i == 0) numButtons = 15;
                        else numButtons = 10;

                        for (int j = 0; j < numButtons; j++)
                        {
                            Buttons.Add(new PagingStationButton(i, x));
                            x++;
                        }
                    }

                    this.IsDirty = true;
                    OnPropertyChanged("ExtenderCount");
                }
            }
        }

        public ObservableCollection<PagingStationButton> Buttons
        {
            get { return _Buttons; }
            set
            {
                if (value != _Buttons)
                {
                    _Buttons = value;
                    this.IsDirty = true;
                    OnPropertyChanged("Buttons");
                }
            }
        }

        public AudioFile PreChime
        {
            get { return _PreChime; }
            set
            {
                if (value != _PreChime)
                {
                    _PreChime = value;
                    this.IsDirty = true;
                    OnPropertyChanged("PreChime");
                }
            }
        }

        public AudioFile PostChime
        {
            get { return _PostChime; }
            set
            {
                if (value != _PostChime)
                {
                    _PostChime = value;
                    this.IsDirty = true;
                    OnPropertyChanged("PostChime");
                }
            }
        }

        public int PTTTimeoutIndex
        {
            get { return _PTTTimeoutIndex; }
            set
            {
                if (value != _PTTTimeoutIndex)
                {
                    _PTTTimeoutIndex = value;
                    this.IsDirty = true;
                    OnPropertyChanged("PTTTimeoutIndex");
                    OnPropertyChanged("PTTTimeout");
                }
            }
        }

        public int PTTTimeout
        {
            // Derived as the index plus one, so index 0 means 1. It has no setter;
            // PTTTimeoutIndex's setter raises its notification.
            get { return (_PTTTimeoutIndex + 1); }
            
        }
        #endregion


        public PRILALIO.Validation Validate(ObservableCollection<PagingStation> PSs)
        {
            PRILALIO.Validation validation = new Validation();
            if (String.IsNullOrEmpty(this.Name) || String.IsNullOrEmpty(this.Name.Trim()))
            {
                validation.IsValid = false;
                validation.Errors.Add("PSUIAdd_NameRequired");
            }
            else
            {
                // Names match ignoring case through ToUpper, and the threshold is more than one,
                // so this station's own entry in PSs counts once and only a second match fails.
                // Example: "Lobby" and "LOBBY" in the list count 2 and add the NameUnique error.
                if (PSs.Count(PS => PS.Name != null && PS.Name.ToUpper() == this.Name.ToUpper()) > 1)
                {
                    validation.IsValid = false;
                    validation.Errors.Add("PSUIAdd_NameUnique");
                }
            }

            IPAddress q;
            // An empty IP passes; a non-empty one must parse as an IPv4 or IPv6 address.
            if (!String.IsNullOrEmpty(this.IP) && !IPAddress.TryParse(this.IP, out q))
            {
                validation.IsValid = false;
                validation.Errors.Add("Paging Station IP Address was invalid.");
            }
            return validation;
        }

        public override string ToString()
        {
            // Returns Name unchanged, which is null for an unnamed station.
            return Name;
        }
    }
}
