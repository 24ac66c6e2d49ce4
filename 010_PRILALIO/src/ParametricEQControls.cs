/*
 * Holds the settings of one parametric EQ band as bindable properties: number, frequency, width,
 * boost/cut, bypass and a RecMoveShow flag, plus the filter type and slope kept as combo box item
 * strings. The Type and Slope getters turn those strings into enum values on each read, and fall
 * back to Bell and _6_dB_Oct for anything they do not match exactly. Every setter stores its value
 * and calls OnPropertyChanged with its own name only when the value differs. The nested EQType
 * holds one named entry for the ListTypes collection.
 */
using System;
using PRILALIO.Base;
using System.Collections.ObjectModel;

namespace PRILALIO
{
    /// <summary>
    /// Marked [Serializable], like EQType and the two enums, so runtime serialization can walk its
    /// fields, including the ObservableCollection of EQType; a new field whose type lacks the
    /// attribute would make that serialization throw.
    /// </summary>
    [Serializable]
    public class ParametricEQControls : PRILALIOBase
    {
        #region public enum EQFilterTypeEnum

        /// <summary>
        /// Bell is the first member, so it is also default(EQFilterTypeEnum), the same value the
        /// Type getter returns for a missing or unknown name.
        /// </summary>
        [Serializable]
        public enum EQFilterTypeEnum
        {
            Bell,
            LowShelf,
            HighShelf
        }

        #endregion

        #region public EQFilterTypeEnum Type

        /// <summary>
        /// Converts the Type Name into an enum
        /// </summary>
        public EQFilterTypeEnum Type
        {
            // Type has no setter and is recomputed from TypeName on every read; setting TypeName
            // raises a notification named TypeName only.
            get
            {
                if (string.IsNullOrEmpty(TypeName))
                    return EQFilterTypeEnum.Bell;

                // Matching is exact and case-sensitive on the whole item text, prefix included:
                // "Telerik.Windows.Controls.RadComboBoxItem: Low Shelf" gives LowShelf, while "Low
                // Shelf" alone matches no case and falls through to Bell.
                switch (TypeName)
                {
                    case "Telerik.Windows.Controls.RadComboBoxItem: Bell":
                        return EQFilterTypeEnum.Bell;
                    case "Telerik.Windows.Controls.RadComboBoxItem: Low Shelf":
                        return EQFilterTypeEnum.LowShelf;
                    case "Telerik.Windows.Controls.RadComboBoxItem: High Shelf":
                        return EQFilterTypeEnum.HighShelf;
                }

                return EQFilterTypeEnum.Bell;
            }
        }

        #endregion

        #region public enum EQSlopeEnum

        [Serializable]
        public enum EQSlopeEnum
        {
            /// <summary>
            /// _6_dB_Oct is the first member and so default(EQSlopeEnum), matching the Slope
            /// getter's fallback.
            /// </summary>
            _6_dB_Oct,
            _9_dB_Oct,
            _12_dB_Oct,
            _15_dB_Oct
        }

        #endregion

        #region public EQSlopeEnum Slope

        /// <summary>
        /// Converts the Slope name into an enum
        /// </summary>
        public EQSlopeEnum Slope
        {
            get
            {
                if (string.IsNullOrEmpty(SlopeName))
                    return EQSlopeEnum._6_dB_Oct;

                // Same exact matching as Type: "Telerik.Windows.Controls.RadComboBoxItem: 12
                // dB/Oct" gives _12_dB_Oct, whereas "12 dB/oct" with a lower-case o, or any
                // unlisted slope text, reaches the _6_dB_Oct return below.
                switch (SlopeName)
                {
                    case "Telerik.Windows.Controls.RadComboBoxItem: 6 dB/Oct":
                        return EQSlopeEnum._6_dB_Oct;
                    case "Telerik.Windows.Controls.RadComboBoxItem: 9 dB/Oct":
                        return EQSlopeEnum._9_dB_Oct;
                    case "Telerik.Windows.Controls.RadComboBoxItem: 12 dB/Oct":
                        return EQSlopeEnum._12_dB_Oct;
                    case "Telerik.Windows.Controls.RadComboBoxItem: 15 dB/Oct":
                        return EQSlopeEnum._15_dB_Oct;
                }

                return EQSlopeEnum._6_dB_Oct;
            }
        }

        #endregion

        #region public class EQType : PRILALIOBase

        /// <summary>
        /// Holds the name of the Types that an EqFilter can be.
        /// </summary>
        [Serializable]
        public class EQType : PRILALIOBase
        {
            #region private string _Name

            /// <summary>
            /// Stays null after the parameterless constructor until Name is set.
            /// </summary>
            private string _Name;

            #endregion

            #region public EQType() {}
            
            public EQType() { }

            #endregion

            #region public EQType(string name)

            /// <summary>
            /// Initializes a new instance of the <see cref="EQType"/> class.
            /// </summary>
            /// <param name="name">The name.</param>
            public EQType(string name)
            {
                // Assigns through the setter, so the change check runs; a null name leaves _Name
                // null and raises nothing.
                Name = name;
            }

