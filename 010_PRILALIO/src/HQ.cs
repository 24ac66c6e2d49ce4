/*
 * Runs a HiQNet controller on port 3804 as one process-wide instance. It announces itself with
 * periodic discovery broadcasts, listens for UDP and TCP traffic from devices, and keeps a per-IP
 * cache of the devices it has discovered. It sends those devices parameter sets, subscriptions and
 * commands, built either with the core library's HiQNetMessage and payload types or with the older
 * HiQNetMessage and HQ* payload classes. Outgoing bytes go through SendBytes, SendBytesAsync or
 * SendBytesForGPZReset, which open one AsyncTCPSender per device IP on first use. Incoming
 * discovery fills the cache through AddDevice, GetVDList replies raise DeviceTypeChanged, and
 * MultiSVSet messages become one ParamChanged per parameter. StartController must run first, since
 * it sets the shared _Running flag, binds UDP and starts the broadcast and TCP threads;
 * StopController and Stop undo this.
 */
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads;
using EvdeRex.HiQNet.Core.Payloads.PayloadInformation;
using PRILALIO.Events;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Net.Mail;
using System.IO;

namespace PRILALIO
{
    /// <summary>
    /// Singleton reached through Instance. Its state is shared between the caller's thread, the
    /// broadcast and TCP threads, and the UDP and socket callbacks. m_Lock guards writes to the
    /// device cache and m_connectionLock guards adds to and disposal of the connection map.
    /// </summary>
    public class HQ : IDisposable
    {
        #region Events
        
        /// <summary>
        /// Static, so handlers attach once for all senders. It is raised once per parameter record
        /// of each MultiSVSet message. The static ParseMessage passes the singleton as sender,
        /// while TCPReceive and ReceiveCallback pass this. The arguments carry the sender's
        /// 4-hex-digit node, the parameter id and its signed 32-bit value.
        /// </summary>
        public static event EventHandler<ParamChangedEventArgs> ParamChanged;

        /// <summary>
        /// Raised with a null sender by ParseCoreMessage and ReceiveCallback. It fires when the
        /// first class id in a GetVDList reply maps to a device type that differs from the one
        /// cached for the sending node. Neither caller writes the new type into the cache.
        /// </summary>
        public event EventHandler<NewDeviceEventArgs> DeviceTypeChanged;

        /// <summary>
        /// Raised by AddDevice on every call that reaches either branch, both for a newly cached IP
        /// and for an update to a known one. The type it reports is always DeviceTypeEnum.Other.
        /// </summary>
        public event EventHandler<NewDeviceEventArgs> NewHiQNetDevice;

        #endregion

        #region Public Fields

        public string _IPforTCPRx;

        /// <summary>
        /// Static run flag read by every receive loop and callback before it re-arms or loops
        /// again. StartController sets it and Stop clears it. A loop only notices the change at its
        /// next check; for example, BroadcastDisco checks it only after its 30-second sleep.
        /// </summary>
        private static bool _Running;

        /// <summary>
        /// Becomes true only after StartController has bound UDP and started both worker threads.
        /// It turns false again when StopController finishes or when StartController fails.
        /// </summary>
        public bool ControllerRunning { get; set; }
        
        /// <summary>
        /// Needs a value (StartController assigns it) before any send or receive runs. SendBytes,
        /// TCPReceive, ReceiveCallback and ParseCoreMessage all write to it directly.
        /// </summary>
        public EventLog Log
        {
            get { return _Log; }
            set { _Log = value; }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Added by SetControlOutputs to each control output number to form its parameter id, so
        /// output 1 becomes 112. SetupControlInputs adds this value plus 108, so input 1 there
        /// becomes 220.
        /// </summary>
        private const int AnalogOutputOffset = 111;
        /// <summary>
        /// EQ parameter offsets are relative to a band's base id, (band - 1) × 16, in SetEQParams.
        /// The offsets are bypass 0, frequency 1, boost/cut 2, width 3, type 4 and slope 6, so band
        /// 2's frequency is parameter 17.
        /// </summary>
        private const int Boost_CutOffset = 2;
        /// <summary>
        /// Chunk size for both TCP receive paths. In TCPReceive a read shorter than this marks the
        /// end of a message.
        /// </summary>
        private const int BUFFERSIZE = 1024;
        /// <summary>
        /// Milliseconds slept before each chunk read in TCPReceive, giving the sender time to fill
        /// the stream.
        /// </summary>
        private const int BUFFERSLEEP = 5;
        /// <summary>
        /// Single parameter id, 512, shared by all EQ bands for bypass-all. SetEQParams adds it
        /// once per band.
        /// </summary>
        private const int BypassAllOffset = (16*16)*2;
        private const int BypassOffset = 0;
        /// <summary>
        /// CobraNet input bundle lives at parameter 0. Output bundle and priority live at
        /// parameters 0 and 1 of the output object.
        /// </summary>
        private const int CobraNetInputOffset = 0;
        private const int CobraNetOutputBundleOffset = 0;
        private const int CobraNetOutputPriorityOffset = 1;
        /// <summary>
        /// Object id of the control input/output block, formatted as 0001 in the destination
        /// address by SetControlOutputs and SetupControlInputs.
        /// </summary>
        private const int ControlInputOutputControl = 1;
        /// <summary>
        /// Parameter id subscribed for each control input object by ContolInputSubscription, sent
        /// as 0001.
        /// </summary>
        private const int ControlInputSV = 1;
        private const int EQTypeOffset = 4;
        private const int FrequencyOffset = 1;
        private const int GainOffset = 0;
        /// <summary>
        /// Gain block layout used by the gain setters: gain at the channel number, mute at channel
        /// + 32 and P_plus at channel + 64. The master gain is at 96 and the master mute at 97.
        /// </summary>
        private const int MasterGainOffset = 96;
        private const int MasterMuteOffset = 97;
        private const int MuteOffset = 32;
        private const int P_plusOffset = 64;
        private const int SlopeOffset = 6;
        /// <summary>
        /// Used as the parameter id 0004 in PC_L_RInputSubscription and as the value 4 written by
        /// SetupControlInputs.
        /// </summary>
        private const int TriggerLED = 4;
        private const int WidthOffset = 3;
        /// <summary>
        /// Message ids as four hex characters, passed to the older HiQNetMessage constructor.
        /// BroadcastDisco also passes __DISCOINFO as the flags value 0000.
        /// </summary>
        public const string __DISCOINFO = "0000";
        public const string __GETATTRIBUTES = "010d";
        public const string __GETVDLIST = "011a";
        public const string __LOCATE = "0129";
        public const string __MULTIPARAMSET = "0101";
        public const string __MULTIPARAMSUBSCRIBE = "010f";
        public const string __MULTIPARAMUNSUBSCRIBE = "0112";
        public const string __RECALL = "0125";
        public const string __SETADDRESS = "0006";
        public const string __SETATTRIBUTE = "010e";
        public const string __SETPARAMETER = "0100";
        /// <summary>
        /// Single port used for the UDP listener, the TCP listener, the outgoing UDP sends and each
        /// AsyncTCPSender.
        /// </summary>
        public const int _PORT = 3804;
        private readonly object m_connectionLock = new object();      //lock for updating m_hqDeviceConnection
        /// <summary>
        /// Outgoing TCP senders keyed by device IP. An entry is created lazily by the send helpers
        /// and disposed in Stop.
        /// </summary>
        private readonly Dictionary<string, AsyncTCPSender> m_hqDeviceConnection = new Dictionary<string, AsyncTCPSender>();
        /// <summary>
        /// Known devices keyed by IP string. Each entry holds the 12-hex-digit HiQNet address,
        /// whose first 4 characters are the node, along with the serial number, MAC, configuration,
        /// type and a per-device sequence counter.
        /// </summary>
        private readonly Dictionary<string, HQDevice> m_HQDevicesCache = new Dictionary<string, HQDevice>();
        private readonly object m_Lock = new object();                //cache lock
        /// <summary>
        /// Bound by ReceiveMessages and closed by Stop. Closing it ends the outstanding
        /// BeginReceive chain.
        /// </summary>
        private UdpClient _HQUDP;
        private EventLog _Log;
        /// <summary>
        /// Created by TCPReceive. Stop or TCPReceive's own finally stops it and sets it to null.
        /// </summary>
        private TcpListener listener;
        /// <summary>
        /// Identity of this host, built once in the constructor. Its address is the source of every
        /// outgoing message. Its sequence number is used by the core-library messages, discovery
        /// and GetVDList, but the shown code never increments it.
        /// </summary>
        private HQDevice m_ServerHQD;

        /// <summary>
        /// thread that broadcasts disco messages from the server every 30 seconds
        /// </summary>
        private Thread m_tBroadcastDisco;

        /// <summary>
        /// thread to try and reconnect to the disabled devices
        /// </summary>
        private Thread m_tDisableDevices;

        /// <summary>
        /// thread that waits for TCP communication
        /// </summary>
        private Thread m_tTCPReceive;

        #endregion

        /// <summary>
        /// Resolved on the first UDP datagram and reused afterwards to tell this host's own
        /// broadcasts from other senders.
        /// </summary>
        private IPHostEntry ipHostEntry;

        #region Public Properties

        public static HQ Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion

        /// <summary>
        /// Created by the static initializer when HQ is first used, so the interface scan in the
        /// constructor runs once per process.
        /// </summary>
        private static readonly HQ instance = new HQ();
        private HQ()
        {
            // Each value stays empty when no interface is Up or the chosen interface lacks a
            // gateway or a usable address.
            string ip = String.Empty;
            string subnet = String.Empty;
            string gateway = String.Empty;
            string mac = String.Empty;
            // Thirty-two hex characters, which SendDiscoInfo packs into 16 bytes. When a
            // 12-character MAC is found, the last 12 characters are replaced by it. For example,
            // MAC 001122AABBCC gives twenty zeros followed by 001122AABBCC.
            string SN = "00000000000000000000000000000000";

            ControllerRunning = false;

            // Picks the first interface that is Up. From it, it takes the first gateway and the
            // first unicast address that is not IPv6 link-local, together with that address's IPv4
            // mask.
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.OperationalStatus == OperationalStatus.Up)
                {
                    mac = ni.GetPhysicalAddress().ToString();
                    Console.WriteLine("Gateways:");
                    foreach (GatewayIPAddressInformation address in ni.GetIPProperties().GatewayAddresses)
                    {
                        gateway = address.Address.ToString();
                        break;
                    }

                    Console.WriteLine("IP Addresses:");
                    foreach (UnicastIPAddressInformation address in ni.GetIPProperties().UnicastAddresses)
                    {
                        Console.WriteLine("\t{0} / {1}", address.Address, address.IPv4Mask);
                        if (!address.Address.IsIPv6LinkLocal)
                        {
                            ip = address.Address.ToString();
                            subnet = address.IPv4Mask.ToString();
                            break;
                        }
                    }
                    // Only the first Up interface is examined, even if it yields no address.
                    break;
                }
            }

            // The MAC is then taken from the first interface the system lists, whatever its
            // status, replacing the one read above. Any exception keeps the earlier value.
            try
            {
                NetworkInterface[] _NetworkInterfaces;
                _NetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                mac = _NetworkInterfaces[0].GetPhysicalAddress().ToString();
            }
            catch { }
            // PhysicalAddress.ToString gives hex digits without separators, so a normal Ethernet
            // MAC has 12 characters. An empty or longer value is replaced by twelve zeros, and SN
            // keeps its default.
            if (mac.Length == 12)
            {
                SN = "00000000000000000000" + mac;
            }
            else
            {
                mac = "000000000000";
            }

            string host;
            try
            {
                // Dash, dot, underscore and space are removed before hashing. If reading the
                // machine name throws or leaves an empty string, a fixed fallback name is hashed
                // instead.
                host = Environment.MachineName.Replace("-", "").Replace(".", "").Replace("_", "").Replace(" ", "");
            }
            catch
            {
                host = "YourMomisHot";
            }
            if (string.IsNullOrEmpty(host))
            {
                host = "YourMomisHot";
            }

            // The 12-digit HiQNet address comes from the host name's hash. A non-negative int has
            // at most 10 decimal digits, so it is left-padded with zeros; for example, hash
            // 123456789 gives 000123456789. Its first 4 digits become the node used as source
            // everywhere, and SendDiscoInfo parses them as two hex bytes.
            int hash = Math.Abs(host.GetHashCode());
            string hashstring = hash.ToString();

            string HiQNetHostAdress = "";
            if (hashstring.Length > 12)
            {
                HiQNetHostAdress = hashstring.Substring(0, 12);
            }
            else
            {
                for (int i = 0; i < (12 - hashstring.Length); i++)
                {
                    HiQNetHostAdress += "0";
                }
                HiQNetHostAdress += hashstring;
            }

