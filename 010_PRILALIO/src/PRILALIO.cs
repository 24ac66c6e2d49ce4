/*
 * Models the live and configured state of a paging station as trees of objects that raise change
 * notifications. PagingStationStatus owns one main-station status and a list of extender statuses.
 * The main station has seventeen fixed button slots and each extender has ten, and every slot
 * carries a light state, a tip and a label. PagingStationButton is a separate record for one
 * button's configuration; it tracks edits with its own IsDirty flag, combined with the flag of the
 * AudioActivation it holds. Each setter stores a value only when it differs from the current one
 * and then calls the base class's OnPropertyChanged with the property's name; reads never notify.
 */
using System;
using System.Collections.Generic;
using PRILALIO.Base;


namespace PRILALIO
{
    #region PS Status




    /// <summary>
    /// Class to hold PS button status.
    /// </summary>
    [Serializable()]
    public class PagingStationStatus : PRILALIOBase
    {
        #region Members

        /// <summary>
        /// Count given to the constructor; the getter returns it as stored, and it is not
        /// recomputed when ExtenderStatus is replaced or the list is changed.
        /// </summary>
        int _NumberOfExtenders;
        /// <summary>
        /// Created with the object, so a new status has a main-station entry until a caller assigns
        /// another value.
        /// </summary>
        PagingStationMainStatus _MainStatus = new PagingStationMainStatus();
        /// <summary>
        /// Starts empty; the constructor then adds one default entry per extender.
        /// </summary>
        List<PagingStationExtenderStatus> _ExtenderStatus = new List<PagingStationExtenderStatus>();

        #endregion

        #region Constructors

        /// <summary>
        /// Example: extenders = 2 gives a list of two new PagingStationExtenderStatus objects. A
        /// count of 0 or below leaves the list empty because the loop body never runs. The adds go
        /// through the ExtenderStatus getter and change the list in place, so they raise no
        /// PropertyChanged.
        /// </summary>
        public PagingStationStatus(int extenders)
        {
            _NumberOfExtenders = extenders;
            for (int i = 0; i < _NumberOfExtenders; i++)
            {
                ExtenderStatus.Add(new PagingStationExtenderStatus());
            }


        }

        #endregion


        #region Public Properties

        public int NumberOfExtenders
        {
            get
            {
                return _NumberOfExtenders;
            }

        }

        /// <summary>
        /// Returns the state of the Main paging station.
        /// </summary>
        public PagingStationMainStatus MainStatus
        {
            get
            {
                return _MainStatus;
            }
            set
            {
                // Notifies only when a different object is assigned; changes inside the current
                // main status raise that object's own PropertyChanged, not this one.
                if (value != _MainStatus)
                {
                    _MainStatus = value;
                    OnPropertyChanged("MainStatus");
                }
            }

        }
        /// <summary>
        /// Returns the state of the extender header station.
        /// </summary>
        public List<PagingStationExtenderStatus> ExtenderStatus
        {
            get
            {
                // Returns the live list, so a caller that adds or removes entries changes this
                // object's state directly and no notification is raised.
                return _ExtenderStatus;
            }
            set
            {
                // Replacing the whole list raises "ExtenderStatus" but leaves NumberOfExtenders at
                // the value given to the constructor.
                if (value != _ExtenderStatus)
                {
                    _ExtenderStatus = value;
                    OnPropertyChanged("ExtenderStatus");
                }
            }

        }
        #endregion
    }

    /// <summary>
    /// Class to hold status of all pushbuttons in a paging station.
    /// </summary>
    [Serializable()]
    public class PagingStationMainStatus : PRILALIOBase
    {
        #region Members

        /// <summary>
        /// Each slot starts with its own default status object, so a reader can use any ButtonN
        /// without a null check until someone assigns null to it.
        /// </summary>
        PagingStationButtonStatus _Button1 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button2 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button3 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button4 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button5 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button6 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button7 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button8 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button9 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button10 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button11 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button12 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button13 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button14 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button15 = new PagingStationButtonStatus();
        /// <summary>
        /// The two X slots sit beside the fifteen numbered ones as plain fields with their own
        /// properties, not entries in a list, so code that loops over buttons has to name them
        /// separately.
        /// </summary>
        PagingStationButtonStatus _ButtonX1 = new PagingStationButtonStatus();
        PagingStationButtonStatus _ButtonX2 = new PagingStationButtonStatus();


