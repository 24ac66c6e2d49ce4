using System;

/// <summary>
/// Event Arguments used when a HiQNet device is discovered.
/// </summary>
namespace PRILALIO
{
    /// <summary>
    /// Carries the addresses of a newly discovered device as strings, exactly as the constructor
    /// receives them.
    /// </summary>
    public class NewDeviceEventArgs : EventArgs
    {
        public NewDeviceEventArgs(string ip, string mac, DeviceTypeEnum type)
        {
            IP = ip;
            Mac = mac;
            Type = type;
        }

        public string IP { get; set; }
        public string Mac { get; set; }
        public DeviceTypeEnum Type { get; set; }
    }
}