            // The server record uses DHCP false, type Other and configuration 00, with the address
            // details gathered above.
            m_ServerHQD = new HQDevice(ip, SN, HiQNetHostAdress, mac,false, subnet, gateway,DeviceTypeEnum.Other, "00");
        }

        ~HQ()
        {
            Dispose();
        }

        #region Public Methods

        /// <summary>
        /// Stops the worker threads first, then clears _Running and releases the UDP client, the
        /// TCP connections and the listener.
        /// </summary>
        public void Dispose()
        {
            StopController();
            Stop();
        }

        public void Stop()
        {
            // Cleared first so the callbacks and loops that observe it stop re-arming receives.
            _Running = false;

            if (_HQUDP != null)
            {
                try
                {
                    // Closing the UDP client ends the pending BeginReceive. ReceiveCallback's
                    // EndReceive then throws, and because _Running is now false the catch does not
                    // re-arm.
                    _HQUDP.Close();
                    _HQUDP = null;
                }
                catch (Exception)
                {
                }
            }

            if (m_tDisableDevices != null)
            {
                if (!m_tDisableDevices.Join(100)) //the thread will check _Running every second and die
                {
                    m_tDisableDevices.Abort();
                }
                m_tDisableDevices = null;
            }

            if (m_hqDeviceConnection != null)
            {
                lock (m_connectionLock) // this is to prevent the TCP receive thread from changing the cache while we loop through it - this is to prevent errors
                {
                    foreach (AsyncTCPSender hqd in m_hqDeviceConnection.Values) //loop through the cache disposing of connections
                    {
                        hqd.Dispose();
                    }
                }
            }

            // Stopping the listener makes a blocking AcceptTcpClient in TCPReceive fail, after
            // which its loop sees _Running false. TCPReceive's finally also stops the listener and
            // sets it to null.
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
        }

        public bool AddDevice(string IP, string SerialNumber, string HiQNetAddress, string mac, bool dhcp,
                              string subnet, string gateway)
        {
            // New IP: the device is cached with type Other and configuration 00, announced through
            // NewHiQNetDevice, and the method returns true.
            if (!m_HQDevicesCache.ContainsKey(IP))
            {
                lock (m_Lock)
                {
                    m_HQDevicesCache.Add(IP,
                                         new HQDevice(IP, SerialNumber, HiQNetAddress, mac, dhcp, subnet, gateway, DeviceTypeEnum.Other, "00"));
                }
                if (NewHiQNetDevice != null)
                {
                    NewHiQNetDevice(this, new NewDeviceEventArgs(IP, mac, DeviceTypeEnum.Other));
                }
                return true;
            }
            // Known IP, which happens on every rediscovery from ReceiveCallback. A blank serial
            // number or MAC is filled in, and the HiQNet address is replaced whenever a non-empty,
            // different one arrives. The event is raised again and the method returns true.
            if (m_HQDevicesCache.ContainsKey(IP))
            {
                lock (m_Lock)
                {
                    // Only an empty cached serial is overwritten; once set, later discovery
                    // reports do not change it.
                    if (m_HQDevicesCache[IP].m_SN == "" && SerialNumber != null)
                    {
                        m_HQDevicesCache[IP].m_SN = SerialNumber;
                    }
                    if (m_HQDevicesCache[IP].m_HiQNetAddress != HiQNetAddress && !string.IsNullOrEmpty(HiQNetAddress))
                    {
                        m_HQDevicesCache[IP].m_HiQNetAddress = HiQNetAddress;
                    }
                    if (m_HQDevicesCache[IP].m_MAC == "" && !string.IsNullOrEmpty(mac))
                    {
                        m_HQDevicesCache[IP].m_MAC = mac;
                    }
                }
                if (NewHiQNetDevice != null)
                {
                    NewHiQNetDevice(this, new NewDeviceEventArgs(IP, mac, DeviceTypeEnum.Other));
                }
                return true;
            }

            return false;
        }

        public bool AmplifierHeartbeatSubscription(string ip)
        {
            if (!m_HQDevicesCache.ContainsKey(ip))
            {
                return false;
            }

            // Built with the core library's message types. The header carries the server's own
            // sequence number, while SendBytes afterwards increments the target device's counter.
            EvdeRex.HiQNet.Core.HiQNetMessage Msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
            Msg.SourceAddress = new HiQNetAddress(m_ServerHQD.m_HiQNetAddress);
            Msg.SequenceNumber = new UWORD((ushort)m_ServerHQD.m_SequenceNumber);
            // Destination is the device's node followed by a fixed 8-digit suffix, so node 1052
            // gives 105201000800.
            Msg.DestinationAddress = new HiQNetAddress(m_HQDevicesCache[ip].m_HiQNetAddress.Substring(0, 4) + "01000800"); //port heartbeat sensor
            Msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
            Msg.HopCount = new UBYTE(0);

            // One subscription: publisher state variable 1, subscriber SV 0 at the server's
            // address, mode 0 and sensor rate 15000.
            MultiSVSubscribe ms = new MultiSVSubscribe();

            SubscriptionInformation si = new SubscriptionInformation();
            si.PublisherSVID = new UWORD(1); //general svid
            si.SubscriptionType = new UBYTE(0);
            si.SubscriberSVID = new UWORD(0);
            si.SubscriberAddress = new HiQNetAddress(m_ServerHQD.m_HiQNetAddress);
            si.ModeSVID = new UWORD(0);
            si.Mode = new UBYTE(0); //send it all the time
            si.SensorRate = new UWORD(15000);

            ms.Subscriptions.Add(si);

            Msg.Payload = ms;

            return SendBytes(ip, Msg.GetBytes());
        }

        public bool ContolInputSubscription(string IP, List<int> Inputs, List<int> SubscriberAddresses)
        {
            // Stays true for an empty Inputs list. Otherwise it holds the result of the last send
            // attempted.
            bool unSubbed = true;

            int i = 0;
            // Inputs and SubscriberAddresses are paired by index, so SubscriberAddresses needs at
            // least as many entries. Each input becomes a 4-hex-digit object id, such as 10 giving
            // 000A, on virtual device 02 with configuration 00. The loop stops at the first failed
            // send.
            foreach (int Input in Inputs)
            {
                string HexObjectID = string.Format("{0:X4}", Input);
                List<string> ParameterIDs = new List<string>();
                ParameterIDs.Add(string.Format("{0:X4}", ControlInputSV));
                unSubbed = ParameterSubscribe(IP, HexObjectID, ParameterIDs, SubscriberAddresses[i], "02", "00");
                if (ParameterIDs != null)
                {
                    ParameterIDs.Clear();
                    ParameterIDs = null;
                }
                i++;
                if (!unSubbed)
                {
                    break;
                }
            }
            return unSubbed;
        }

        public bool EventLogSubscription(string ip, ushort maxDataSize, uint categoryFilter)
        {
            if (!m_HQDevicesCache.ContainsKey(ip))
            {
                return false;
            }

            // Unlike the other subscriptions, this one addresses the device's full cached 12-digit
            // address. maxDataSize and categoryFilter are placed in the payload unchanged.
            EvdeRex.HiQNet.Core.HiQNetMessage Msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
            Msg.SourceAddress = new HiQNetAddress(m_ServerHQD.m_HiQNetAddress);
            Msg.SequenceNumber = new UWORD((ushort)m_ServerHQD.m_SequenceNumber);
            Msg.DestinationAddress = new HiQNetAddress(m_HQDevicesCache[ip].m_HiQNetAddress);
            Msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
            Msg.HopCount = new UBYTE(0);

            SubscribeEventLogMessage m = new SubscribeEventLogMessage(maxDataSize, categoryFilter);
            Msg.Payload = m;

            return SendBytes(ip, Msg.GetBytes());
        }

        public string GetIP(string HiQNetAddress)
        {
            // A string argument ignores the X4 format, so HiQNetAddress must already be the
            // 4-hex-digit node. Eight zeros are appended and the result is compared
            // case-insensitively with each cached address; for example, 1052 matches 105200000000.
            // Returns null when nothing matches.
            string ha = string.Format("{0:X4}", HiQNetAddress) + "00000000";
            string ip = null;
            lock (m_Lock)
            {
                foreach (KeyValuePair<string, HQDevice> x in m_HQDevicesCache)
                {
                    if (x.Value.m_HiQNetAddress.ToUpper() == ha.ToUpper())
                    {
                        ip = x.Key;
                        break;
                    }
                }
            }

            return ip;
        }

        public bool GPZSubscription(string ip, HiQNetSubscription sub)
        {
            if (!m_HQDevicesCache.ContainsKey(ip))
            {
                return false;
            }

            EvdeRex.HiQNet.Core.HiQNetMessage Msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
            Msg.SourceAddress = new HiQNetAddress(m_ServerHQD.m_HiQNetAddress);
            Msg.SequenceNumber = new UWORD((ushort)m_ServerHQD.m_SequenceNumber);
            // Destination is the device's node followed by sub.ObjectAddress, which must supply
            // the remaining 8 hex digits of the address.
            Msg.DestinationAddress = new HiQNetAddress(m_HQDevicesCache[ip].m_HiQNetAddress.Substring(0, 4) +
                                                       (sub.ObjectAddress));
            Msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
            // Guaranteed is set and Information cleared, unlike the heartbeat subscription, which
            // keeps the default flags.
            Msg.FlagsField.Guaranteed = true;
            Msg.FlagsField.Information = false;
            Msg.HopCount = new UBYTE(0);

            MultiSVSubscribe ms = new MultiSVSubscribe();

            SubscriptionInformation si = new SubscriptionInformation();
            // StateVariable is parsed as decimal text into a ushort, so non-numeric text or a
            // value above 65535 throws to the caller. Updates are tagged with sub.UniqueSVID at
            // sensor rate 5000.
            si.PublisherSVID = new UWORD(ushort.Parse(sub.StateVariable));
            si.SubscriptionType = new UBYTE(0);
            si.SubscriberAddress = Msg.SourceAddress;
            si.SubscriberSVID = new UWORD(sub.UniqueSVID);
            si.Mode = new UBYTE(0);
            si.ModeSVID = new UWORD(0);
            si.SensorRate = new UWORD(5000);

            ms.Subscriptions.Add(si);

            Msg.Payload = ms;

            return SendBytes(ip, Msg.GetBytes());
        }

        public bool LocateDevice(string ip, int milliseconds)
        {
            if (!m_HQDevicesCache.ContainsKey(ip))
            {
                return false;
            }
            // Older message classes are used here. The device's own counter, zero-padded to 4
            // digits such as 0042, goes into the header before SendBytes increments it.
            HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress,
                                                  m_HQDevicesCache[ip].m_HiQNetAddress, __LOCATE, "0020",
                                                  "04",
                                                  m_HQDevicesCache[ip].m_SequenceNumber.ToString("D4"));
            // The payload carries the locate duration and the device's cached serial number.
            hqm._objPAYLOAD = new HQLocate(milliseconds, m_HQDevicesCache[ip].m_SN);
            hqm._PAYLOAD = ((HQLocate)hqm._objPAYLOAD).ToByteArray();
            byte[] sendbytes = hqm.ToByteArray();