        #endregion

        #region Constructors

        /// <summary>
        /// The field initializers already create all seventeen slots, so this constructor needs no
        /// body.
        /// </summary>
        public PagingStationMainStatus()
        { }

        #endregion


        #region Public Properties
        /// <summary>
        /// Button 1 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button1
        {
            get
            {
                return _Button1;
            }
            set
            {
                // Every ButtonN setter follows this pattern: store and notify only on change. The
                // string passed to OnPropertyChanged is the property's own name, so renaming a
                // property also needs the string changed, or listeners that match by name will
                // miss it.
                if (value != _Button1)
                {
                    _Button1 = value;
                    OnPropertyChanged("Button1");
                }
            }
        }

        /// <summary>
        /// Button 2 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button2
        {
            get
            {
                return _Button2;
            }
            set
            {
                if (value != _Button2)
                {
                    _Button2 = value;
                    OnPropertyChanged("Button2");
                }
            }
        }

        /// <summary>
        /// Button 3 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button3
        {
            get
            {
                return _Button3;
            }
            set
            {
                if (value != _Button3)
                {
                    _Button3 = value;
                    OnPropertyChanged("Button3");
                }
            }
        }
        /// <summary>
        /// Button 4 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button4
        {
            get
            {
                return _Button4;
            }
            set
            {
                if (value != _Button4)
                {
                    _Button4 = value;
                    OnPropertyChanged("Button4");
                }
            }
        }
        /// <summary>
        /// Button 5 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button5
        {
            get
            {
                return _Button5;
            }
            set
            {
                // Assigning the same status object again raises nothing; changes made inside that
                // object notify only on the button status itself.
                if (value != _Button5)
                {
                    _Button5 = value;
                    OnPropertyChanged("Button5");
                }
            }
        }
        /// <summary>
        /// Button 6 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button6
        {
            get
            {
                return _Button6;
            }
            set
            {
                if (value != _Button6)
                {
                    _Button6 = value;
                    OnPropertyChanged("Button6");
                }
            }
        }
        /// <summary>
        /// Button 7 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button7
        {
            get
            {
                return _Button7;
            }
            set
            {
                if (value != _Button7)
                {
                    _Button7 = value;
                    OnPropertyChanged("Button7");
                }
            }
        }
        /// <summary>
        /// Button 8 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button8
        {
            get
            {
                return _Button8;
            }
            set
            {
                if (value != _Button8)
                {
                    _Button8 = value;
                    OnPropertyChanged("Button8");
                }
            }
        }
        /// <summary>
        /// Button 9 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button9
        {
            get
            {
                return _Button9;
            }
            set
            {
                if (value != _Button9)
                {
                    _Button9 = value;
                    OnPropertyChanged("Button9");
                }
            }
        }
        /// <summary>
        /// Button 10 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button10
        {
            get
            {
                return _Button10;
            }
            set
            {
                if (value != _Button10)
                {
                    _Button10 = value;
                    // The notification names run from "Button1" to "Button15" and then "ButtonX1"
                    // and "ButtonX2", and each one matches the field its setter writes.
                    OnPropertyChanged("Button10");
                }
            }
        }
        /// <summary>
        /// Button 11 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button11
        {
            get
            {
                return _Button11;
            }
            set
            {
                if (value != _Button11)
                {
                    _Button11 = value;
                    OnPropertyChanged("Button11");
                }
            }
        }
        /// <summary>
        /// Button 12 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button12
        {
            get
            {
                return _Button12;
            }
            set
            {
                if (value != _Button12)
                {
                    _Button12 = value;
                    OnPropertyChanged("Button12");
                }
            }
        }
        /// <summary>
        /// Button 13 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button13
        {
            get
            {
                return _Button13;
            }
            set
            {
                if (value != _Button13)
                {
                    _Button13 = value;
                    OnPropertyChanged("Button13");
                }
            }
        }
        /// <summary>
        /// Button 14 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button14
        {
            get
            {
                return _Button14;
            }
            set
            {
                if (value != _Button14)
                {
                    _Button14 = value;
                    OnPropertyChanged("Button14");
                }
            }
        }
        /// <summary>
        /// Button 15 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus Button15
        {
            get
            {
                return _Button15;
            }
            set
            {
                if (value != _Button15)
                {
                    _Button15 = value;
                    OnPropertyChanged("Button15");
                }
            }
        }
        /// <summary>
        /// ButtonX1 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus ButtonX1
        {
            get
            {
                return _ButtonX1;
            }
            set
            {
                if (value != _ButtonX1)
                {
                    _ButtonX1 = value;
                    OnPropertyChanged("ButtonX1");
                }
            }
        }
        /// <summary>
        /// ButtonX2 status on main paging station.
        /// </summary>
        public PagingStationButtonStatus ButtonX2
        {
            get
            {
                return _ButtonX2;
            }
            set
            {
                // The setter accepts null like the others, and from then on ButtonX2 returns null.
                if (value != _ButtonX2)
                {
                    _ButtonX2 = value;
                    OnPropertyChanged("ButtonX2");
                }
            }
        }


