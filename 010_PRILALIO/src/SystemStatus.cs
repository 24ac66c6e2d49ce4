/*
 * Holds one device's address, name, type and the outcome of its test and ping checks as bindable
 * properties, together with flags for whether ping and locate-test apply. Each setter compares the
 * new value with the stored one and, only on a difference, stores it and calls OnPropertyChanged
 * with the property's name. Assigning an equal value twice therefore raises at most one
 * notification.
 */
using System;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// Marked [Serializable], so runtime serialization copies the private backing fields directly;
    /// the strings, bool? values, bools and the enum field all serialize without further
    /// attributes.
    /// </summary>
    [Serializable]
    public class SystemStatus : PRILALIOBase
    {
        #region public string DeviceIP

        private string _DeviceIP;
        public string DeviceIP
        {
            get { return _DeviceIP; }
            set
            {
                // String != compares contents, so setting the same address text from a new string
                // instance raises nothing.
                if (_DeviceIP != value)
                {
                    _DeviceIP = value;
                    OnPropertyChanged("DeviceIP");
                }
            }
        }

        #endregion
        #region public string DeviceName

        private string _DeviceName;
        public string DeviceName
        {
            get { return _DeviceName; }
            set
            {
                if (value != _DeviceName)
                {
                    _DeviceName = value;
                    OnPropertyChanged("DeviceName");
                }
            }
        }

        #endregion

        #region public DeviceTypeEnum DeviceType

        private DeviceTypeEnum _DeviceType;
        public DeviceTypeEnum DeviceType
        {
            get { return _DeviceType; }
            set
            {
                // Enum comparison is on the underlying value, so only a different DeviceType
                // member notifies.
                if (_DeviceType != value)
                {
                    _DeviceType = value;
                    OnPropertyChanged("DeviceType");
                }
            }
        }

        #endregion

        #region public string TestStatus

        private string _TestStatus;
        public string TestStatus
        {
            get { return _TestStatus; }
            set
            {
                if (value != _TestStatus)
                {
                    _TestStatus = value;
                    OnPropertyChanged("TestStatus");
                }
            }
        }

        #endregion

        #region public Nullable<bool> TestState

        /// <summary>
        /// Has three states, null, true and false; a new instance starts at null.
        /// </summary>
        private bool? _TestState;
        public bool? TestState
        {
            get { return _TestState; }
            set
            {
                // The lifted != treats null as a distinct value: going from null to false, or from
                // false to null, stores and notifies, while null to null does not.
                if (value != _TestState)
                {
                    _TestState = value;
                    OnPropertyChanged("TestState");
                }
            }
        }

        #endregion

        #region public string PingStatus

        /// <summary>
        /// PingStatus and PingState are separate properties; setting one neither changes nor
        /// notifies the other.
        /// </summary>
        private string _PingStatus;
        public string PingStatus
        {
            get { return _PingStatus; }
            set
            {
                if (value != _PingStatus)
                {
                    _PingStatus = value;
                    OnPropertyChanged("PingStatus");
                }
            }
        }

        #endregion

        #region public Nullable<bool> PingState

        private bool? _PingState;
        public bool? PingState
        {
            get { return _PingState; }
            set
            {
                // Same lifted comparison as TestState: null and false count as different values
                // here.
                if (value != _PingState)
                {
                    _PingState = value;
                    OnPropertyChanged("PingState");
                }
            }
        }

        #endregion

        #region public string Description

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set
            {
                if (value != _Description)
                {
                    _Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        #endregion

        #region public bool CanPing

        /// <summary>
        /// False on a new instance; nothing in this class ties it to PingState or PingStatus.
        /// </summary>
        private bool _CanPing;
        public bool CanPing
        {
            get { return _CanPing; }
            set
            {
                if (value != _CanPing)
                {
                    _CanPing = value;
                    OnPropertyChanged("CanPing");
                }
            }
        }

        #endregion

        #region public bool CanLocateTest

        private bool _CanLocateTest;
        /// <summary>
        /// Gets or sets a value indicating whether this instance can locate test.
        /// This value is used by SimulationTracking to determine if the display property for the test should be set
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can locate test; otherwise, <c>false</c>.
        /// </value>
        public bool CanLocateTest
        {
            get { return _CanLocateTest; }
            set
            {
                // Notifies CanLocateTest only on a real change, so handlers of the event see each
                // flip once.
                if (value != _CanLocateTest)
                {
                    _CanLocateTest = value;
                    OnPropertyChanged("CanLocateTest");
                }
            }
        }

        #endregion

    }
}
