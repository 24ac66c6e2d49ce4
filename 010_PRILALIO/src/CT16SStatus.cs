/*
 * Holds a status snapshot: sixteen numbered Normal flags, sixteen numbered Failed flags, a Power
 * flag and a Reset flag, each paired with a string tip whose name adds "Tip". Every property is a
 * field-backed pair. Its setter compares the incoming value with the stored one and calls the base
 * class's OnPropertyChanged with the property's own name only when they differ. Listeners
 * therefore get one notification per real change and none for repeated writes. Nothing here links
 * a Normal flag to the Failed flag or tip with the same number, so callers must keep any such
 * pairing consistent themselves.
 */
using System;
using System.Xml.Serialization;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// The Serializable attribute lets the runtime serializer include these fields; each one is a
    /// bool or a string, so no field in this class needs custom handling.
    /// </summary>
    [Serializable]
    public class CT16SStatus : PRILALIOBase
    {
        #region Private Variabels
        /// <summary>
        /// Backing fields for Normal1 to Normal16. As bools they start false, so a new instance
        /// reports every Normal flag as off until a setter runs.
        /// </summary>
        private bool _Normal1;
        private bool _Normal2;
        private bool _Normal3;
        private bool _Normal4;
        private bool _Normal5;
        private bool _Normal6;
        private bool _Normal7;
        private bool _Normal8;
        private bool _Normal9;
        private bool _Normal10;
        private bool _Normal11;
        private bool _Normal12;
        private bool _Normal13;
        private bool _Normal14;
        private bool _Normal15;
        private bool _Normal16;
        /// <summary>
        /// Backing fields for Failed1 to Failed16, also false by default. They are independent of
        /// the Normal fields: setting Failed3 true leaves Normal3 untouched, so both can be true at
        /// once.
        /// </summary>
        private bool _Failed1;
        private bool _Failed2;
        private bool _Failed3;
        private bool _Failed4;
        private bool _Failed5;
        private bool _Failed6;
        private bool _Failed7;
        private bool _Failed8;
        private bool _Failed9;
        private bool _Failed10;
        private bool _Failed11;
        private bool _Failed12;
        private bool _Failed13;
        private bool _Failed14;
        private bool _Failed15;
        private bool _Failed16;
        /// <summary>
        /// Power sits outside the numbered sets and is its own field; writing it never touches a
        /// Normal or Failed field.
        /// </summary>
        private bool _Power;
        /// <summary>
        /// Reset is stored and notified like every other flag here; the class takes no action when
        /// it is set, it only records the value.
        /// </summary>
        private bool _Reset;

        /// <summary>
        /// Tip strings for the Normal set start as null, not as empty strings, so anything
        /// displaying them must cope with null until a value is assigned.
        /// </summary>
        private string _NormalTip1;
        private string _NormalTip2;
        private string _NormalTip3;
        private string _NormalTip4;
        private string _NormalTip5;
        private string _NormalTip6;
        private string _NormalTip7;
        private string _NormalTip8;
        private string _NormalTip9;
        private string _NormalTip10;
        private string _NormalTip11;
        private string _NormalTip12;
        private string _NormalTip13;
        private string _NormalTip14;
        private string _NormalTip15;
        private string _NormalTip16;

        /// <summary>
        /// Tip strings for the Failed set, matched to Failed1 to Failed16 by name only; nothing
        /// checks that a tip has been given for a flag that is set.
        /// </summary>
        private string _FailedTip1;
        private string _FailedTip2;
        private string _FailedTip3;
        private string _FailedTip4;
        private string _FailedTip5;
        private string _FailedTip6;
        private string _FailedTip7;
        private string _FailedTip8;
        private string _FailedTip9;
        private string _FailedTip10;
        private string _FailedTip11;
        private string _FailedTip12;
        private string _FailedTip13;
        private string _FailedTip14;
        private string _FailedTip15;
        private string _FailedTip16;

        /// <summary>
        /// Tips for Power and Reset, null until assigned, like the numbered tips.
        /// </summary>
        private string _PowerTip;
        private string _ResetTip;
        #endregion

        #region Properties
        /// <summary>
        /// Pattern shared by all thirty-four bool properties. Example: with Normal1 false, setting
        /// it true stores true and raises one "Normal1" notification; setting it true again finds
        /// the values equal and raises nothing.
        /// </summary>
        public bool Normal1
        {
            // Reading has no side effects and raises nothing; only setters notify.
            get { return _Normal1; }
            set
            {
                // The equality guard keeps repeated writes of the same status from raising
                // PropertyChanged each time; without it every assignment would notify, changed or
                // not.
                if (value != _Normal1)
                {
                    _Normal1 = value;
                    // Listeners receive this literal as the property name, so it has to stay in
                    // step with the property's own name; a rename that missed the literal would
                    // notify under the old name.
                    OnPropertyChanged("Normal1");
                }
            }
        }

        /// <summary>
        /// Normal2 to Normal16 repeat Normal1 exactly, differing only in backing field and
        /// notification literal. An edit made by copying must change both, or one property would
        /// write another's field or announce the wrong name.
        /// </summary>
        public bool Normal2
        {
            get { return _Normal2; }
            set
            {
                if (value != _Normal2)
                {
                    _Normal2 = value;
                    OnPropertyChanged("Normal2");
                }
            }
        }

        public bool Normal3
        {
            get { return _Normal3; }
            set
            {
                if (value != _Normal3)
                {
                    _Normal3 = value;
                    OnPropertyChanged("Normal3");
                }
            }
        }

        public bool Normal4
        {
            get { return _Normal4; }
            set
            {
                if (value != _Normal4)
                {
                    _Normal4 = value;
                    OnPropertyChanged("Normal4");
                }
            }
        }

        public bool Normal5
        {
            get { return _Normal5; }
            set
            {
                if (value != _Normal5)
                {
                    _Normal5 = value;
                    OnPropertyChanged("Normal5");
                }
            }
        }

        public bool Normal6
        {
            get { return _Normal6; }
            set
            {
                if (value != _Normal6)
                {
                    _Normal6 = value;
                    OnPropertyChanged("Normal6");
                }
            }
        }

        /// <summary>
        /// Each numbered property owns its own field, so setting Normal7 never raises a
        /// notification for any neighbouring number.
        /// </summary>
        public bool Normal7
        {
            get { return _Normal7; }
            set
            {
                if (value != _Normal7)
                {
                    _Normal7 = value;
                    OnPropertyChanged("Normal7");
                }
            }
        }

        public bool Normal8
        {
            get { return _Normal8; }
            set
            {
                if (value != _Normal8)
                {
                    _Normal8 = value;
                    OnPropertyChanged("Normal8");
                }
            }
        }

        public bool Normal9
        {
            get { return _Normal9; }
            set
            {
                if (value != _Normal9)
                {
                    _Normal9 = value;
                    OnPropertyChanged("Normal9");
                }
            }
        }

        public bool Normal10
        {
            get { return _Normal10; }
            set
            {
                if (value != _Normal10)
                {
                    _Normal10 = value;
                    OnPropertyChanged("Normal10");
                }
            }
        }

        public bool Normal11
        {
            get { return _Normal11; }
            set
            {
                if (value != _Normal11)
                {
                    _Normal11 = value;
                    OnPropertyChanged("Normal11");
                }
            }
        }

        public bool Normal12
        {
            get { return _Normal12; }
            set
            {
                if (value != _Normal12)
                {
                    _Normal12 = value;
                    OnPropertyChanged("Normal12");
                }
            }
        }

        public bool Normal13
        {
            get { return _Normal13; }
            set
            {
                if (value != _Normal13)
                {
                    _Normal13 = value;
                    OnPropertyChanged("Normal13");
                }
            }
        }

        public bool Normal14
        {
            get { return _Normal14; }
            set 
            {
                if (value != _Normal14) 
                {
                    _Normal14 = value;
                    OnPropertyChanged("Normal14");
                }
            }
        }

        public bool Normal15
        {
            get { return _Normal15; }
            set
            {
                if (value != _Normal15)
                {
                    _Normal15 = value;
                    OnPropertyChanged("Normal15");
                }
            }
        }

        /// <summary>
        /// Normal16 ends the Normal set. There is no indexer or array, so code that walks all
        /// sixteen values has to name each property in turn.
        /// </summary>
        public bool Normal16
        {
            get { return _Normal16; }
            set
            {
                if (value != _Normal16)
                {
                    _Normal16 = value;
                    OnPropertyChanged("Normal16");
                }
            }
        }

        /// <summary>
        /// Failed1 starts the Failed set and has the same shape as Normal1: bool field, change-only
        /// setter, notification named "Failed1".
        /// </summary>
        public bool Failed1
        {
            get { return _Failed1; }
            set
            {
                if (value != _Failed1)
                {
                    _Failed1 = value;
                    // Names in the Failed set carry the "Failed" prefix, so a listener watching
                    // "Normal1" is not told about changes to Failed1.
                    OnPropertyChanged("Failed1");
                }
            }
        }

        /// <summary>
        /// Failed2 to Failed16 repeat Failed1; adding a number means adding a field and a property
        /// whose literal carries the same number.
        /// </summary>
        public bool Failed2
        {
            get { return _Failed2; }
            set
            {
                if (value != _Failed2)
                {
                    _Failed2 = value;
                    OnPropertyChanged("Failed2");
                }
            }
        }

        public bool Failed3
        {
            get { return _Failed3; }
            set
            {
                if (value != _Failed3)
                {
                    _Failed3 = value;
                    OnPropertyChanged("Failed3");
                }
            }
        }

        public bool Failed4
        {
            get { return _Failed4; }
            set
            {
                if (value != _Failed4)
                {
                    _Failed4 = value;
                    OnPropertyChanged("Failed4");
                }
            }
        }

        public bool Failed5
        {
            get { return _Failed5; }
            set
            {
                if (value != _Failed5)
                {
                    _Failed5 = value;
                    OnPropertyChanged("Failed5");
                }
            }
        }

        public bool Failed6
        {
            get { return _Failed6; }
            set
            {
                if (value != _Failed6)
                {
                    _Failed6 = value;
                    OnPropertyChanged("Failed6");
                }
            }
        }

        public bool Failed7
        {
            get { return _Failed7; }
            set
            {
                if (value != _Failed7)
                {
                    _Failed7 = value;
                    OnPropertyChanged("Failed7");
                }
            }
        }

        public bool Failed8
        {
            get { return _Failed8; }
            set
            {
                if (value != _Failed8)
                {
                    _Failed8 = value;
                    OnPropertyChanged("Failed8");
                }
            }
        }

        public bool Failed9
        {
            get { return _Failed9; }
            set
            {
                if (value != _Failed9)
                {
                    _Failed9 = value;
                    OnPropertyChanged("Failed9");
                }
            }
        }

        public bool Failed10
        {
            get { return _Failed10; }
            set
            {
                if (value != _Failed10)
                {
                    _Failed10 = value;
                    OnPropertyChanged("Failed10");
                }
            }
        }

        public bool Failed11
        {
            get { return _Failed11; }
            set
            {
                if (value != _Failed11)
                {
                    _Failed11 = value;
                    OnPropertyChanged("Failed11");
                }
            }
        }

        public bool Failed12
        {
            get { return _Failed12; }
            set
            {
                if (value != _Failed12)
                {
                    _Failed12 = value;
                    OnPropertyChanged("Failed12");
                }
            }
        }

        public bool Failed13
        {
            get { return _Failed13; }
            set
            {
                if (value != _Failed13)
                {
                    _Failed13 = value;
                    OnPropertyChanged("Failed13");
                }
            }
        }

        public bool Failed14
        {
            get { return _Failed14; }
            set
            {
                if (value != _Failed14)
                {
                    _Failed14 = value;
                    OnPropertyChanged("Failed14");
                }
            }
        }

        public bool Failed15
        {
            get { return _Failed15; }
            set
            {
                if (value != _Failed15)
                {
                    _Failed15 = value;
                    OnPropertyChanged("Failed15");
                }
            }
        }

        /// <summary>
        /// Failed16 ends the numbered sets; numbering runs 1 to 16 with no index 0.
        /// </summary>
        public bool Failed16
        {
            get { return _Failed16; }
            set
            {
                if (value != _Failed16)
                {
                    _Failed16 = value;
                    OnPropertyChanged("Failed16");
                }
            }
        }

        /// <summary>
        /// Power follows the same change-only rule: assigning its current value raises nothing.
        /// </summary>
        public bool Power
        {
            get { return _Power; }
            set
            {
                if (value != _Power)
                {
                    _Power = value;
                    OnPropertyChanged("Power");
                }
            }
        }

        /// <summary>
        /// Reset notifies under "Reset" only when its value flips, so a listener relying on it sees
        /// a true-to-false and a false-to-true change as separate events.
        /// </summary>
        public bool Reset
        {
            get { return _Reset; }
            set
            {
                if (value != _Reset)
                {
                    _Reset = value;
                    OnPropertyChanged("Reset");
                }
            }
        }


        /// <summary>
        /// Tip setters compare strings by value, since the string != operator checks content.
        /// Example: with NormalTip1 null, setting "x" raises one notification; setting an equal "x"
        /// built elsewhere raises none; setting null again raises one, and so does changing null to
        /// "", since null and "" differ.
        /// </summary>
        public string NormalTip1
        {
            get { return _NormalTip1; }
            set { 
                if(value!=_NormalTip1)
                {
                    _NormalTip1 = value;
                    OnPropertyChanged("NormalTip1");
                }
            }
        }

        /// <summary>
        /// NormalTip2 onward repeat NormalTip1, each with its own field, so tips for different
        /// numbers never share storage.
        /// </summary>
        public string NormalTip2
        {
            get { return _NormalTip2; }
            set
            {
                if (value != _NormalTip2)
                {
                    _NormalTip2 = value;
                    OnPropertyChanged("NormalTip2");
                }
            }
        }

        public string NormalTip3
        {
            get { return _NormalTip3; }
            set
            {
                if (value != _NormalTip3)
                {
                    _NormalTip3 = value;
                    OnPropertyChanged("NormalTip3");
                }
            }
        }

        public string NormalTip4
        {
            get { return _NormalTip4; }
            set 
            {
                if (value != _NormalTip4)
                {
                    _NormalTip4 = value;
                    OnPropertyChanged("NormalTip4");
                }
            }
        }

        public string NormalTip5
        {
            get { return _NormalTip5; }
            set 
            {
                if (value != _NormalTip5)
                {
                    _NormalTip5 = value;
                    OnPropertyChanged("NormalTip5");
                }
            }
        }

        public string NormalTip6
        {
            get { return _NormalTip6; }
            set {
                if (value != _NormalTip6)
                {
                    _NormalTip6 = value;
                    OnPropertyChanged("NormalTip6");
                }
            }
        }

        public string NormalTip7
        {
            get { return _NormalTip7; }
            set {
                if (value != _NormalTip7)
                {
                    _NormalTip7 = value;
                    OnPropertyChanged("NormalTip7");
                }
            }
        }

        public string NormalTip8
        {
            get { return _NormalTip8; }
            set {
                if (value != _NormalTip8)
                {
                    _NormalTip8 = value;
                    OnPropertyChanged("NormalTip8");
                }
            }
        }

        public string NormalTip9
        {
            get { return _NormalTip9; }
            set {
                if (value != _NormalTip9)
                {
                    _NormalTip9 = value;
                    OnPropertyChanged("NormalTip9");
                }
            }
        }

        public string NormalTip10
        {
            get { return _NormalTip10; }
            set
            {
                if (value != _NormalTip10)
                {
                    _NormalTip10 = value;
                    OnPropertyChanged("NormalTip10");
                }
            }
        }

        public string NormalTip11
        {
            get { return _NormalTip11; }
            set
            {
                if (value != _NormalTip11)
                {
                    _NormalTip11 = value;
                    OnPropertyChanged("NormalTip11");
                }
            }
        }

        public string NormalTip12
        {
            get { return _NormalTip12; }
            set {
                if (value != _NormalTip12)
                {
                    _NormalTip12 = value;
                    OnPropertyChanged("NormalTip12");
                }
            }
        }

        public string NormalTip13
        {
            get { return _NormalTip13; }
            set {
                if (value != _NormalTip13)
                {
                    _NormalTip13 = value;
                    OnPropertyChanged("NormalTip13");
                }
            }
        }

        public string NormalTip14
        {
            get { return _NormalTip14; }
            set 
            {
                if (value != _NormalTip14)
                {
                    _NormalTip14 = value;
                    OnPropertyChanged("NormalTip14");
                }
            }
        }

        public string NormalTip15
        {
            get { return _NormalTip15; }
            set
            {
                if (value != _NormalTip15)
                {
                    _NormalTip15 = value;
                    OnPropertyChanged("NormalTip15");
                }
            }
        }

        /// <summary>
        /// NormalTip16 completes the Normal tips; like the flags, the tips have no indexed access.
        /// </summary>
        public string NormalTip16
        {
            get { return _NormalTip16; }
            set {
                if (value != _NormalTip16)
                {
                    _NormalTip16 = value;
                    OnPropertyChanged("NormalTip16");
                }
            }
        }


        /// <summary>
        /// FailedTip1 begins the Failed tips with the same value-compared, change-only setter,
        /// notifying as "FailedTip1".
        /// </summary>
        public string FailedTip1
        {
            get { return _FailedTip1; }
            set {
                if (value != _FailedTip1)
                {
                    _FailedTip1 = value;
                    OnPropertyChanged("FailedTip1");
                }
            }
        }

        /// <summary>
        /// FailedTip2 to FailedTip16 repeat FailedTip1; changing a tip raises only its own tip
        /// name, never the matching flag's name.
        /// </summary>
        public string FailedTip2
        {
            get { return _FailedTip2; }
            set {
                if (value != _FailedTip2)
                {
                    _FailedTip2 = value;
                    OnPropertyChanged("FailedTip2");
                }
            }
        }

        public string FailedTip3
        {
            get { return _FailedTip3; }
            set {
                if (value != _FailedTip3)
                {
                    _FailedTip3 = value;
                    OnPropertyChanged("FailedTip3");
                }
            }
        }

        public string FailedTip4
        {
            get { return _FailedTip4; }
            set {
                if (value != _FailedTip4)
                {
                    _FailedTip4 = value;
                    OnPropertyChanged("FailedTip4");
                }
            }
        }

        public string FailedTip5
        {
            get { return _FailedTip5; }
            set {
                if (value != _FailedTip5)
                {
                    _FailedTip5 = value;
                    OnPropertyChanged("FailedTip5");
                }
            }
        }

        public string FailedTip6
        {
            get { return _FailedTip6; }
            set {
                if (value != _FailedTip6)
                {
                    _FailedTip6 = value;
                    OnPropertyChanged("FailedTip6");
                }
            }
        }

        public string FailedTip7
        {
            get { return _FailedTip7; }
            set {
                if (value != _FailedTip7)
                {
                    _FailedTip7 = value;
                    OnPropertyChanged("FailedTip7");
                }
            }
        }

        public string FailedTip8
        {
            get { return _FailedTip8; }
            set {
                if (value != _FailedTip8)
                {
                    _FailedTip8 = value;
                    OnPropertyChanged("FailedTip8");
                }
            }
        }

        public string FailedTip9
        {
            get { return _FailedTip9; }
            set {
                if (value != _FailedTip9)
                {
                    _FailedTip9 = value;
                    OnPropertyChanged("FailedTip9");
                }
            }
        }

        public string FailedTip10
        {
            get { return _FailedTip10; }
            set {
                if (value != _FailedTip10)
                {
                    _FailedTip10 = value;
                    OnPropertyChanged("FailedTip10");
                }
            }
        }

        public string FailedTip11
        {
            get { return _FailedTip11; }
            set {
                if (value != _FailedTip11)
                {
                    _FailedTip11 = value;
                    OnPropertyChanged("FailedTip11");
                }
            }
        }

        public string FailedTip12
        {
            get { return _FailedTip12; }
            set {
                if (value != _FailedTip12)
                {
                    _FailedTip12 = value;
                    OnPropertyChanged("FailedTip12");
                }
            }
        }

        public string FailedTip13
        {
            get { return _FailedTip13; }
            set {
                if (value != _FailedTip13)
                {
                    _FailedTip13 = value;
                    OnPropertyChanged("FailedTip13");
                }
            }
        }

        public string FailedTip14
        {
            get { return _FailedTip14; }
            set
            {
                if (value != _FailedTip14)
                {
                    _FailedTip14 = value;
                    OnPropertyChanged("FailedTip14");
                }
            }
        }

        public string FailedTip15
        {
            get { return _FailedTip15; }
            set {
                if (value != _FailedTip15)
                {
                    _FailedTip15 = value;
                    OnPropertyChanged("FailedTip15");
                }
            }
        }

        /// <summary>
        /// FailedTip16 is the last numbered tip; only PowerTip and ResetTip follow.
        /// </summary>
        public string FailedTip16
        {
            get { return _FailedTip16; }
            set {
                if (value != _FailedTip16)
                {
                    _FailedTip16 = value;
                    OnPropertyChanged("FailedTip16");
                }
            }
        }


        /// <summary>
        /// PowerTip pairs with Power by name only. Setting PowerTip raises "PowerTip" but not
        /// "Power", so a listener showing both must watch both names.
        /// </summary>
        public string PowerTip
        {
            get { return _PowerTip; }
            set{
                if (value != _PowerTip)
                {
                    _PowerTip = value;
                    OnPropertyChanged("PowerTip");
                }
            }
        }

        /// <summary>
        /// ResetTip works like PowerTip; its setter raises only "ResetTip" and leaves the Reset
        /// flag alone.
        /// </summary>
        public string ResetTip
        {
            get { return _ResetTip; }
            set {
                if (value != _ResetTip)
                {
                    _ResetTip = value;
                    OnPropertyChanged("ResetTip");
                }
            }
        }
        #endregion
    }
}