        #endregion
    }

    /// <summary>
    /// Class to hold status of all paging station extenders buttons.
    /// </summary>
    [Serializable()]
    public class PagingStationExtenderStatus : PRILALIOBase
    {
        #region Members

        /// <summary>
        /// An extender has ten slots named like the first ten on the main station, but it is a
        /// separate class, so the two status types cannot stand in for each other.
        /// </summary>
        PagingStationButtonStatus _Button1 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button2 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button3 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button4 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button5 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button6 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button7 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button8 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button9 = new PagingStationButtonStatus();
        PagingStationButtonStatus _Button10 = new PagingStationButtonStatus();

        #endregion

        #region Constructors

        /// <summary>
        /// As with the main station, the field initializers create every slot.
        /// </summary>
        public PagingStationExtenderStatus()
        { }

        #endregion


        #region Public Properties
        /// <summary>
        /// PagingStationButtonStatus for Button 1 on extender.
        /// </summary>
        public PagingStationButtonStatus Button1
        {
            get
            {
                return _Button1;
            }
            set
            {
                // This raises PropertyChanged on the extender object only; a listener on
                // PagingStationStatus sees it only if it also subscribes to each extender in the
                // list.
                if (value != _Button1)
                {
                    _Button1 = value;
                    OnPropertyChanged("Button1");
                }
            }
        }
        /// <summary>
        /// PagingStationButtonStatus for Button 2 on extender.
        /// </summary>
        public PagingStationButtonStatus Button2
        {
            get
            {
                return _Button2;
            }
            set
            {
                if (value != _Button2)
                {
                    _Button2 = value;
                    OnPropertyChanged("Button2");
                }
            }
        }
        /// <summary>
        /// PagingStationButtonStatus for Button 3 on extender.
        /// </summary>
        public PagingStationButtonStatus Button3
        {
            get
            {
                return _Button3;
            }
            set
            {
                if (value != _Button3)
                {
                    _Button3 = value;
                    OnPropertyChanged("Button3");
                }
            }
        }
        /// <summary>
        /// PagingStationButtonStatus for Button 4 on extender.
        /// </summary>
        public PagingStationButtonStatus Button4
        {
            get
            {
                return _Button4;
            }
            set
            {
                if (value != _Button4)
                {
                    _Button4 = value;
                    OnPropertyChanged("Button4");
                }
            }
        }
        /// <summary>
        /// PagingStationButtonStatus for Button 5 on extender.
        /// </summary>
        public PagingStationButtonStatus Button5
        {
            get
            {
                return _Button5;
            }
            set
            {
                if (value != _Button5)
                {
                    _Button5 = value;
                    OnPropertyChanged("Button5");
                }
            }
        }
        /// <summary>
        /// PagingStationButtonStatus for Button 6 on extender.
        /// </summary>
        public PagingStationButtonStatus Button6
        {
            get
            {
                return _Button6;
            }
            set
            {
                if (value != _Button6)
                {
                    _Button6 = value;
                    OnPropertyChanged("Button6");
                }
            }
        }
        /// <summary>
        /// PagingStationButtonStatus for Button 7 on extender.
        /// </summary>
        public PagingStationButtonStatus Button7
        {
            get
            {
                return _Button7;
            }
            set
            {
                if (value != _Button7)
                {
                    _Button7 = value;
                    OnPropertyChanged("Button7");
                }
            }
        }
        /// <summary>
        /// PagingStationButtonStatus for Button 8 on extender.
        /// </summary>
        public PagingStationButtonStatus Button8
        {
            get
            {
                return _Button8;
            }
            set
            {
                if (value != _Button8)
                {
                    _Button8 = value;
                    OnPropertyChanged("Button8");
                }
            }
        }
        /// <summary>
        /// PagingStationButtonStatus for Button 9 on extender.
        /// </summary>
        public PagingStationButtonStatus Button9
        {
            get
            {
                return _Button9;
            }
            set
            {
                if (value != _Button9)
                {
                    _Button9 = value;
                    OnPropertyChanged("Button9");
                }
            }
        }
        /// <summary>
        /// PagingStationButtonStatus for Button 10 on extender.
        /// </summary>
        public PagingStationButtonStatus Button10
        {
            get
            {
                return _Button10;
            }
            set
            {
                // Button10 is the last slot an extender has; there are no X slots here.
                if (value != _Button10)
                {
                    _Button10 = value;
                    OnPropertyChanged("Button10");
                }
            }
        }


