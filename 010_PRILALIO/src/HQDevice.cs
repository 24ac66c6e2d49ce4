using EvdeRex.HiQNet.DSPObjects;

namespace PRILALIO
{
    /// <summary>
    /// HQ's record of a HiQnet device: 001's HiQNetDevice with the device's type. The m_ names are
    /// the ones HQ uses for the record's fields.
    /// </summary>
    public class HQDevice : HiQNetDevice
    {
        public HQDevice(string ip, string sn, string hiqnetAddress, string mac, bool dhcp, string subnet, string gateway, DeviceTypeEnum type, string configuration)
            : base(ip, sn, hiqnetAddress, mac, dhcp, subnet, gateway, configuration)
        {
            DeviceType = type;
        }

        public DeviceTypeEnum DeviceType { get; set; }

        public string m_IP { get { return IPAddress; } set { IPAddress = value; } }
        public string m_SN { get { return SerialNumber; } set { SerialNumber = value; } }
        public string m_HiQNetAddress { get { return HiQnetAddress; } set { HiQnetAddress = value; } }
        public string m_MAC { get { return MACAddress; } set { MACAddress = value; } }
        public bool m_DHCP { get { return DHCP; } set { DHCP = value; } }
        public string m_SubnetMask { get { return SubnetMask; } set { SubnetMask = value; } }
        public string m_Gateway { get { return Gateway; } set { Gateway = value; } }
        public string m_Configuration { get { return Configuration; } set { Configuration = value; } }
        public int m_SequenceNumber { get { return SequenceNumber; } set { SequenceNumber = value; } }
    }
}
