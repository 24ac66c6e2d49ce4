/*
 * Event data that wraps one HiQNetDevice, passed to the constructor and replaceable through its
 * setter.
 */
using System;
using EvdeRex.HiQNet.DSPObjects;

namespace HiQnetServer.Events
{
    public class HiQnetDeviceReceivedEventArgs : EventArgs
    {
        public HiQNetDevice Device { get; set; }

        public HiQnetDeviceReceivedEventArgs(HiQNetDevice device)
        {
            this.Device = device;
        }
    }
}