        #endregion
    }

    /// <summary>
    /// Class to hold status of one paging station pushbutton.
    /// </summary>
    [Serializable()]
    public class PagingStationButtonStatus : PRILALIOBase
    {
        #region Members

        /// <summary>
        /// Light holds its type's default value until the constructor runs, and both strings start
        /// as null rather than empty.
        /// </summary>
        LightState _Light;
        string _LightTip;
        string _ButtonLabel;

        #endregion

        #region Constructors

        public PagingStationButtonStatus()
        {
            // Goes through the setter, so "Light" is raised only if Off differs from the field's
            // default value; no listener can be attached this early anyway.
            Light = LightState.Off;
        }

        #endregion


        #region Public Properties
        /// <summary>
        /// Light state for button.
        /// </summary>
        public LightState Light
        {
            get
            {
                return _Light;
            }
            set
            {
                if (value != _Light)
                {
                    _Light = value;
                    OnPropertyChanged("Light");
                }
            }
        }
        /// <summary>
        /// tips on button light state.
        /// </summary>
        public string LightTip
        {
            get
            {
                return _LightTip;
            }
            set
            {
                // Compares with string equality, so assigning an equal string raises nothing,
                // while switching between null and "" counts as a change and notifies.
                if (value != _LightTip)
                {
                    _LightTip = value;
                    OnPropertyChanged("LightTip");
                }
            }
        }
        /// <summary>
        /// Label for button.
        /// </summary>
        public string ButtonLabel
        {
            get
            {
                return _ButtonLabel;
            }
            set
            {
                if (value != _ButtonLabel)
                {
                    _ButtonLabel = value;
                    OnPropertyChanged("ButtonLabel");
                }
            }
        }
        #endregion
    }

    #endregion

    #region PS Config

    /// <summary>
    /// Class to hold PS button.
    /// </summary>
    [Serializable()]
    public class PagingStationButton : PRILALIOBase
    {
        #region Ctors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PagingStationButton() { }