            #endregion

            #region public string Name

            public string Name
            {
                get { return _Name; }
                set
                {
                    if (_Name != value)
                    {
                        _Name = value;
                        OnPropertyChanged("Name");
                    }
                }
            }
            
            #endregion
        }

        #endregion

        #region public ParametricEQControls(string number, decimal frequency)

        /// <summary>
        /// Initializes a new instance of the <see cref="ParametricEQControls"/> class.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <param name="frequency">The frequency.</param>
        public ParametricEQControls(string number, decimal frequency)
        {
            // Both values go through their setters; Frequency replaces its default of 25, and
            // passing exactly 25 leaves it unchanged with no notification. ListTypes is left
            // empty.
            Number = number;
            Frequency = frequency;
        }

        #endregion

        #region public ObservableCollection<EQType> ListTypes

        private ObservableCollection<EQType> _ListTypes = new ObservableCollection<EQType>();
        /// <summary>
        /// Starts as an empty collection owned by this instance; assigning a different collection
        /// replaces the reference and notifies ListTypes, while adding items to the current one
        /// relies on the collection's own change events.
        /// </summary>
        public ObservableCollection<EQType> ListTypes { get { return _ListTypes; } set { if (_ListTypes != value) { _ListTypes = value; OnPropertyChanged("ListTypes"); } } }

        #endregion

        #region public string Number

        private string _Number;
        public string Number
        {
            get { return _Number; }
            set
            {
                if (value != _Number)
                {
                    _Number = value;
                    OnPropertyChanged("Number");
                }
            }
        }

        #endregion

        #region public string TypeName

        /// <summary>
        /// The initial text is the Bell case of the Type getter, so a new instance reads Type as
        /// Bell; the initializer sets the field directly and raises no notification.
        /// </summary>
        private string _TypeName = "Telerik.Windows.Controls.RadComboBoxItem: Bell";
        /// <summary>
        /// Holds a RadComboboxItem name
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
            set
            {
                if (value != _TypeName)
                {
                    _TypeName = value;
                    OnPropertyChanged("TypeName");
                }
            }
        }

        #endregion

        #region public string SlopeName

        /// <summary>
        /// Starts on the 6 dB/Oct item text, so Slope reads _6_dB_Oct until SlopeName changes.
        /// </summary>
        private string _SlopeName = "Telerik.Windows.Controls.RadComboBoxItem: 6 dB/Oct";
        /// <summary>
        /// Holds a RadComboBoxItem name.
        /// </summary>
        public string SlopeName
        {
            get { return _SlopeName; }
            set
            {
                if (value != _SlopeName)
                {
                    _SlopeName = value;
                    OnPropertyChanged("SlopeName");
                }
            }
        }

        #endregion

        #region public decimal Frequency

        private decimal _Frequency = 25;
        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        /// <value>The frequency.</value>
        public decimal Frequency
        {
            get
            {
                return _Frequency;
            }
            set
            {
                // Decimal comparison is by value, so assigning 25.0 while the field holds 25
                // counts as no change and raises nothing.
                if (value != _Frequency)
                {
                    _Frequency = value;
                    OnPropertyChanged("Frequency");
                }
            }
        }

        #endregion

        #region public decimal Width

        /// <summary>
        /// Defaults to 1; by the same value comparison, setting 1.00 later is ignored, while 1.5 is
        /// stored and notifies Width.
        /// </summary>
        private decimal _Width = 1;
        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public decimal Width
        {
            get
            {
                return _Width;
            }
            set
            {
                if (value != _Width)
                {
                    _Width = value;
                    OnPropertyChanged("Width");
                }
            }
        }

        #endregion

        #region public decimal BoostCut

        /// <summary>
        /// Starts at 0; positive and negative values are stored as given, with no range check here.
        /// </summary>
        private decimal _BoostCut;
        /// <summary>
        /// Gets or sets the boost cut.
        /// </summary>
        /// <value>The boost cut.</value>
        public decimal BoostCut
        {
            get
            {
                return _BoostCut;
            }
            set
            {
                if (value != _BoostCut)
                {
                    _BoostCut = value;
                    OnPropertyChanged("BoostCut");
                }
            }
        }

        #endregion

        #region public bool Bypass

        private bool _Bypass;
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PRILALIO.ParametricEQControls"/> is bypass.
        /// </summary>
        /// <value><c>true</c> if bypass; otherwise, <c>false</c>.</value>
        public bool Bypass
        {
            get
            {
                return _Bypass;
            }
            set
            {
                if (value != _Bypass)
                {
                    _Bypass = value;
                    OnPropertyChanged("Bypass");
                }
            }
        }

        #endregion

        #region public bool RecMoveShow

        private bool _recMoveShow;
        public bool RecMoveShow
        {
            get
            {
                return _recMoveShow;
            }
            set
            {
                // Only a real change from the stored flag raises the RecMoveShow notification.
                if (_recMoveShow != value)
                {
                    _recMoveShow = value;
                    OnPropertyChanged("RecMoveShow");
                }
            }
        }

        #endregion
    }
}
