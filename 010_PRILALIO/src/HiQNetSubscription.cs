using System;
using System.Collections.ObjectModel;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// A subscription to a state variable of a HiQnet object on a device (an amplifier or a GPZ):
    /// when the variable changes, SubscriptionSchedule runs.
    /// </summary>
    [Serializable]
    public class HiQNetSubscription : PRILALIOBase
    {
        #region Private Variables
        private string _HiQNetAddress;
        private string _StateVariable;
        private ushort _UniqueSVID;
        private Schedule _SubscriptionSchedule;
        private ObservableCollection<Schedule> _Events = new ObservableCollection<Schedule>();
        #endregion

        #region Properties
        /// <summary>
        /// The address of the object inside the device, as hex digits: the virtual device and the
        /// object (the device's node address is put in front when the subscription is sent).
        /// </summary>
        public string HiQNetAddress
        {
            get { return _HiQNetAddress; }
            set
            {
                if (value != _HiQNetAddress)
                {
                    _HiQNetAddress = value;
                    OnPropertyChanged("HiQNetAddress");
                    OnPropertyChanged("ObjectAddress");
                }
            }
        }

        /// <summary>
        /// HiQNetAddress without spaces and "0x" prefixes.
        /// </summary>
        public string ObjectAddress
        {
            get { return (_HiQNetAddress ?? string.Empty).Replace("0x", string.Empty).Replace("0X", string.Empty).Replace(" ", string.Empty); }
        }

        /// <summary>
        /// The state variable id, in decimal.
        /// </summary>
        public string StateVariable
        {
            get { return _StateVariable; }
            set
            {
                if (value != _StateVariable)
                {
                    _StateVariable = value;
                    OnPropertyChanged("StateVariable");
                }
            }
        }

        /// <summary>
        /// The subscriber's state variable id that the device's updates name.
        /// </summary>
        public ushort UniqueSVID
        {
            get { return _UniqueSVID; }
            set
            {
                if (value != _UniqueSVID)
                {
                    _UniqueSVID = value;
                    OnPropertyChanged("UniqueSVID");
                }
            }
        }

        public Schedule SubscriptionSchedule
        {
            get { return _SubscriptionSchedule; }
            set
            {
                if (value != _SubscriptionSchedule)
                {
                    _SubscriptionSchedule = value;
                    OnPropertyChanged("SubscriptionSchedule");
                }
            }
        }

        /// <summary>
        /// The schedules the editor offers for SubscriptionSchedule.
        /// </summary>
        public ObservableCollection<Schedule> Events
        {
            get { return _Events; }
            set
            {
                if (value != _Events)
                {
                    _Events = value;
                    OnPropertyChanged("Events");
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// A named subscription that a GPZ raises as an Ethernet trigger.
    /// </summary>
    [Serializable]
    public class EthernetTrigger : HiQNetSubscription
    {
        private string _Name;

        public string Name
        {
            get { return _Name; }
            set
            {
                if (value != _Name)
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
    }
}