        /// <summary>
        /// Constructor for a given extender and button number.
        /// </summary>
        public PagingStationButton(int extender, int button)
        {
            // Each assignment goes through its setter, so a button built here is already dirty:
            // Label always changes from null to "Button " plus the number. Example: (2, 5) gives
            // Extender 2, ButtonNumber 5, Label "Button 5" and IsDirty true.
            Extender = extender;
            ButtonNumber = button;
            Label = "Button " + button;
        }

        #endregion

        #region Members
        /// <summary>
        /// This button's own edit flag; the IsDirty property also checks the action's flag, so this
        /// field alone is not the whole answer.
        /// </summary>
        bool _IsDirty;
        int _Extender;
        int _ButtonNumber;
        string _Label;
        /// <summary>
        /// Created with the button so that IsDirty can read the action's flag from the start.
        /// </summary>
        AudioActivation _Action = new AudioActivation();
        /// <summary>
        /// Info of a type nested in PRILALIOObject; changing it does not affect IsDirty.
        /// </summary>
        PRILALIOObject.SystemPSButtonInfo _ButtonInfo = new PRILALIOObject.SystemPSButtonInfo();


        #endregion

        #region Public Properties

        /// <summary>
        /// Returns true if the button or its action don't match the persisted xml.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // Example: after only the action marks itself dirty, _IsDirty can still be false,
                // yet the getter returns true through the branch below.
                if (_IsDirty)
                {
                    return true;
                }
                else if (_Action.IsDirty)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            set
            {
                // Clearing also clears the action's flag, so both reset together; setting true
                // marks only this button, not the action.
                if (value == false)
                {
                    _Action.IsDirty = false;
                }
                // If _IsDirty was already false, clearing still resets the action's flag but
                // raises no "IsDirty". Example: _IsDirty false and the action dirty; after IsDirty
                // = false the getter returns false, yet no event fired.
                if (value != _IsDirty)
                {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }
        /// <summary>
        /// Audio action to take for this button.
        /// </summary>
        public AudioActivation Action
        {
            get
            {
                return _Action;
            }
            set
            {
                // A different action object marks the button dirty before "Action" is raised, so
                // when the flag flips, "IsDirty" is raised first.
                if (value != _Action)
                {
                    _Action = value;
                    IsDirty = true;
                    OnPropertyChanged("Action");
                }
            }
        }
        /// <summary>
        /// 1 - Main station,  2 - first extender, 3 - 2nd extender.
        /// </summary>
        public int Extender
        {
            get
            {
                return _Extender;
            }
            set
            {
                // The value is stored without any range check, and a change marks the button dirty
                // before "Extender" is raised.
                if (value != _Extender)
                {
                    _Extender = value;
                    IsDirty = true;
                    OnPropertyChanged("Extender");
                }
            }
        }
        /// <summary>
        /// Button number for this button.
        /// </summary>
        public int ButtonNumber
        {
            get
            {
                return _ButtonNumber;
            }
            set
            {
                // Any int is accepted; a change marks the button dirty but does not update Label,
                // which keeps whatever text it had.
                if (value != _ButtonNumber)
                {
                    _ButtonNumber = value;
                    IsDirty = true;
                    OnPropertyChanged("ButtonNumber");
                }
            }
        }
        /// <summary>
        /// Text label on same.
        /// </summary>
        public string Label
        {
            get
            {
                return _Label;
            }
            set
            {
                // Changing the label counts as an edit, the same as changing the number or
                // extender.
                if (value != _Label)
                {
                    _Label = value;
                    IsDirty = true;
                    OnPropertyChanged("Label");
                }
            }
        }
        /// <summary>
        /// Button info for this button.
        /// </summary>
        public PRILALIOObject.SystemPSButtonInfo ButtonInfo
        {
            get
            {
                return _ButtonInfo;
            }
            set
            {
                // Unlike the other setters in this class, this one leaves IsDirty unchanged, so
                // replacing ButtonInfo on its own does not count as an edit.
                if (value != _ButtonInfo)
                {
                    _ButtonInfo = value;
                    OnPropertyChanged("ButtonInfo");
                }
            }
        }
        #endregion

    }



    #endregion
}
