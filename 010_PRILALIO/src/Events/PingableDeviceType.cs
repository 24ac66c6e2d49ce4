/*
 * Lists the kinds of device a ping target can be; the type is serializable.
 */
using System;
using System.Net.NetworkInformation;
using PRILALIO.Interfaces;

namespace PRILALIO.Events
{
    [Serializable]
    public enum PingableDeviceType
    {
        DSP,
        GPZ,
        Amplifier,
        CT16,
        Unknown
    }
}