            return SendBytes(ip, sendbytes);
        }

        /// <summary>
        /// Called by TCPReceive for every received buffer. Only a payload of type GetVDList with at
        /// least one listed device has any effect; other messages only produce the debug log line.
        /// </summary>
        public void ParseCoreMessage(Byte[] data)
        {
            EvdeRex.HiQNet.Core.HiQNetMessage Msg = new EvdeRex.HiQNet.Core.HiQNetMessage(data);
            _Log.addDebugLogEvent("Log_HiQNet_TCPReceive", "got a new command");

            if (Msg.Payload is GetVDList)
            {
                _Log.addDebugLogEvent("received get vdlist");
                GetVDList vd = Msg.Payload as GetVDList;
                string nodeAddress = Msg.SourceAddress.GetNodeAddress().ByteArrayToHexString(false);
                if (vd.Devices.Count > 0)
                {
                    // Only the first listed virtual device's class id decides the type.
                    ushort classid = vd.Devices[0].ClassId.Value;
                    _Log.addDebugLogEvent("received get vdlist from classid" + classid.ToString());
                    // Matches cached devices whose first 4 address characters equal the sender's
                    // node hex, and uses only the first match in dictionary order.
                    var devices = m_HQDevicesCache.Where(d => d.Value.m_HiQNetAddress.Substring(0, 4) == nodeAddress);
                    if (devices.Any())
                    {
                        var device = devices.First();

                        //determine the device type
                        switch (classid)
                        {
                            // Class id 124 maps to DSP, 135 to Amplifier, 308 to GPZ and anything
                            // else to Other. Each case raises the event only when the mapped type
                            // differs from the cached DeviceType.
                            case 124:
                                if (device.Value.DeviceType != DeviceTypeEnum.DSP)
                                {
                                    if (DeviceTypeChanged != null)
                                    {
                                        _Log.addDebugLogEvent("device change event to dsp");
                                        DeviceTypeChanged(null, new NewDeviceEventArgs(device.Key, device.Value.m_MAC, DeviceTypeEnum.DSP));
                                    }
                                }
                                break;
                            case 135:
                                if (device.Value.DeviceType != DeviceTypeEnum.Amplifier)
                                {
                                    if (DeviceTypeChanged != null)
                                    {
                                        _Log.addDebugLogEvent("device change event to amplifier");
                                        DeviceTypeChanged(null, new NewDeviceEventArgs(device.Key, device.Value.m_MAC, DeviceTypeEnum.Amplifier));
                                    }
                                }
                                break;
                            case 308:
                                if (device.Value.DeviceType != DeviceTypeEnum.GPZ)
                                {
                                    if (DeviceTypeChanged != null)
                                    {
                                        _Log.addDebugLogEvent("device change event to gpz");
                                        DeviceTypeChanged(null, new NewDeviceEventArgs(device.Key, device.Value.m_MAC, DeviceTypeEnum.GPZ));
                                    }
                                }
                                break;
                            default:
                                if (device.Value.DeviceType != DeviceTypeEnum.Other)
                                {
                                    if (DeviceTypeChanged != null)
                                    {
                                        _Log.addDebugLogEvent("device change event to other");
                                        DeviceTypeChanged(null, new NewDeviceEventArgs(device.Key, device.Value.m_MAC, DeviceTypeEnum.Other));
                                    }
                                }
                                break;
                        }
                        _Log.addDebugLogEvent("Log_HiQNet_TCPReceive", "Client connection closed");
                    }
                }

            }
        }

        public bool PC_L_RInputSubscription(string IP, int PC_L_RControl, int subscriberAddress)
        {
            // Subscribes to parameter 0004 (TriggerLED) of the given object. It uses virtual
            // device 03 and the first two characters of the device's cached configuration.
            string HexObjectID = string.Format("{0:X4}", PC_L_RControl);
            List<string> ParameterIDs = new List<string>();
            ParameterIDs.Add(string.Format("{0:X4}", TriggerLED));
            return ParameterSubscribe(IP, HexObjectID, ParameterIDs, subscriberAddress, "03", "-1");
        }

        public bool RecallConfiguration(string IP, int action, int number)
        {
            if (!m_HQDevicesCache.ContainsKey(IP))
            {
                return false;
            }
            HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress,
                                                  m_HQDevicesCache[IP].m_HiQNetAddress, __RECALL, "0020", "04",
                                                  m_HQDevicesCache[IP].m_SequenceNumber.ToString("D4"));
            // action and number are cast to bytes, which wraps values above 255 in the default
            // unchecked context; for example, 257 becomes 1.
            hqm._objPAYLOAD = new HQRecall((byte)action, (byte)number);
            hqm._PAYLOAD = ((HQRecall)hqm._objPAYLOAD).ToByteArray();
            byte[] sendbytes = hqm.ToByteArray();

            return SendBytes(IP, sendbytes);
        }

        /// <summary>
        /// for use with upstages gpz's, only use for zone instance state change - this doesn't go through
        /// the device cache or sequence number, you must make sure you are correctly targetting the gpz's and their
        /// zones and using sequence numbers to make sure you don't get old data
        /// </summary>
        /// <param name="ip">the ip of the gpz</param>
        /// <param name="objectAddress">the object address of the gpz</param>
        /// <param name="svs">the list of state variables</param>
        /// <param name="gpzIndex">the gpz index 1-? used to communicate back to the gpz that 'gpzIndex' has a new state</param>
        /// <param name="zoneIndex">the zone index used to communicate the zone that has new data</param>
        /// <returns></returns>
        public bool SendMultiSVGetForGPZReset(string ip, string objectAddress, List<ushort> svs, int gpzIndex, int zoneIndex)
        {
            if (!m_HQDevicesCache.ContainsKey(ip))
            {
                return false;
            }

            // Built like GPZSubscription: destination is the device node plus objectAddress, and
            // Guaranteed is set. Each requested state variable id is added as a UWORD in list
            // order.
            EvdeRex.HiQNet.Core.HiQNetMessage Msg = new EvdeRex.HiQNet.Core.HiQNetMessage();
            Msg.SourceAddress = new HiQNetAddress(m_ServerHQD.m_HiQNetAddress);
            Msg.SequenceNumber = new UWORD((ushort)m_ServerHQD.m_SequenceNumber);
            Msg.DestinationAddress = new HiQNetAddress(m_HQDevicesCache[ip].m_HiQNetAddress.Substring(0, 4) + objectAddress);
            Msg.FlagsField = new Flags(HiQNetUtilities.DefaultFlags);
            Msg.FlagsField.Guaranteed = true;
            Msg.FlagsField.Information = false;
            Msg.HopCount = new UBYTE(0);

            MultiSVGet ms = new MultiSVGet();
            foreach (ushort sv in svs)
            {
                ms.SVsToGet.Add(new UWORD(sv));
            }

            Msg.Payload = ms;

            // Sent without touching the device's sequence counter. gpzIndex and zoneIndex go to
            // AsyncTCPSender.SendWithAsynRecieveForGPZReset unchanged.
            return SendBytesForGPZReset(ip, Msg.GetBytes(), gpzIndex, zoneIndex);
        }

        public bool SetCardGainParams(string IP, int CardControl, List<int> inputs, List<int> gains)
        {
            string HexObjectID = string.Format("{0:X4}", CardControl);

            List<int> ParameterIDs = new List<int>();
            List<int> Values = new List<int>();
            List<HiQDataTypeEnum> DataTypeIDs = new List<HiQDataTypeEnum>();
            // Each input number is used directly as the parameter id, and each gain is sent as a
            // raw LONG without GainToHiQ scaling. gains needs at least as many entries as inputs.
            for (int i=0;i<inputs.Count;i++)
            {
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
                ParameterIDs.Add(inputs[i]);
                Values.Add(gains[i]);
            }

            return SetMultipleParameters(IP, HexObjectID, ParameterIDs, DataTypeIDs, Values, "03", "-1");
        }

        public bool SetCobraNetInputBundle(string IP, int CobraNetControl, int Bundle)
        {
            string HexObjectID = string.Format("{0:X4}", CobraNetControl);
            // The bundle number is written to parameter 0 of the given object on virtual device
            // 03, using the cached configuration.
            int ParameterID = CobraNetInputOffset;
            HiQDataTypeEnum DataTypeID = HiQDataTypeEnum.LONG;

            return SetParameter(IP, HexObjectID, ParameterID, DataTypeID, Bundle, "03", "-1");
        }

        public bool SetCobraNetOutputBundle(string IP, int CobraNetControl, int Bundle, int Priority)
        {
            string HexObjectID = string.Format("{0:X4}", CobraNetControl);
            // Bundle and priority go out together in one multi-parameter message, to parameters 0
            // and 1.
            List<int> ParameterIDs = new List<int>() { CobraNetOutputBundleOffset, CobraNetOutputPriorityOffset };
            List<HiQDataTypeEnum> DataTypeIDs = new List<HiQDataTypeEnum>() { HiQDataTypeEnum.LONG, HiQDataTypeEnum.LONG };
            List<int> Values = new List<int>() { Bundle, Priority };

            return SetMultipleParameters(IP, HexObjectID, ParameterIDs, DataTypeIDs, Values, "03", "-1");
        }

        //sets the configuration postfix for the 2 byte hiqnet address
        //ex 105201000200 - configuration postfix is 00
        public bool SetConfiguration(string IP, string configuration)
        {
            // Accepts exactly two characters. The value becomes the configuration part of later
            // addresses built with configuration -1; for example, 01 turns node 1052, virtual
            // device 03 and object 0007 into 105203010007.
            if (string.IsNullOrEmpty(configuration))
            {
                return false;
            }
            if (configuration.Length != 2)
            {
                return false;
            }
            if (m_HQDevicesCache.ContainsKey(IP))
            {
                lock (m_Lock)
                {
                    m_HQDevicesCache[IP].m_Configuration = configuration;
                }
                return true;
            }
            return false;
        }

        public bool SetControlOutputs(string IP, List<int> Outputs, List<int> Values)
        {
            string HexObjectID = string.Format("{0:X4}", ControlInputOutputControl);
            List<HiQDataTypeEnum> DataTypeIDs = new List<HiQDataTypeEnum>();
            // Copied so the offset added below does not alter the caller's list.
            Outputs = new List<int>(Outputs);
            // Each output gets AnalogOutputOffset added, so outputs [1, 2] become parameters 112
            // and 113, typed UBYTE. They go to object 0001 with virtual device 00 and
            // configuration 00, and Values is paired with them by index.
            for (int i = 0; i < Outputs.Count; i++)
            {
                DataTypeIDs.Add(HiQDataTypeEnum.UBYTE);
                Outputs[i] += AnalogOutputOffset;
            }
            return SetMultipleParameters(IP, HexObjectID, Outputs, DataTypeIDs, Values, "00", "00");
        }

        public bool SetEQParams(string IP, int EQControl, List<ParametricEQControls> ParametricEQ, bool inBypassAll)
        {
            string HexObjectID = string.Format("{0:X4}", EQControl);

            int parsedBypass = 0;
            int bpAll = 0;
            int freqParam = 0;

            // Band number, starting at 1 and increasing in list order; it selects the band's block
            // of 16 parameter ids.
            int parsedGroup = 1;

            List<HiQDataTypeEnum> DataTypeIDs = new List<HiQDataTypeEnum>();

            List<int> ParameterIDs = new List<int>();
            List<int> Values = new List<int>();

            // Each band adds seven parameters: six at its base plus the EQ offsets, and the shared
            // bypass-all id 512. For example, the second band uses 16, 17, 18, 19, 20, 22 and 512.
            foreach (ParametricEQControls eqc in ParametricEQ)
            {
                if (eqc.Bypass)
                {
                    parsedBypass = 1;
                }
                else
                {
                    parsedBypass = 0;
                }
                // bpAll stays 0 when inBypassAll is false, so every band repeats the same
                // bypass-all value.
                if (inBypassAll)
                {
                    bpAll = 1;
                }

                int.TryParse(eqc.Number, out freqParam);

                freqParam = (parsedGroup - 1) * 16;

                ParameterIDs.Add(freqParam + BypassOffset);
                ParameterIDs.Add(freqParam + FrequencyOffset);
                ParameterIDs.Add(freqParam + Boost_CutOffset);
                ParameterIDs.Add(freqParam + WidthOffset);
                ParameterIDs.Add(freqParam + EQTypeOffset);
                ParameterIDs.Add(freqParam + SlopeOffset);
                ParameterIDs.Add(BypassAllOffset);

                Values.Add(parsedBypass);
                // Frequency is sent as log10 × 1,000,000. Boost/cut and width are sent as value ×
                // 10,000; see FreqToHiQ and Width_BoostToHiQ below.
                Values.Add(FreqToHiQ(eqc.Frequency));
                Values.Add(Width_BoostToHiQ(eqc.BoostCut));
                Values.Add(Width_BoostToHiQ(eqc.Width));
                Values.Add((int)eqc.Type);
                Values.Add((int)eqc.Slope);
                Values.Add(bpAll);

                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);


                parsedGroup += 1;
            }
            

            // All bands go out in a single message. An empty band list still builds and sends a
            // parameter set with no entries if the device is cached.
            return SetMultipleParameters(IP, HexObjectID, ParameterIDs, DataTypeIDs, Values, "03", "-1");

        }

        public bool SetFailOverInputSource(string IP, int FailOverControl, int Source)
        {
            string HexObjectID = string.Format("{0:X4}", FailOverControl);
            HiQDataTypeEnum DataTypeID = HiQDataTypeEnum.LONG;
            int ParameterID = 0;
            

            // The selected source is written to parameter 0 of the failover object.
            return SetParameter(IP, HexObjectID, ParameterID, DataTypeID, Source, "03", "-1");
        }

        public bool SetGPZZone(string ip, string hiqnetobjectId, bool value)
        {
            // Rejected here because Dictionary.ContainsKey throws on a null key.
            if (ip == null)
            {
                return false;
            }

            if (!m_HQDevicesCache.ContainsKey(ip))
            {
                return false;
            }

            string val = "0";
            if (value)
            {
                val = "1";
            }

            // Unlike SetParameter, this targets node + hiqnetobjectId with no virtual device or
            // configuration inserted, and uses a fixed header sequence of 0001. It goes through
            // SendBytesAsync, which still increments the device's counter.
            HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress,
                                                  m_HQDevicesCache[ip].m_HiQNetAddress.Substring(0, 4) +
                                                  hiqnetobjectId, __SETPARAMETER, "0020", "00", "0001",_Log);

            //NOTE : using __setparameter/payload - you can't set a parameter like you can attributes - payload data is 0003008000000001 - value is the well known index and the datatype!!! - value 
            hqm._PAYLOAD = new HQParameter(1, HiQDataTypeEnum.LONG, val).ToByteArray();

            return SendBytesAsync(ip, hqm.ToByteArray());
        }

        public bool SetMeterTrigger(string IP, int PC_L_RControl, List<int> Params, List<int> Values)
        {
            string HexObjectID = string.Format("{0:X4}", PC_L_RControl);
            List<HiQDataTypeEnum> DataTypeIDs = new List<HiQDataTypeEnum>();
            // One LONG type per parameter. Params and Values are paired by index.
            foreach (int p in Params)
            {
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
            }
            return SetMultipleParameters(IP, HexObjectID, Params, DataTypeIDs, Values, "03", "-1");
        }

        public bool SetMultipleGainsParams(string IP, int GainControl, List<int> Channel, List<int> Gain,
                                                  List<bool> Mute, bool mastermute = false)
        {
            string HexObjectID = string.Format("{0:X4}", GainControl);

            List<int> ParameterIDs = new List<int>();
            List<int> Values = new List<int>();
            List <HiQDataTypeEnum> DataTypeIDs = new List<HiQDataTypeEnum>();
            int parsedMute = 0;
            // Each channel contributes its gain at the channel number and its mute at channel +
            // 32. Channels [0, 1] therefore give parameters 0, 32, 1, 33, followed by 96 and 97
            // for the master. Gain and Mute need at least as many entries as Channel.
            for (int i = 0; i < Channel.Count; i++)
            {
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
                ParameterIDs.Add(Channel[i]);
                ParameterIDs.Add(Channel[i] + MuteOffset);
                parsedMute = 0;
                if (Mute[i])
                {
                    parsedMute = 1;
                }
                Values.Add(GainToHiQ(Gain[i]));
                Values.Add(parsedMute);
            }
            //master gain is always offset at 96
            DataTypeIDs.Add(HiQDataTypeEnum.LONG);
            ParameterIDs.Add(MasterGainOffset);
            // The master gain is always sent as 0; only the master mute follows the argument.
            Values.Add(0);
            //master mute is always offset at 96+1
            DataTypeIDs.Add(HiQDataTypeEnum.LONG);
            ParameterIDs.Add(MasterMuteOffset);
            if (mastermute)
            {
                Values.Add(1);
            }
            else
            {
                Values.Add(0);
            }

            return SetMultipleParameters(IP, HexObjectID, ParameterIDs, DataTypeIDs, Values, "03", "-1");
        }

        public bool SetName(string IP, string name)
        {
            if (!m_HQDevicesCache.ContainsKey(IP))
            {
                return false;
            }
            // Sent as a SetAttribute message to the device's full address, with the new name as
            // payload and the device's counter in the header.
            HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress,
                m_HQDevicesCache[IP].m_HiQNetAddress, __SETATTRIBUTE, "0020", "04", m_HQDevicesCache[IP].m_SequenceNumber.ToString("D4"));
            hqm._objPAYLOAD = new HQSetName(name);
            hqm._PAYLOAD = ((HQSetName)hqm._objPAYLOAD).ToByteArray();
            byte[] sendbytes = hqm.ToByteArray();

            return SendBytes(IP, sendbytes);
        }

        public bool SetNodeAddress(string IP, string Node)
        {
            if (!m_HQDevicesCache.ContainsKey(IP))
            {
                return false;
            }
            // Left-pads to four characters, so 7 becomes 0007 and 12A becomes 012A. More than four
            // characters is rejected.
            if (Node.Length == 1)
            {
                Node = "000" + Node;
            }
            if (Node.Length == 2)
            {
                Node = "00" + Node;
            }
            if (Node.Length == 3)
            {
                Node = "0" + Node;
            }
            if (Node.Length > 4)
            {
                return false;
            }
            HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress,
                                                  m_HQDevicesCache[IP].m_HiQNetAddress, __SETADDRESS, "0020", "04",
                                                  m_HQDevicesCache[IP].m_SequenceNumber.ToString("D4"));
            // The payload carries the cached serial number, the new node, the constant 1 and the
            // device's cached network settings. The cache keeps the old address until a later
            // discovery report updates it through AddDevice.
            hqm._objPAYLOAD = new HQSetAddress(m_HQDevicesCache[IP].m_SN, Node, 1, new HQNetworkInfo(m_HQDevicesCache[IP]));
            hqm._PAYLOAD = ((HQSetAddress)hqm._objPAYLOAD).ToByteArray();
            byte[] sendbytes = hqm.ToByteArray();

            return SendBytes(IP, sendbytes);
        }

        public bool SetSingleGainParams(string IP, int GainControl, int Channel, int Gain, bool Mute, bool P_plus = false)
        {
            string HexObjectID = string.Format("{0:X4}", GainControl);

            // Three parameters: gain at Channel, mute at Channel + 32 and P_plus at Channel + 64,
            // so channel 2 uses 2, 34 and 66. No master parameters are sent, unlike
            // SetMultipleGainsParams.
            List<int> ParameterIDs = new List<int>() { Channel, Channel + MuteOffset , Channel + P_plusOffset};
            List<HiQDataTypeEnum> DataTypeIDs = new List<HiQDataTypeEnum>() { HiQDataTypeEnum.LONG, HiQDataTypeEnum.LONG, HiQDataTypeEnum.LONG };
            int parsedMute = 0;
            if (Mute)
            {
                parsedMute = 1;
            }

            int parsed_P_plus = 0;

            if (P_plus)
                parsed_P_plus = 1;

            List<int> Values = new List<int>() { GainToHiQ(Gain), parsedMute, parsed_P_plus };

            return SetMultipleParameters(IP, HexObjectID, ParameterIDs, DataTypeIDs, Values, "03", "-1");
        }

        public bool SetSourceMatrix(string IP, int SourceMatrixControl, List<int> Output, List<int> Source)
        {
            string HexObjectID = string.Format("{0:X4}", SourceMatrixControl);
            List<HiQDataTypeEnum> DataTypeIDs = new List<HiQDataTypeEnum>();
            // Output numbers are the parameter ids and the Source entries their values, paired by
            // index, each typed LONG.
            foreach (int o in Output)
            {
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
            }
            return SetMultipleParameters(IP, HexObjectID, Output, DataTypeIDs, Source, "03", "-1");
        }

        public bool SetupControlInputs(string IP, List<int> Inputs)
        {
            string HexObjectID = string.Format("{0:X4}", ControlInputOutputControl);
            List<int> ParameterIDs = new List<int>();
            List<int> Values = new List<int>();
            List<HiQDataTypeEnum> DataTypeIDs = new List<HiQDataTypeEnum>();
            foreach (int Input in Inputs)
            {
                // Parameter id is input + 111 + 108, so input 1 gives 220. Each input gets the
                // value 4 from TriggerLED, on object 0001 with virtual device 00 and configuration
                // 00.
                ParameterIDs.Add(Input + AnalogOutputOffset + 108);
                Values.Add(TriggerLED);
                DataTypeIDs.Add(HiQDataTypeEnum.LONG);
            }

            return SetMultipleParameters(IP, HexObjectID, ParameterIDs, DataTypeIDs, Values, "00", "00");
        }

        public bool StartController(EventLog log)
        {
            try
            {
                // Set before ReceiveMessages so that its BeginReceive is issued and
                // ReceiveCallback keeps re-arming.
                _Running = true;
                _Log = log;

                int retryCount = 0;
                bool connected = false;
                // Up to 10 attempts one second apart. ReceiveMessages throws when the UdpClient
                // cannot be created or bound to port 3804.
                while (retryCount < 10)
                {
                    connected = true;
                    retryCount += 1;
                    try
                    {
                        ReceiveMessages();
                    }
                    catch (ThreadAbortException abort)
                    {
                        // Abort and interrupt are rethrown so that thread shutdown is not counted
                        // as a failed bind.
                        throw abort;
                    }
                    catch (ThreadInterruptedException interrupt)
                    {
                        throw interrupt;
                    }
                    catch (Exception)
                    {
                        connected = false;
                        Thread.Sleep(1000);
                    }

                    if (connected)
                    {
                        break;
                    }
                }

                // After 10 failures this throw lands in the outer catch, which logs it and returns
                // false without starting either thread.
                if (!connected)
                {
                    throw new Exception("UDP receiver could not be started");
                }

                //broadcast disco info
                m_tBroadcastDisco = new Thread(new ThreadStart(BroadcastDisco));
                // Background thread, so it does not keep the process alive. It broadcasts
                // discovery every 30 seconds while _Running is set.
                m_tBroadcastDisco.Name = "BroadcastDiscoThread";
                m_tBroadcastDisco.IsBackground = true; //will close when _Running - set to false and the loops are finished
                m_tBroadcastDisco.Start();
                _Log.addInfoLogEvent("Log_HiQNet_Broadcaster_Started");

                //listen for any types of updates
                m_tTCPReceive = new Thread(new ThreadStart(TCPReceive));
                // Background thread that accepts one TCP connection at a time and parses each
                // received message.
                m_tTCPReceive.Name = "Receive TCP Messages";
                m_tTCPReceive.IsBackground = true; //will close when _Running - set to false and the loops are finished
                m_tTCPReceive.Start();
                _Log.addInfoLogEvent("Log_HiQNet_TCP_Receiver_Started");

                ControllerRunning = true;
            }
            catch (Exception e)
            {
                ControllerRunning = false;
                _Log.addErrorLogEvent(e.Message, e.StackTrace, "starting controller");
            }
            // False when any step above threw, true once both threads were started.
            return ControllerRunning;
        }

        public void StopController()
        {
            if (m_tBroadcastDisco != null)
            {
                if (!m_tBroadcastDisco.Join(100)) //the thread will check _Running every 30 seconds and die
                {
                    m_tBroadcastDisco.Abort();
                }
                m_tBroadcastDisco = null;
            }

            if (m_tTCPReceive != null)
            {
                // Same 100 ms grace as the broadcast thread. A thread blocked in AcceptTcpClient
                // does not check _Running until a connection arrives or the listener is stopped,
                // so it is usually aborted here.
                if (!m_tTCPReceive.Join(100))
                {
                    m_tTCPReceive.Abort();
                }
                m_tTCPReceive = null;
            }

            ControllerRunning = false;
        }

        /// <summary>
        /// Handshake for newTCPReveive's accept loop. It is reset before each BeginAccept and set
        /// by AcceptCallback so the loop can post the next accept.
        /// </summary>
        public static ManualResetEvent allDone = new ManualResetEvent(false);

        /// <summary>
        /// Completes one accept and starts an asynchronous receive into a fresh StateObject buffer,
        /// handled by ReadCallback.
        /// </summary>
        public static void AcceptCallback(IAsyncResult ar)
        {
            allDone.Set();
            Socket listener = (Socket)ar.AsyncState;
            Socket handler = listener.EndAccept(ar);


            StateObject state = new StateObject();
            state.workSocket = handler;
            try
            {
                if (_Running)
                {
                    handler.BeginReceive(state.buffer, 0, BUFFERSIZE, 0, new AsyncCallback(ReadCallback), state);
                }
            }
            catch (ThreadAbortException)
            {
                return; // because async calls are threads too 
            }
            catch (ThreadInterruptedException)
            {
                return; // because async calls are threads too 
            }
            catch (Exception)
            {
            }
            finally
            {
                handler.Close();
            }
        }

        public static void ParseMessage(byte[] bytesToParse)
        {
            // Any exception other than abort or interrupt is swallowed, so a malformed message
            // raises no events and reports nothing.
            try
            {
                HiQNetMessage Msg = new HiQNetMessage(bytesToParse);

                //check to see if it is a MultiSVSet - ID[0] = 0x01, id[1]=0x01
                if (Msg._MESSAGE_ID[0] == 1 && Msg._MESSAGE_ID[1] == 1)
                {
                    try
                    {
                        //combine the HiQNet address from the bytes
                        string HiQ1 = int.Parse(Msg._SOURCE_ADDRESS[0].ToString()).ToString("X");
                        if (HiQ1.Length < 2)
                        {
                            HiQ1 = "0" + HiQ1;
                        }
                        string HiQ2 = int.Parse(Msg._SOURCE_ADDRESS[1].ToString()).ToString("X");
                        if (HiQ2.Length < 2)
                        {
                            HiQ2 = "0" + HiQ2;
                        }
                        string HiQNetAddress = HiQ1 + HiQ2;

                        string countHigh = int.Parse(Msg._PAYLOAD[0].ToString()).ToString("X");
                        if (countHigh.Length < 2)
                        {
                            countHigh = "0" + countHigh;
                        }
                        string countLow = int.Parse(Msg._PAYLOAD[1].ToString()).ToString("X");
                        if (countLow.Length < 2)
                        {
                            countLow = "0" + countLow;
                        }
                        // The first two payload bytes hold the record count in big-endian order,
                        // so 00 03 means three records.
                        int NumberOfParams = int.Parse(countHigh + countLow, System.Globalization.NumberStyles.HexNumber);

                        for (int i = 0; i < NumberOfParams; i++)
                        {
                            // Each record has its own try, so one bad or truncated record is
                            // skipped and the loop moves on to the next.
                            try
                            {
                                // Records are 13 bytes long and follow the count. For record i,
                                // the id sits at payload[offset+6..7] and the value at
                                // payload[offset+9..12]; with i = 1, offset is 15, the id is bytes
                                // 21–22 and the value bytes 24–27.
                                int offset = (i * 13) + 2; //start of param set + number of params bytes

                                //combine the parameter ids of the incoming message into one string
                                string ParamID3 = int.Parse(Msg._PAYLOAD[6 + offset].ToString()).ToString("X");
                                if (ParamID3.Length < 2)
                                {
                                    ParamID3 = "0" + ParamID3;
                                }
                                string ParamID4 = int.Parse(Msg._PAYLOAD[7 + offset].ToString()).ToString("X");
                                if (ParamID4.Length < 2)
                                {
                                    ParamID4 = "0" + ParamID4;
                                }
                                // Two hex byte pairs give the id, so 00 05 becomes 5.
                                int ParamID = int.Parse(ParamID3 + ParamID4, System.Globalization.NumberStyles.HexNumber);
                                //combine the parameter values of the incoming message into one string
                                string Param1 = int.Parse(Msg._PAYLOAD[9 + offset].ToString()).ToString("X");
                                if (Param1.Length < 2)
                                {
                                    Param1 = "0" + Param1;
                                }
                                string Param2 = int.Parse(Msg._PAYLOAD[10 + offset].ToString()).ToString("X");
                                if (Param2.Length < 2)
                                {
                                    Param2 = "0" + Param2;
                                }
                                string Param3 = int.Parse(Msg._PAYLOAD[11 + offset].ToString()).ToString("X");
                                if (Param3.Length < 2)
                                {
                                    Param3 = "0" + Param3;
                                }
                                string Param4 = int.Parse(Msg._PAYLOAD[12 + offset].ToString()).ToString("X");
                                if (Param4.Length < 2)
                                {
                                    Param4 = "0" + Param4;
                                }
                                // Eight hex digits parsed as an int yield the two's-complement
                                // value, so FF FE 79 60 gives -100000 and 00 00 00 01 gives 1.
                                int ParamValue = int.Parse(Param1 + Param2 + Param3 + Param4, System.Globalization.NumberStyles.HexNumber);

                                if (ParamChanged != null)
                                {
                                    // Static method, so the singleton is passed as sender.
                                    ParamChanged(instance, new ParamChangedEventArgs(HiQNetAddress, ParamID, ParamValue));
                                }
                                

                            }
                            catch (ThreadAbortException)
                            {
                                return; // because async calls are threads too 
                            }
                            catch (ThreadInterruptedException)
                            {
                                return; // because async calls are threads too 
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        return; // because async calls are threads too 
                    }
                    catch (ThreadInterruptedException)
                    {
                        return; // because async calls are threads too 
                    }
                    catch (Exception)
                    {
                    }

                }
            }
            catch (ThreadAbortException)
            {
                return; // because async calls are threads too 
            }
            catch (ThreadInterruptedException)
            {
                return; // because async calls are threads too 
            }
            catch (Exception)
            {
            }
        }

        public static void ReadCallback(IAsyncResult ar)
        {
            StateObject state = (StateObject)ar.AsyncState;
            Socket handler = state.workSocket;
            try
            {
                // A return of zero bytes means the peer closed the connection.
                int bytesRead = handler.EndReceive(ar);
                if (bytesRead > 0)
                {
                    state.sb.Append(state.buffer.ByteArrayToHexString(false));
                    // Only buffers whose first byte is 2 are handed to ParseMessage.
                    if (state.buffer[0] == 2)
                    {
                        ParseMessage(state.buffer);
                    }
                    // Re-arms the receive into the same buffer and state while _Running is set.
                    if (_Running)
                    {
                        handler.BeginReceive(state.buffer, 0, BUFFERSIZE, 0, new AsyncCallback(ReadCallback), state);
                    }
                }
                else
                {
                    handler.Close();
                }
            }
            catch (ThreadAbortException)
            {
                return; // because async calls are threads too 
            }
            catch (ThreadInterruptedException)
            {
                return; // because async calls are threads too 
            }
            catch (Exception)
            {
            }
            finally
            {
                handler.Close();
            }
        }

        /// <summary>
        /// Asynchronous accept loop. It binds port 3804 on all IPv4 addresses with a backlog of
        /// 100, then for each connection resets allDone, posts BeginAccept and blocks until
        /// AcceptCallback sets the event. It leaves the loop only when _Running is false at the top
        /// of an iteration or the thread is aborted or interrupted.
        /// </summary>
        private void newTCPReveive()
        {
            IPEndPoint ip = new IPEndPoint(IPAddress.Any, _PORT);
            Socket so = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                so.Bind(ip);
                so.Listen(100);

                while (_Running)
                {
                    try
                    {
                        allDone.Reset();

                        so.BeginAccept(new AsyncCallback(AcceptCallback), so);

                        allDone.WaitOne();
                    }
                    catch (ThreadAbortException)
                    {
                        return; // because async calls are threads too 
                    }
                    catch (ThreadInterruptedException)
                    {
                        return; // because async calls are threads too 
                    }
                    catch (Exception e)
                    {
                        _Log.addErrorLogEvent("Log_HiQNet_TCPReceive", e.ToString(), "Log_Error_In_TCPRecieve");
                    }
                }
            }
            catch (ThreadAbortException)
            {
                return; // because async calls are threads too 
            }
            catch (ThreadInterruptedException)
            {
                return; // because async calls are threads too 
            }
            catch (Exception e)
            {
                _Log.addErrorLogEvent("Log_HiQNet_TCPReceive", e.ToString(), "Log_Error_In_TCPRecieve");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shared by all parameter subscriptions. It returns false for an unknown IP and otherwise
        /// returns the send result.
        /// </summary>
        private bool ParameterSubscribe(string ip, string hiqnetobjectid, List<string> parameterids,
                                               int subscriberAddress, string virtualDeviceID = "03", string configuration = "-1")
        {
            if (!m_HQDevicesCache.ContainsKey(ip))
            {
                return false;
            }
            string config;
            // -1 means use the first two characters of the device's cached configuration; any
            // other value is used as given.
            if (configuration != "-1")
            {
                config = configuration;
            }
            else
            {
                config = m_HQDevicesCache[ip].m_Configuration.Substring(0, 2);
            }
            // Destination is node (4) + virtual device (2) + configuration (2) + object id (4), so
            // 1052 + 03 + 00 + 0007 gives 105203000007.
            HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress,
                                                  m_HQDevicesCache[ip].m_HiQNetAddress.Substring(0, 4) +
                                                  virtualDeviceID + config + hiqnetobjectid, __MULTIPARAMSUBSCRIBE,
                                                  "0020", "00", m_HQDevicesCache[ip].m_SequenceNumber.ToString("D4"));
            // The server is the subscriber address, and subscriberAddress is passed through to the
            // payload as given.
            hqm._objPAYLOAD = new HQMultiParamSubscribe(parameterids, m_ServerHQD.m_HiQNetAddress, 0, subscriberAddress);
            hqm._PAYLOAD = ((HQMultiParamSubscribe)hqm._objPAYLOAD).ToByteArray();
            byte[] sendbytes = hqm.ToByteArray();
            // Clears the caller's list after serialization, so a list passed in here is empty on
            // return.
            if (parameterids != null)
            {
                parameterids.Clear();
                parameterids = null;
            }
            return SendBytes(ip, sendbytes);
        }

        /// <summary>
        /// Common TCP send path. It lazily opens the device's connection, advances the device's
        /// sequence counter and sends, returning the sender's result.
        /// </summary>
        private bool SendBytes(string ip, byte[] sendbytes)
        {
            // Any exception other than thread abort or interrupt is swallowed and reported as
            // false.
            try
            {
                if (!m_HQDevicesCache.ContainsKey(ip))
                {
                    return false;
                }

                // One AsyncTCPSender per IP, created on the first send and reused until Stop
                // disposes it.
                if (!m_hqDeviceConnection.ContainsKey(ip))
                {
                    lock (m_connectionLock)
                    {
                        m_hqDeviceConnection.Add(ip, new AsyncTCPSender(ip, _PORT, _Log));
                        _Log.addWarningLogEvent(string.Format("{0}:adding hq to connection cache", ip));
                    }
                }

                // Incremented after the message was already built with the old value, so the next
                // message carries a new number. It wraps from 9999 to 1, because 10000 formats to
                // five digits.
                lock (m_Lock)
                {
                    m_HQDevicesCache[ip].m_SequenceNumber++;
                    if (m_HQDevicesCache[ip].m_SequenceNumber.ToString("D4").Length > 4)
                    {
                        m_HQDevicesCache[ip].m_SequenceNumber = 1;
                    }
                }

                return m_hqDeviceConnection[ip].SendBytes(sendbytes);
            }
            catch (ThreadAbortException e)
            {
                throw e;
            }
            catch (ThreadInterruptedException e)
            {
                throw e;
            }
            catch (Exception)
            {
            }
            finally
            {
                sendbytes = null;
            }
            return false;
        }

        /// <summary>
        /// Same steps as SendBytes (lazy connection, sequence bump, false on error), but the bytes
        /// go through SendWithAsynRecieve.
        /// </summary>
        private bool SendBytesAsync(string ip, byte[] sendbytes)
        {
            try
            {
                if (!m_HQDevicesCache.ContainsKey(ip))
                {
                    return false;
                }

                if (!m_hqDeviceConnection.ContainsKey(ip))
                {
                    lock (m_connectionLock)
                    {
                        m_hqDeviceConnection.Add(ip, new AsyncTCPSender(ip, _PORT, _Log));
                        _Log.addWarningLogEvent(string.Format("{0}:adding hq to connection cache", ip));
                    }
                }

                lock (m_Lock)
                {
                    m_HQDevicesCache[ip].m_SequenceNumber++;
                    if (m_HQDevicesCache[ip].m_SequenceNumber.ToString("D4").Length > 4)
                    {
                        m_HQDevicesCache[ip].m_SequenceNumber = 1;
                    }
                }

                return m_hqDeviceConnection[ip].SendWithAsynRecieve(sendbytes);

            }
            catch (ThreadAbortException e)
            {
                throw e;
            }
            catch (ThreadInterruptedException e)
            {
                throw e;
            }
            catch (Exception)
            {
            }
            finally
            {
                sendbytes = null;
            }
            return false;
        }

        /// <summary>
        /// Like SendBytes, but the sequence counter and the connection log line are left alone, and
        /// gpzIndex and zoneIndex are passed to the sender.
        /// </summary>
        private bool SendBytesForGPZReset(string ip, byte[] sendbytes, int gpzIndex, int zoneIndex)
        {
            try
            {
                if (!m_HQDevicesCache.ContainsKey(ip))
                {
                    return false;
                }

                if (!m_hqDeviceConnection.ContainsKey(ip))
                {
                    lock (m_connectionLock)
                    {
                        m_hqDeviceConnection.Add(ip, new AsyncTCPSender(ip, _PORT, _Log));
                    }
                }

                return m_hqDeviceConnection[ip].SendWithAsynRecieveForGPZReset(sendbytes, gpzIndex, zoneIndex);

            }
            catch (ThreadAbortException e)
            {
                throw e;
            }
            catch (ThreadInterruptedException e)
            {
                throw e;
            }
            catch (Exception)
            {
            }
            finally
            {
                sendbytes = null;
            }
            return false;
        }

        private bool SetMultipleParameters(string ip, string hiqnetobjectid, List<int> parameterids,
                                                  List<HiQDataTypeEnum> datatypeids, List<int> values,
                                                  string virtualDeviceID = "03", string configuration = "-1")
        {
            if (!m_HQDevicesCache.ContainsKey(ip))
            {
                return false;
            }
            List<string> Values = new List<string>();
            // Values become lowercase hex text, with negatives in 32-bit two's complement: 255
            // gives ff and -100000 gives fffe7960. values needs at least as many entries as
            // parameterids.
            for (int i = 0; i < parameterids.Count; i++)
            {
                Values.Add(Convert.ToString(values[i], 16));
            }
            string config;
            if (configuration != "-1")
            {
                config = configuration;
            }
            else
            {
                config = m_HQDevicesCache[ip].m_Configuration.Substring(0, 2);
            }
            // Same address scheme as ParameterSubscribe, with message id 0100 and the device's
            // current counter in the header.
            HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress,
                                                  m_HQDevicesCache[ip].m_HiQNetAddress.Substring(0, 4) +
                                                  virtualDeviceID + config + hiqnetobjectid, __SETPARAMETER, "0024", "00",
                                                  m_HQDevicesCache[ip].m_SequenceNumber.ToString("D4"));
            hqm._objPAYLOAD = new HQMultiParamSet(parameterids, datatypeids, Values);
            hqm._PAYLOAD = ((HQMultiParamSet)hqm._objPAYLOAD).ToByteArray();
            byte[] sendbytes = hqm.ToByteArray();
            // Only the local hex list is cleared; the caller's lists are left untouched.
            if (Values != null)
            {
                Values.Clear();
                Values = null;
            }
            return SendBytes(ip, sendbytes);
        }

        /// <summary>
        /// Single-parameter form of SetMultipleParameters, with the same address and configuration
        /// rules and an HQParameter payload.
        /// </summary>
        private bool SetParameter(string ip, string hiqnetobjectid, int parameterid,
                                         HiQDataTypeEnum datatypeid, int value, string virtualDeviceID = "03", string configuration = "-1")
        {
            if (!m_HQDevicesCache.ContainsKey(ip))
            {
                return false;
            }
            string Value = Convert.ToString(value, 16);

            string config;
            if (configuration != "-1")
            {
                config = configuration;
            }
            else
            {
                config = m_HQDevicesCache[ip].m_Configuration.Substring(0, 2);
            }

            HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress,
                                                  m_HQDevicesCache[ip].m_HiQNetAddress.Substring(0, 4) +
                                                  virtualDeviceID + config + hiqnetobjectid, __SETPARAMETER, "0024", "00",
                                                  m_HQDevicesCache[ip].m_SequenceNumber.ToString("D4"));
            hqm._objPAYLOAD = new HQParameter(parameterid, datatypeid, Value);
            hqm._PAYLOAD = ((HQParameter)hqm._objPAYLOAD).ToByteArray();
            byte[] sendbytes = hqm.ToByteArray();

            return SendBytes(ip, sendbytes);
        }

        /// <summary>
        /// At -10 and above the result is linear: gain × 10000, so 6 gives 60000 and -10 gives
        /// -100000. Below -10 it is -(log10(|gain| / 10)) × 200000 - 100000, truncated toward zero,
        /// so -20 gives -160205 and -100 gives -300000. There is no clamp, so -1000 gives -500000.
        /// </summary>
        public static int GainToHiQ(int inGainValue)
        {
            int parsedOut = 0;
            int hiqFactor = 10000;
            int minRange = -30 * hiqFactor;
            int maxRange = -10 * hiqFactor;

            if (inGainValue < -10)
            {
                parsedOut = (int)(-(Math.Log10(Math.Abs((double)inGainValue / 10))) * (maxRange - minRange)) + maxRange;
                
            }
            else
            {
                parsedOut = inGainValue * hiqFactor;
            }

            return parsedOut;
        }

        /// <summary>
        /// Returns log10 of the frequency × 1,000,000, truncated toward zero, so 1000 gives 3000000
        /// and 20 gives 1301029.
        /// </summary>
        private int FreqToHiQ(decimal inFreq)
        {
            int hiqFactor = 1000000;

            return (int)(Math.Log10((double)inFreq) * hiqFactor);
        }

        /// <summary>
        /// Parses hex text. Values above 4294000000 are shifted down by 4294000000 and then by
        /// 960000; otherwise the value is used as is. The division by 10000 is long integer
        /// division, so fractions are dropped. For example, 000186A0 (100000) gives 10 + 1 = 11,
        /// and 4294500000 gives -46 - 1 = -47.
        /// </summary>
        private double ParseMeterReading(string value)
        {
            long hexValue = long.Parse(value, System.Globalization.NumberStyles.HexNumber);

            double ret = 0;

            if(hexValue > 4294000000)
            {
                hexValue = hexValue - 4294000000;
                hexValue -= 960000;
                ret = (hexValue / 10000);
                if (ret < 0)
                    ret--;
            }
            else
            {
                ret = (hexValue / 10000);
                ret++;
            }

            return ret;
        }

        /// <summary>
        /// Returns value × 10000, truncated toward zero, so 2.5 gives 25000, -3 gives -30000 and
        /// 0.00005 gives 0.
        /// </summary>
        private int Width_BoostToHiQ(decimal inValue)
        {
            int hiqFactor = 10000;

            return (int)(inValue * hiqFactor);

        }

        /// <summary>
        /// Carries the UdpClient and endpoint through BeginReceive so that ReceiveCallback can
        /// finish the receive and re-arm it.
        /// </summary>
        private class UdpState
        {
            #region Public Fields

            public IPEndPoint e;

            public UdpClient u;

            #endregion
        }

        private void TCPReceive()
        {
            // Listens on port 3804 on all addresses. Stop may stop this listener and set it to
            // null from another thread.
            listener = new TcpListener(IPAddress.Any, _PORT);

            try
            {
                listener.Start();

                // bytes takes each 1024-byte chunk, and buffer holds up to 8192 bytes of the
                // assembled message for both parsers.
                Byte[] bytes = new Byte[BUFFERSIZE];
                byte[] buffer = new byte[8192];

                while (_Running)
                {
                    try
                    {
                        // Serves one connection at a time: accept, read one message, parse it and
                        // close.
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            _Log.addDebugLogEvent("Log_HiQNet_TCPReceive", "Client connection Accepted");

                            using (Socket socket = client.Client)
                            {
                                NetworkStream clientStream = client.GetStream();

                                try
                                {
                                    #region Read Data From Socket

                                    using (MemoryStream MS = new MemoryStream())
                                    {
                                        int count = BUFFERSIZE;

                                        // For example, 1500 bytes arrive as 1024 + 476, and the
                                        // short read ends the loop. A message of exactly 1024
                                        // bytes causes one more Read, which waits for more data or
                                        // returns 0 when the peer closes.
                                        while (count == BUFFERSIZE) //continue to read the buffer until it has less than BUFFERSIZE which is 1024
                                        {
                                            Thread.Sleep(BUFFERSLEEP);
                                            clientStream.Flush();
                                            count = clientStream.Read(bytes, 0, BUFFERSIZE);
                                            MS.Write(bytes, 0, count);
                                        }
                                        MS.Flush();
                                        MS.Position = 0;
                                        // Only the first 8192 bytes are copied into buffer;
                                        // anything beyond that is dropped.
                                        MS.Read(buffer, 0, buffer.Length);
                                    }

                                    _Log.addDebugLogEvent("Log_HiQNet_TCPReceive", "got a new command");

                                    // Every message goes to the core-library parser first; the
                                    // older parse below also runs when the first byte is 2.
                                    ParseCoreMessage(buffer);

                                    if (buffer[0] == 2)
                                    {


                                        _Log.addDebugLogEvent("Log_HiQNet_TCPReceive", "got a new HiQnet Command");
                                        HiQNetMessage Msg = new HiQNetMessage(buffer);
                                        _Log.addDebugLogEvent("Log_HiQNet_TCPReceive", Msg._MESSAGE_ID[0].ToString() + Msg._MESSAGE_ID[1].ToString());
                                        //check to see if it is a MultiSVSet - ID[0] = 0x01, id[1]=0x01
                                        if (Msg._MESSAGE_ID[0] == 1 && Msg._MESSAGE_ID[1] == 1)
                                        {
                                            _Log.addDebugLogEvent("Log_HiQNet_TCPReceive", "got a MultiSVSet HiQnet command");
                                            try
                                            {
                                                //combine the HiQNet address from the bytes
                                                string HiQ1 = int.Parse(Msg._SOURCE_ADDRESS[0].ToString()).ToString("X");
                                                if (HiQ1.Length < 2)
                                                {
                                                    HiQ1 = "0" + HiQ1;
                                                }
                                                string HiQ2 = int.Parse(Msg._SOURCE_ADDRESS[1].ToString()).ToString("X");
                                                if (HiQ2.Length < 2)
                                                {
                                                    HiQ2 = "0" + HiQ2;
                                                }
                                                string HiQNetAddress = HiQ1 + HiQ2;

                                                string countHigh = int.Parse(Msg._PAYLOAD[0].ToString()).ToString("X");
                                                if (countHigh.Length < 2)
                                                {
                                                    countHigh = "0" + countHigh;
                                                }
                                                string countLow = int.Parse(Msg._PAYLOAD[1].ToString()).ToString("X");
                                                if (countLow.Length < 2)
                                                {
                                                    countLow = "0" + countLow;
                                                }
                                                // Same layout as ParseMessage: the count is in
                                                // payload bytes 0–1, then 13-byte records with the
                                                // id at offset+6..7 and the value at offset+9..12.
                                                int NumberOfParams = int.Parse(countHigh + countLow, System.Globalization.NumberStyles.HexNumber);
                                                _Log.addDebugLogEvent("Log_HiQNet_TCPReceive", "Number of Params: " + NumberOfParams);
                                                for (int i = 0; i < NumberOfParams; i++)
                                                {
                                                    try
                                                    {
                                                        // Record i starts its fields from offset i × 13 + 2,
                                                        // so record 0 reads its id from bytes 6–7 and its
                                                        // value from bytes 9–12.
                                                        int offset = (i * 13) + 2; //start of param set + number of params bytes

                                                        //combine the parameter ids of the incoming message into one string
                                                        string ParamID3 =
                                                            int.Parse(Msg._PAYLOAD[6 + offset].ToString()).ToString(
                                                                "X");
                                                        if (ParamID3.Length < 2)
                                                        {
                                                            ParamID3 = "0" + ParamID3;
                                                        }
                                                        string ParamID4 =
                                                            int.Parse(Msg._PAYLOAD[7 + offset].ToString()).ToString(
                                                                "X");
                                                        if (ParamID4.Length < 2)
                                                        {
                                                            ParamID4 = "0" + ParamID4;
                                                        }
                                                        int ParamID = int.Parse(ParamID3 + ParamID4, System.Globalization.NumberStyles.HexNumber);
                                                        //combine the parameter values of the incoming message into one string
                                                        string Param1 =
                                                            int.Parse(Msg._PAYLOAD[9 + offset].ToString())
                                                               .ToString("X");
                                                        if (Param1.Length < 2)
                                                        {
                                                            Param1 = "0" + Param1;
                                                        }
                                                        string Param2 =
                                                            int.Parse(Msg._PAYLOAD[10 + offset].ToString()).ToString(
                                                                "X");
                                                        if (Param2.Length < 2)
                                                        {
                                                            Param2 = "0" + Param2;
                                                        }
                                                        string Param3 =
                                                            int.Parse(Msg._PAYLOAD[11 + offset].ToString()).ToString(
                                                                "X");
                                                        if (Param3.Length < 2)
                                                        {
                                                            Param3 = "0" + Param3;
                                                        }
                                                        string Param4 =
                                                            int.Parse(Msg._PAYLOAD[12 + offset].ToString()).ToString(
                                                                "X");
                                                        if (Param4.Length < 2)
                                                        {
                                                            Param4 = "0" + Param4;
                                                        }
                                                        int ParamValue = 
                                                            int.Parse(Param1 + Param2 + Param3 + Param4, System.Globalization.NumberStyles.HexNumber);
                                                        _Log.addDebugLogEvent("Log_HiQNet_TCPReceive", "Param: " + ParamID + ", Value: " + ParamValue);

                                                        if (ParamChanged != null)
                                                        {
                                                            // Here the sender is this instance rather than the
                                                            // static singleton reference.
                                                            ParamChanged(this, new ParamChangedEventArgs(HiQNetAddress, ParamID, ParamValue));
                                                        }

                                                    }
                                                    catch (ThreadAbortException)
                                                    {
                                                        return; // because async calls are threads too 
                                                    }
                                                    catch (ThreadInterruptedException)
                                                    {
                                                        return; // because async calls are threads too 
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        _Log.addErrorLogEvent("Log_HiQNet_TCPReceive", e.ToString(), "Log_Error_In_TCPRecieve");
                                                    }
                                                }
                                            }
                                            catch (ThreadAbortException)
                                            {
                                                return; // because async calls are threads too 
                                            }
                                            catch (ThreadInterruptedException)
                                            {
                                                return; // because async calls are threads too 
                                            }
                                            catch (Exception e)
                                            {
                                                _Log.addErrorLogEvent("Log_HiQNet_TCPReceive", e.ToString(), "Log_Error_In_TCPRecieve");
                                            }
                                        }

                                    }

                                    #endregion

                                    // Fresh chunk array for the next connection.
                                    bytes = null;
                                    bytes = new byte[BUFFERSIZE];
                                }
                                finally
                                {
                                    clientStream.Close();
                                }
                            }
                            _Log.addDebugLogEvent("Log_HiQNet_TCPReceive", "Client connection closed");
                            client.Close();
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        return; // because async calls are threads too 
                    }
                    catch (ThreadInterruptedException)
                    {
                        return; // because async calls are threads too 
                    }
                    catch (Exception e)
                    {
                        _Log.addErrorLogEvent("Log_HiQNet_TCPReceive", e.ToString(), "Log_Error_In_TCPRecieve");
                    }

                }
            }
            catch (ThreadAbortException)
            {
                return; // because async calls are threads too 
            }
            catch (ThreadInterruptedException)
            {
                return; // because async calls are threads too 
            }
            catch (Exception e)
            {
                _Log.addErrorLogEvent("Log_HiQNet_TCPReceive", e.ToString(), "Log_Error_In_TCPRecieve");
            }
            finally
            {
                if (listener != null)
                {
                    listener.Stop();
                    listener = null;
                }
            }
        }

        public string GetDeviceNodeAddress(string ip)
        {
            // Returns the first 4 characters of the cached address (the node), or an empty string
            // for an unknown IP.
            if (!m_HQDevicesCache.ContainsKey(ip))
            {
                return string.Empty;
            }
            return m_HQDevicesCache[ip].m_HiQNetAddress.Substring(0, 4);
        }

        /// <summary>
        /// Asks a cached device for its virtual device list, using the caller's flags and the
        /// server's sequence number, and sends over TCP through SendBytesAsync. Errors are only
        /// printed to the console. A GetVDList reply received by TCPReceive or ReceiveCallback is
        /// what raises DeviceTypeChanged.
        /// </summary>
        public void SendGetVDList(string ip, string flags)
        {
            if (m_HQDevicesCache.ContainsKey(ip))
            {
                string destinationHiQNetAddress = m_HQDevicesCache[ip].m_HiQNetAddress;

                try
                {
                    HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress, destinationHiQNetAddress, __GETVDLIST, flags, "00", m_ServerHQD.m_SequenceNumber.ToString("D4"));
                    HQGetVDList l = new HQGetVDList(new byte[] { 0x0, 0x2, 0x0, 0x0 });
                    hqm._objPAYLOAD = l;
                    hqm._PAYLOAD = l.ToByteArray();
                    byte[] sendbytes = hqm.ToByteArray();

                    SendBytesAsync(ip, sendbytes);

                }
                catch (ThreadInterruptedException)
                {
                    return;
                }
                catch (ThreadAbortException)
                {
                    return;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);

                }

            }
        }

        /// <summary>
        /// Sends a discovery message to HiqnetServer.DiscoBroadcaster.BroadcastAddress every 30
        /// seconds while _Running is set, with flags 0000 and destination node FFFF. Other
        /// exceptions are ignored and the loop continues. Because of the 30-second sleep,
        /// StopController's 100 ms join usually ends in Abort.
        /// </summary>
        private void BroadcastDisco()
        {
            while (_Running)
            {
                try
                {
                    SendDiscoInfo(HiQnetServer.DiscoBroadcaster.BroadcastAddress, __DISCOINFO, "FFFF");

                    Thread.Sleep(30 * 1000);
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch (ThreadInterruptedException)
                {
                    break;
                }
                catch
                {
                }
            }
        }

        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                UdpClient u = ((UdpState)ar.AsyncState).u;
                IPEndPoint e = ((UdpState)ar.AsyncState).e;

                // e is overwritten with the sender's endpoint.
                Byte[] receiveBytes = u.EndReceive(ar, ref e);

                // This host's addresses are resolved once and reused for every later datagram.
                if (ipHostEntry == null)
                {
                    ipHostEntry = Dns.GetHostEntry(Dns.GetHostName());
                }

                bool sentByMe = false;
                bool sentBymyRange = false;
                if (ipHostEntry != null)
                {
                    foreach (IPAddress ipa in ipHostEntry.AddressList)
                    {
                        try
                        {
                            if (e.Address.ToString() == ipa.ToString())
                            {
                                sentByMe = true;
                                break;
                            }
                            else
                            {
                                string broadcastIP = e.Address.ToString().Split('.')[0];
                                if (broadcastIP == ipa.ToString().Split('.')[0])
                                {
                                    sentBymyRange = true;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                if (!sentByMe)
                {
                    if (sentBymyRange)
                    {
                        // Stays true unless the core-library parse handled the payload. A null or
                        // unknown payload, or a parse exception, sends the datagram on to the
                        // older parser below.
                        bool triedObject = true;
                        try
                        {
                            var Msg = new EvdeRex.HiQNet.Core.HiQNetMessage(receiveBytes);

                            if (Msg.Payload != null)
                            {
                                if (Msg.Payload is RequestLogInfo)
                                {
                                    RequestLogInfo rli = Msg.Payload as RequestLogInfo;

                                    foreach (EventLogInfo eli in rli.EventLogInfos)
                                    {
                                        // Event ids 35 and 33 report channel 1, and 36 and 34
                                        // report channel 2, as pilot tone above threshold
                                        // (ShortFault) or below threshold (GroundFault). Any other
                                        // id is ignored.
                                        switch (eli.EventId.Value)
                                        {
                                            case 35:
                                                PRILALIO.Events.PRILALIOEvents.OnEndOfLineFailure(e.Address.ToString(), 1, false, USPCN4Event.Channel1PilotToneAboveThreshold, GPZDisplayState.ShortFault);
                                                break;
                                            case 33:
                                                PRILALIO.Events.PRILALIOEvents.OnEndOfLineFailure(e.Address.ToString(), 1, false, USPCN4Event.Channel1PilotToneBelowThreshold, GPZDisplayState.GroundFault);
                                                break;
                                            case 36:
                                                PRILALIO.Events.PRILALIOEvents.OnEndOfLineFailure(e.Address.ToString(), 2, false, USPCN4Event.Channel2PilotToneAboveThreshold, GPZDisplayState.ShortFault);
                                                break;
                                            case 34:
                                                PRILALIO.Events.PRILALIOEvents.OnEndOfLineFailure(e.Address.ToString(), 2, false, USPCN4Event.Channel2PilotToneBelowThreshold, GPZDisplayState.GroundFault);
                                                break;    
                                        }
                                    }

                                    triedObject = false;
                                }
                                else
                                {
                                    if (Msg.Payload is GetVDList)
                                    {
                                        try
                                        {
                                            _Log.addDebugLogEvent("received get vdlist");
                                            // Same device-type mapping as ParseCoreMessage: 124
                                            // maps to DSP, 135 to Amplifier, 308 to GPZ and
                                            // anything else to Other. The event is raised only
                                            // when the mapped type differs from the cached one.
                                            GetVDList vd = Msg.Payload as GetVDList;
                                            string nodeAddress = Msg.SourceAddress.GetNodeAddress().ByteArrayToHexString(false);
                                            if (vd.Devices.Count > 0)
                                            {
                                                ushort classid = vd.Devices[0].ClassId.Value;
                                                _Log.addDebugLogEvent("received get vdlist from classid" + classid.ToString());
                                                var devices = m_HQDevicesCache.Where(d => d.Value.m_HiQNetAddress.Substring(0, 4) == nodeAddress);
                                                if (devices.Any())
                                                {
                                                    var device = devices.First();

                                                    //determine the device type
                                                    switch (classid)
                                                    {
                                                        case 124:
                                                            if (device.Value.DeviceType != DeviceTypeEnum.DSP)
                                                            {
                                                                if (DeviceTypeChanged != null)
                                                                {
                                                                    _Log.addDebugLogEvent("device change event to dsp");
                                                                    DeviceTypeChanged(null, new NewDeviceEventArgs(device.Key, device.Value.m_MAC, DeviceTypeEnum.DSP));
                                                                }
                                                            }
                                                            break;
                                                        case 135:
                                                            if (device.Value.DeviceType != DeviceTypeEnum.Amplifier)
                                                            {
                                                                if (DeviceTypeChanged != null)
                                                                {
                                                                    _Log.addDebugLogEvent("device change event to amplifier");
                                                                    DeviceTypeChanged(null, new NewDeviceEventArgs(device.Key, device.Value.m_MAC, DeviceTypeEnum.Amplifier));
                                                                }
                                                            }
                                                            break;
                                                        case 308:
                                                            if (device.Value.DeviceType != DeviceTypeEnum.GPZ)
                                                            {
                                                                if (DeviceTypeChanged != null)
                                                                {
                                                                    _Log.addDebugLogEvent("device change event to gpz");
                                                                    DeviceTypeChanged(null, new NewDeviceEventArgs(device.Key, device.Value.m_MAC, DeviceTypeEnum.GPZ));
                                                                }
                                                            }
                                                            break;
                                                        default:
                                                            if (device.Value.DeviceType != DeviceTypeEnum.Other)
                                                            {
                                                                if (DeviceTypeChanged != null)
                                                                {
                                                                    _Log.addDebugLogEvent("device change event to other");
                                                                    DeviceTypeChanged(null, new NewDeviceEventArgs(device.Key, device.Value.m_MAC, DeviceTypeEnum.Other));
                                                                }
                                                            }
                                                            break;
                                                    }
                                                }
                                            }
                                            triedObject = false;
                                        }
                                        catch
                                        {
                                            _Log.addErrorLogEvent("Error parsing GetVDList", "", "ReceiveCallback");
                                        }
                                    }
                                    else
                                    {
                                        if (Msg.Payload is DiscoInfo)
                                        {
                                            DiscoInfo di = Msg.Payload as DiscoInfo;
                                            string IP = di.NetworkInfo.IpAddress.Value;
                                            string Mac = di.NetworkInfo.MacAddress.Value;
                                            string SN = di.SerialNumber.Value;
                                            string Subnet = di.NetworkInfo.SubnetMask.Value;
                                            string Gateway = di.NetworkInfo.Gateway.Value;
                                            bool DHCP = di.NetworkInfo.Dhcp.Value;
                                            // The node is formatted as 4 uppercase hex digits and
                                            // padded with eight zeros, so node 4178 becomes 1052
                                            // and then 105200000000.
                                            string HQN = di.HiQNetNode.Value.ToString("X4");
                                            AddDevice(IP, SN, HQN + "00000000", Mac.ToUpper(), DHCP, Subnet, Gateway);
                                            // When the Information flag is clear, the server
                                            // answers the sender's IP with its own discovery
                                            // message, using flags 0004.
                                            if ((Msg.FlagsField.Information == false))
                                            {
                                                SendDiscoInfo(IP, "0004", HQN);
                                            }
                                            triedObject = false;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            _Log.addErrorLogEvent("Error receiving UDP message", "", "");
                        }

                        try
                        {
                            // Fallback parse with the older message classes; its failures are
                            // ignored silently.
                            if (triedObject)
                            {
                                //try and parse on the 'old fashioned way
                                HiQNetMessage DataObject = new HiQNetMessage(receiveBytes);

                                //DetermineDeviceType
                                if (DataObject._objPAYLOAD.GetType() == typeof (HQGetVDList))
                                {
                                    _Log.addDebugLogEvent("getvdlist is coming the old way");
                                    foreach (var device in m_HQDevicesCache)
                                    {
                                        // Each cached address's first two hex pairs are compared
                                        // with the two source address bytes, so 1052… gives 0x10
                                        // and 0x52.
                                        var nodeB1 = byte.Parse(int.Parse(device.Value.m_HiQNetAddress.Substring(0, 2), System.Globalization.NumberStyles.HexNumber).ToString());
                                        var nodeB2 = byte.Parse(int.Parse(device.Value.m_HiQNetAddress.Substring(2, 2), System.Globalization.NumberStyles.HexNumber).ToString());
                                        if (nodeB1 == DataObject._SOURCE_ADDRESS[0] && nodeB2 == DataObject._SOURCE_ADDRESS[1])
                                        {
                                            // Answers a GetVDList from a known device with the
                                            // server's own GetVDList, sent over TCP with flags
                                            // 0004.
                                            SendGetVDList(device.Key, "0004", device.Value.m_HiQNetAddress.Substring(0, 4));
                                        }
                                    }
                                }

                                if (DataObject._objPAYLOAD.GetType() == typeof (HQGetAttributes))
                                {
                                    foreach (var device in m_HQDevicesCache)
                                    {
                                        var nodeB1 = byte.Parse(int.Parse(device.Value.m_HiQNetAddress.Substring(0, 2), System.Globalization.NumberStyles.HexNumber).ToString());
                                        var nodeB2 = byte.Parse(int.Parse(device.Value.m_HiQNetAddress.Substring(2, 2), System.Globalization.NumberStyles.HexNumber).ToString());
                                        if (nodeB1 == DataObject._SOURCE_ADDRESS[0] && nodeB2 == DataObject._SOURCE_ADDRESS[1])
                                        {
                                            // The last payload byte chooses the reply: 0x4 selects
                                            // ToByteArray1 and anything else ToByteArray2. The
                                            // reply is sent by UDP to node + 00000004.
                                            if (DataObject._PAYLOAD[DataObject._PAYLOAD.Length - 1] == 0x4)
                                            {
                                                SendGetAttributes1(device.Key, "0004", device.Value.m_HiQNetAddress.Substring(0, 4));
                                            }
                                            else
                                            {
                                                SendGetAttributes2(device.Key, "0004", device.Value.m_HiQNetAddress.Substring(0, 4));
                                            }
                                        }
                                    }
                                }
                                //check to see if it is a MultiSVSet - ID[0] = 0x01, id[1]=0x01
                                else if (DataObject._MESSAGE_ID[0] == 1 && DataObject._MESSAGE_ID[1] == 1)
                                {
                                    // Reached only when the payload was not a GetAttributes and
                                    // the message id bytes are 0x01 0x01. The record layout
                                    // matches ParseMessage, and each record is parsed and reported
                                    // separately.
                                    try
                                    {
                                        //combine the HiQNet address from the bytes
                                        string HiQ1 = int.Parse(DataObject._SOURCE_ADDRESS[0].ToString()).ToString("X");
                                        if (HiQ1.Length < 2)
                                        {
                                            HiQ1 = "0" + HiQ1;
                                        }
                                        string HiQ2 = int.Parse(DataObject._SOURCE_ADDRESS[1].ToString()).ToString("X");
                                        if (HiQ2.Length < 2)
                                        {
                                            HiQ2 = "0" + HiQ2;
                                        }
                                        string HiQNetAddress = HiQ1 + HiQ2;

                                        string countHigh = int.Parse(DataObject._PAYLOAD[0].ToString()).ToString("X");
                                        if (countHigh.Length < 2)
                                        {
                                            countHigh = "0" + countHigh;
                                        }
                                        string countLow = int.Parse(DataObject._PAYLOAD[1].ToString()).ToString("X");
                                        if (countLow.Length < 2)
                                        {
                                            countLow = "0" + countLow;
                                        }
                                        int NumberOfParams = int.Parse(countHigh + countLow, System.Globalization.NumberStyles.HexNumber);

                                        for (int i = 0; i < NumberOfParams; i++)
                                        {
                                            try
                                            {
                                                int offset = (i * 13) + 2; //start of param set + number of params bytes

                                                //combine the parameter ids of the incoming message into one string
                                                string ParamID3 =
                                                    int.Parse(DataObject._PAYLOAD[6 + offset].ToString()).ToString(
                                                        "X");
                                                if (ParamID3.Length < 2)
                                                {
                                                    ParamID3 = "0" + ParamID3;
                                                }
                                                string ParamID4 =
                                                    int.Parse(DataObject._PAYLOAD[7 + offset].ToString()).ToString(
                                                        "X");
                                                if (ParamID4.Length < 2)
                                                {
                                                    ParamID4 = "0" + ParamID4;
                                                }
                                                int ParamID = int.Parse(ParamID3 + ParamID4,
                                                    System.Globalization.NumberStyles.HexNumber);
                                                //combine the parameter values of the incoming message into one string
                                                string Param1 =
                                                    int.Parse(DataObject._PAYLOAD[9 + offset].ToString()).ToString(
                                                        "X");
                                                if (Param1.Length < 2)
                                                {
                                                    Param1 = "0" + Param1;
                                                }
                                                string Param2 =
                                                    int.Parse(DataObject._PAYLOAD[10 + offset].ToString()).ToString(
                                                        "X");
                                                if (Param2.Length < 2)
                                                {
                                                    Param2 = "0" + Param2;
                                                }
                                                string Param3 =
                                                    int.Parse(DataObject._PAYLOAD[11 + offset].ToString()).ToString(
                                                        "X");
                                                if (Param3.Length < 2)
                                                {
                                                    Param3 = "0" + Param3;
                                                }
                                                string Param4 =
                                                    int.Parse(DataObject._PAYLOAD[12 + offset].ToString()).ToString(
                                                        "X");
                                                if (Param4.Length < 2)
                                                {
                                                    Param4 = "0" + Param4;
                                                }
                                                int ParamValue = 
                                                    int.Parse(Param1 + Param2 + Param3 + Param4, System.Globalization.NumberStyles.HexNumber);
                                                if (ParamChanged != null)
                                                {
                                                    ParamChanged(this, new ParamChangedEventArgs(HiQNetAddress, ParamID, ParamValue));
                                                }
                                            }
                                            catch (ThreadAbortException)
                                            {
                                                return; // because async calls are threads too 
                                            }
                                            catch (ThreadInterruptedException)
                                            {
                                                return; // because async calls are threads too 
                                            }
                                            catch (Exception ex1)
                                            {
                                                _Log.addErrorLogEvent("Log_HiQNet_UDPReceive", ex1.ToString(), "Log_Error_In_TCPRecieve");
                                            }
                                        }
                                    }
                                    catch (ThreadAbortException)
                                    {
                                        return; // because async calls are threads too 
                                    }
                                    catch (ThreadInterruptedException)
                                    {
                                        return; // because async calls are threads too 
                                    }
                                    catch (Exception ex2)
                                    {
                                        _Log.addErrorLogEvent("Log_HiQNet_UDPReceive", ex2.ToString(), "Log_Error_In_TCPRecieve");
                                    }
                                }
                            }
                        }
                        catch
                        {
                            //message is just the disco ping from another device
                        }
                    }
                }

                // Re-arms with a fresh state so the next datagram comes back here, as long as
                // _Running is set.
                UdpState uState = new UdpState();
                uState.e = e;
                uState.u = u;

                if (_Running)
                {
                    AsyncCallback Callback = new AsyncCallback(ReceiveCallback);
                    u.BeginReceive(Callback, uState);
                }
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (ThreadInterruptedException)
            {
                return;
            }
            catch (Exception e)
            {
                // On any other error the receive is still re-armed with the original state while
                // _Running is set, so one bad datagram does not stop UDP reception.
                Console.WriteLine(e.Message);
                try
                {
                    if (_Running && ar.AsyncState is UdpState)
                    {
                        ((UdpState)ar.AsyncState).u.BeginReceive(new AsyncCallback(ReceiveCallback), ar.AsyncState);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Binds UDP port 3804 on all interfaces and posts the first BeginReceive, after which
        /// ReceiveCallback keeps the chain going. Exceptions other than abort or interrupt
        /// propagate so that StartController can retry.
        /// </summary>
        private void ReceiveMessages()
        {
            try
            {
                IPEndPoint RemoteEndPoint = new IPEndPoint(IPAddress.Any, _PORT);

                _HQUDP = new UdpClient(RemoteEndPoint);

                UdpState uState = new UdpState();

                uState.e = RemoteEndPoint;
                uState.u = _HQUDP;

                if (_Running)
                {
                    AsyncCallback Callback = new AsyncCallback(ReceiveCallback);

                    _HQUDP.BeginReceive(Callback, uState);
                }

            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (ThreadInterruptedException)
            {
                return;
            }
        }

        private void SendDiscoInfo(string ip, string flags, string destinationhiqnetaddress)
        {
            try
            {
                // Destination is the given node plus eight zeros, for example FFFF for the
                // broadcast. The server's sequence number is used without being incremented.
                HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress,
                                                      destinationhiqnetaddress + "00000000", __DISCOINFO, flags, "00",
                                                      m_ServerHQD.m_SequenceNumber.ToString("D4"));
                HQDiscoInfo l = new HQDiscoInfo();
                l._COST = 1;
                // Node bytes come from the first four hex digits of the server's address, so 0001
                // gives 0x00 and 0x01.
                string _nodeb1 = m_ServerHQD.m_HiQNetAddress.Substring(0, 2);
                string _nodeb2 = m_ServerHQD.m_HiQNetAddress.Substring(2, 2);
                l._HIQNETDEVICE[0] = Byte.Parse(int.Parse(_nodeb1, System.Globalization.NumberStyles.HexNumber).ToString());
                l._HIQNETDEVICE[1] = Byte.Parse(int.Parse(_nodeb2, System.Globalization.NumberStyles.HexNumber).ToString());
                // Fixed keep-alive period and maximum message size bytes, followed by network id
                // 1.
                l._KEEPALIVEPERIOD[0] = 0x1b;
                l._KEEPALIVEPERIOD[1] = 0x58;
                l._MAXMESSAGESIZE[0] = 0;
                l._MAXMESSAGESIZE[1] = 0;
                l._MAXMESSAGESIZE[2] = 0x05;
                l._MAXMESSAGESIZE[3] = 0xdc;
                l._NETWORKID = 1;

                string[] _Devices =
                    m_ServerHQD.m_IP.Split('.');
                HQNetworkInfo ni = new HQNetworkInfo(m_ServerHQD);
                l._objNETWORKINFO = ni;
                l._NETWORKINFO = ni.ToByteArray();

                // The serial number's hex text is packed two digits per byte, so A1B2 gives 0xA1
                // and 0xB2. The 32-digit SN yields 16 bytes and a block length of 16.
                char[] sc = m_ServerHQD.m_SN.ToCharArray();
                l._SERIALNUMBERBLOCKLENGTH = sc.Length / 2;
                l._SERIALNUMBER = new byte[sc.Length / 2];
                int j = 0;
                for (int i = 0; i < sc.Length; i += 2)
                {
                    l._SERIALNUMBER[j] =
                        Byte.Parse(
                            int.Parse(new string(new char[] { sc[i], sc[i + 1] }), System.Globalization.NumberStyles.HexNumber).ToString());
                    j += 1;
                }

                hqm._objPAYLOAD = l;
                hqm._PAYLOAD = l.ToByteArray();
                byte[] sendbytes = hqm.ToByteArray();

                // A new UdpClient is used for each send to port 3804 of ip, which must be a
                // literal address for IPAddress.Parse.
                UdpClient Client = new UdpClient();
                IPEndPoint RemoteEndPoint = new IPEndPoint(IPAddress.Parse(ip), _PORT);
                Client.Send(sendbytes, sendbytes.Length, RemoteEndPoint);

            }
            catch (ThreadInterruptedException)
            {
                return;
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Replies by UDP to the device's object at node + 00000004 with the first attribute
        /// payload form, using the server's sequence number and the given flags.
        /// </summary>
        private void SendGetAttributes1(string ip, string flags, string destinationhiqnetaddress)
        {
            try
            {

                HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress, destinationhiqnetaddress + "00000004", __GETATTRIBUTES, flags, "00", m_ServerHQD.m_SequenceNumber.ToString("D4"));
                HQGetAttributes a = new HQGetAttributes();
                hqm._objPAYLOAD = a;
                hqm._PAYLOAD = a.ToByteArray1();
                byte[] sendbytes = hqm.ToByteArray();

                UdpClient Client = new UdpClient();
                IPEndPoint RemoteEndPoint = new IPEndPoint(IPAddress.Parse(ip), _PORT);
                Client.Send(sendbytes, sendbytes.Length, RemoteEndPoint);



            }
            catch (ThreadInterruptedException)
            {
                return;
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);

            }
        }

        /// <summary>
        /// Same as SendGetAttributes1, but with the second attribute payload form from
        /// ToByteArray2.
        /// </summary>
        private void SendGetAttributes2(string ip, string flags, string destinationhiqnetaddress)
        {
            try
            {
                HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress, destinationhiqnetaddress + "00000004",
                                                      __GETATTRIBUTES, flags, "00",
                                                      m_ServerHQD.m_SequenceNumber.ToString("D4"));
                HQGetAttributes a = new HQGetAttributes();
                hqm._objPAYLOAD = a;
                hqm._PAYLOAD = a.ToByteArray2();
                byte[] sendbytes = hqm.ToByteArray();

                UdpClient Client = new UdpClient();
                IPEndPoint RemoteEndPoint = new IPEndPoint(IPAddress.Parse(ip), _PORT);
                Client.Send(sendbytes, sendbytes.Length, RemoteEndPoint);
            }
            catch (ThreadInterruptedException)
            {
                return;
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Node-based variant that uses node + eight zeros as destination and the same fixed
        /// payload as the public overload. It sends over TCP through SendBytesAsync, so ip must
        /// already be in the device cache or nothing is sent.
        /// </summary>
        private void SendGetVDList(string ip, string flags, string destinationhiqnetaddress)
        {
            try
            {
                HiQNetMessage hqm = new HiQNetMessage(m_ServerHQD.m_HiQNetAddress, destinationhiqnetaddress + "00000000",
                                                      __GETVDLIST, flags, "00",
                                                      m_ServerHQD.m_SequenceNumber.ToString("D4"));
                HQGetVDList l = new HQGetVDList(new byte[] { 0x0, 0x2, 0x0, 0x0 });
                hqm._objPAYLOAD = l;
                hqm._PAYLOAD = l.ToByteArray();
                byte[] sendbytes = hqm.ToByteArray();

                SendBytesAsync(ip, sendbytes);

            }
            catch (ThreadInterruptedException)
            {
                return;
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);

            }
        }

        #endregion
    }
}
