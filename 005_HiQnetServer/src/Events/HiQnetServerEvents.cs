/*
 * Static hub for the server's events. Each On method raises its matching static event with a null
 * sender and a new args object built from its parameters, and does nothing when no handler is
 * subscribed. Because the events are static, a handler stays attached for the whole process until
 * it unsubscribes. Raisers such as DiscoInfoHandler and HiQnetDeviceCache therefore reach every
 * listener without holding a reference to them.
 */
namespace HiQnetServer.Events
{
    using System;
    using EvdeRex.HiQNet.Core;
    using EvdeRex.HiQNet.DSPObjects;
    using EvdeRex.HiQNet.Enums;

    public class HiQnetServerEvents
    {
        public static event EventHandler<HiQnetMessageReceivedEventArgs> HiQnetMessageReceived;

        /// <summary>
        /// Handlers get a null sender, so they must read everything they need from the args.
        /// </summary>
        public static void OnHiQnetMessageReceived(HiQNetMessage message)
        {
            if (HiQnetMessageReceived != null)
            {
                HiQnetMessageReceived(null, new HiQnetMessageReceivedEventArgs(message));
            }
        }

        public static event EventHandler<HiQnetDeviceReceivedEventArgs> HiQnetDeviceReceived;

        public static void OnHiQnetDeviceReceived(HiQNetDevice device)
        {
            if (HiQnetDeviceReceived != null)
            {
                HiQnetDeviceReceived(null, new HiQnetDeviceReceivedEventArgs(device));
            }
        }

        public static event EventHandler<HiQnetDiscoToSendEventArgs> HiQnetDiscoToSend;

        /// <summary>
        /// The query flag and destination address pass through unchanged, and the subscriber does
        /// the sending. DiscoInfoHandler raises this with query false when an incoming disco is not
        /// flagged as information.
        /// </summary>
        public static void OnHiQnetDiscoToSend(string ip, bool query, string destinationhiqnetaddress)
        {
            if (HiQnetDiscoToSend != null)
            {
                HiQnetDiscoToSend(null,
                                  new HiQnetDiscoToSendEventArgs(ip, query, destinationhiqnetaddress));
            }
        }

        public static event EventHandler<DeviceTypeChagedEventArgs> HiQnetDeviceTypeChanged;

        public static void OnHiQnetDeviceTypeChanged(string ip, string mac, HiQnetDeviceType type)
        {
            if (HiQnetDeviceTypeChanged != null)
            {
                HiQnetDeviceTypeChanged(null, new DeviceTypeChagedEventArgs(ip, mac, type));
            }
        }

        public static event EventHandler<DeviceNameChagedEventArgs> HiQnetDeviceNameChanged;

        public static void OnHiQnetDeviceNameChanged(string ip, string mac, string name)
        {
            if (HiQnetDeviceNameChanged != null)
            {
                HiQnetDeviceNameChanged(null, new DeviceNameChagedEventArgs(ip, mac, name));
            }
        }

        public static event EventHandler<HiQnetConnectionTimedOutEventArgs> HiQnetConnectionTimedOut;

        /// <summary>
        /// Only the IP is carried, so handlers look up any other device details themselves.
        /// </summary>
        public static void OnHiQnetConnectionTimedOut(string ip)
        {
            if (HiQnetConnectionTimedOut != null)
            {
                HiQnetConnectionTimedOut(null, new HiQnetConnectionTimedOutEventArgs(ip));
            }
        }
    }
}
