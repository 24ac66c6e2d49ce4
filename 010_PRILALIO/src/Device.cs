using System;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// A device on the system's network as the server knows it: its address and its type.
    /// </summary>
    [Serializable]
    public class Device : PRILALIOBase
    {
        /// <summary>
        /// Assigned only in the constructor and the setters below; the constructor writes the
        /// fields directly, so building a device raises no PropertyChanged.
        /// </summary>
        private string _IP;
        private string _MAC;
        private DeviceTypeEnum _DeviceType;

        public Device(string ip, string mac, DeviceTypeEnum type)
        {
            _IP = ip;
            _MAC = mac;
            _DeviceType = type;
        }

        public string IP
        {
            get { return _IP; }
            set
            {
                // A setter raises PropertyChanged only when the value really differs, so setting
                // the same value again notifies nobody.
                if (value != _IP)
                {
                    _IP = value;
                    OnPropertyChanged("IP");
                }
            }
        }

        public string MAC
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

        public DeviceTypeEnum DeviceType
        {
            get { return _DeviceType; }
            set
            {
                if (value != _DeviceType)
                {
                    _DeviceType = value;
                    OnPropertyChanged("DeviceType");
                }
            }
        }

        /// <summary>
        /// The text is the device type, the IP and the MAC, separated by single spaces.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} {2}", DeviceType, IP, MAC);
        }
    }
}
