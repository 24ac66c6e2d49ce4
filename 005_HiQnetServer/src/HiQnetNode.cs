/*
 * Runs a process-wide HiQnet node: one shared instance builds a HiQNetDevice describing this
 * machine, then on Start optionally opens the UDP listener and discovery broadcaster and creates
 * an event bus with two message handlers. Start must succeed before RegisterGlobalMessageHandler,
 * since the event bus exists only after it. Sending, manual connections and timeout clean-up all
 * go through the shared HiQnetDeviceCache. Stop clears the running flag, stops every component
 * that was created, unhooks the timeout handler and disconnects every cached device.
 */
using System;
using System.Linq;
using EvdeRex.Core;
using EvdeRex.Core.Interfaces;

using EvdeRex.HiQNet.DSPObjects;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.Payloads;
using System.Net.NetworkInformation;
using HiQnetServer.Handlers;
using HiQnetServer.Interfaces;
using HiQnetServer.Exceptions;
using HiQnetServer.Events;


namespace HiQnetServer
{
    public class HiQnetNode : IDisposable
    {
        //private fields
        
        #region private fields
        private HiQnetTcpListener _tcpListener;
        private HiQnetUdpListener _udpListener;
        private DiscoBroadcaster _discoBroadcaster;
        private HiQnetEventBus _eventBus;
        private HiQNetDevice _server;
        /// <summary>
        /// Starts as a NullLogger so logging never hits null before Start supplies a logger.
        /// </summary>
        private ILogger _logger = new NullLogger();
        private bool _disco;
        private bool _running;

        #endregion

        //singleton implementation straight from MSDN
        #region Singleton Impl.
        private static readonly HiQnetNode _instance;
        
        /// <summary>
        /// The static constructor runs once, before the type is first used, so Instance always
        /// returns the same object; the private constructor keeps other code from making more.
        /// </summary>
        static HiQnetNode()
        {
            _instance = new HiQnetNode();
            
        }

        private HiQnetNode()
        {
            
        }

        public static HiQnetNode Instance
        {
            get
            {
                return _instance;
            }
        }
        #endregion

        #region public properties
        public HiQNetDevice Server
        {
            get { return _server; }
        }

        public bool Running
        {
            get { return _running; }
        }
        

        #endregion
        #region private helper methods
        /// <summary>
        /// Takes the address data from the first interface that is up: its MAC, its first gateway,
        /// and its first unicast address that is not IPv6 link-local together with that address's
        /// IPv4 mask. Any exception in the outer block is swallowed, so the device is built from
        /// whatever values were set before the failure.
        /// </summary>
        private HiQNetDevice BuildServerInformation()
        {
            string ip = String.Empty;
            string submask = String.Empty;
            string gateway = String.Empty;
            string mac = String.Empty;
            string hiqadress = "00000000000000000000000000000000";
            string shorthashcode = "";

            try
            {
                foreach (NetworkInterface nif in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nif.OperationalStatus == OperationalStatus.Up)
                    {
                        mac = nif.GetPhysicalAddress().ToString();

                        Console.WriteLine("Gateways:");
                        foreach (GatewayIPAddressInformation gip in nif.GetIPProperties().GatewayAddresses)
                        {
                            gateway = gip.Address.ToString();
                            break;
                        }
                        

                        Console.WriteLine("IP Addresses:");
                        foreach (UnicastIPAddressInformation ip1 in nif.GetIPProperties().UnicastAddresses)
                        {
                            Console.WriteLine("\t{0} / {1}", ip1.Address, ip1.IPv4Mask);
                            if (!ip1.Address.IsIPv6LinkLocal)
                            {
                                ip = ip1.Address.ToString();
                                submask =  ip1.IPv4Mask.ToString();
                                break;
                            }
                        }
                        break;
                    }
                }

                //Hiqnet address is the MAC Address right-justified and zero-filled
                NetworkInterface[] allIntf;

                try
                {
                    allIntf = NetworkInterface.GetAllNetworkInterfaces();
                    // This replaces the MAC found above with that of the first interface in the
                    // whole list, whatever its status; the earlier value stays only if this lookup
                    // throws.
                    mac = allIntf[0].GetPhysicalAddress().ToString();
                }
                catch
                {
                }

                // A 12-character MAC is padded to 32 characters with 20 leading zeros, so
                // "001122334455" becomes "00000000000000000000001122334455"; any other length
                // resets mac to twelve zeros and leaves hiqadress at its default.
                if (mac.Length == 12)
                {
                    hiqadress = "00000000000000000000" + mac;
                }
                else
                {
                    mac = "000000000000";
                }


                string machineName;

                try
                {
                    // Hyphens, dots, underscores and spaces are stripped before hashing; the fixed
                    // fallback name is used if reading the name throws or leaves nothing.
                    machineName = Environment.MachineName.Replace("-", "").Replace(".", "").Replace("_", "").Replace(" ", "");

                }
                catch
                {
                    machineName = "YourMomisHot";
                }

                if (String.IsNullOrEmpty(machineName))
                {
                    machineName = "YourMomisHot";
                }

                // Math.Abs makes the hash non-negative so its decimal string has no minus sign.
                int hashCode = Math.Abs(machineName.GetHashCode());
                
                var intstring = hashCode.ToString();

                // The short code takes four digits: longer hashes keep their first four (123456789
                // gives "1234") and shorter ones are left-padded with zeros (42 gives "0042"; a
                // four-digit hash is used as is).
                if (intstring.Length > 4)
                {
                    shorthashcode = intstring.Substring(0, 4);
                }
                else
                {
                    for (int i = 0; i < 4 - intstring.Length; i++)
                    {
                        shorthashcode = shorthashcode + "0";
                    }

                    shorthashcode += intstring;
                }


            }
            catch
            {
                //eat it
            }

            return new HiQNetDevice(ip, hiqadress, shorthashcode, mac, false, submask, gateway, "00");
        }

        #endregion
        #region public methods
        

        //set up the udp listener and the discobrodcast
        public bool Start(bool disco, bool autoconnect, ILogger logger)
        {
            #region verify some info

            // A null logger is replaced by a NullLogger, and the same logger goes to the device
            // cache so both log to one place.
            if (logger != null)
            {
                _logger = logger;
            }
            else
            {
                _logger = new NullLogger();
            }

            _disco = disco;

            Routing.HiQnetDeviceCache.Instance.SetLogger(_logger);

            // These two checks throw instead of returning false: no Ethernet interface up raises
            // HiQnetNetworkUnavailableException, and, only in discovery mode, another UDP listener
            // on the standard port raises HiQnetPortUnavailableException.
            if (!IsEthernetNetworkInterfaceUP())
            {
                throw new HiQnetNetworkUnavailableException();
            }

            if (disco && this.PortInUse(HiQNetConstants.HiQNetStandardPort))
            {
                throw new HiQnetPortUnavailableException();
            }
            

            #endregion


            try
            {
                _server = BuildServerInformation();

                Routing.HiQnetDeviceCache.Instance.Autoconnect = autoconnect;

                // The UDP listener and discovery broadcaster exist only in discovery mode; without
                // it the node still gets an event bus but starts no UDP receive or broadcast.
                if (disco)
                {
                    _udpListener = new HiQnetUdpListener(new HiQnetByteParser(), _logger);
                    _discoBroadcaster = new DiscoBroadcaster(_server);

                    _udpListener.Start();
                    _discoBroadcaster.Start();
                }

                _eventBus = new HiQnetEventBus(_logger);
                // Each registration gets a new random Guid, so these two IDs differ on every
                // Start.
                _eventBus.RegisterMessageHandler(new DiscoInfoHandler(), Guid.NewGuid());
                _eventBus.RegisterMessageHandler(new GetVdListHandler(), Guid.NewGuid());
                _eventBus.RegisterToGlobalMessages();

                _running = true;
            }
            catch (Exception ex)
            {
                // Any failure while building or starting components returns false, with _running
                // false and the timeout handler not hooked.
                _running = false;
                return false;
            }

            // The handler is hooked only after success; each successful Start adds one
            // subscription and each Stop removes one, so the two calls should be paired.
            Events.HiQnetServerEvents.HiQnetConnectionTimedOut += new EventHandler<HiQnetConnectionTimedOutEventArgs>(HiQnetServerEvents_HiQnetConnectionTimedOut);

            return true;
        }

        void HiQnetServerEvents_HiQnetConnectionTimedOut(object sender, HiQnetConnectionTimedOutEventArgs e)
        {
            Routing.HiQnetDeviceCache.Instance.RemoveDevice(e.IpAddress);
        }

        public bool Start(bool disco, bool autoconnect)
        {
            return Start(disco, autoconnect, null);
        }
        
        /// <summary>
        /// Only active UDP listeners are checked, so a TCP socket on the same port does not count
        /// as in use.
        /// </summary>
        public bool PortInUse(int port)
        {
            //http://stackoverflow.com/questions/570098/in-c-how-to-check-if-a-tcp-port-is-available

            bool inUse = IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners().Any(p => p.Port == port);
            return inUse;
        }

        public bool IsHiQnetStandardPortAvailable()
        {
            return !PortInUse(HiQNetConstants.HiQNetStandardPort);
        }

        /// <summary>
        /// Only interfaces of type Ethernet count, so a machine connected solely through another
        /// interface type, such as wireless, fails this check.
        /// </summary>
        private bool IsEthernetNetworkInterfaceUP()
        {
            bool success = false;
            foreach (NetworkInterface nif in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nif.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                    nif.OperationalStatus == OperationalStatus.Up)
                {
                    success = true;
                    break;
                }
            }
            return success;
        }

        /// <summary>
        /// Dispose runs before the handler is removed and the cache disconnected; an exception in
        /// any step skips the rest, and the method returns false with _running already cleared.
        /// </summary>
        public bool Stop()
        {
            try
            {
                _running = false;
                Dispose();
                Events.HiQnetServerEvents.HiQnetConnectionTimedOut -= HiQnetServerEvents_HiQnetConnectionTimedOut;
                Routing.HiQnetDeviceCache.Instance.DisconnectAll();
                return true;
            }
            catch
            {
                _running = false;
                return false;
            }
        }

        public void AddManualKeepAliveConnection(HiQNetDevice device)
        {
            Routing.HiQnetDeviceCache.Instance.AddDevice(device);
        }
       

        /// <summary>
        /// Needs a prior successful Start, because _eventBus is null until then.
        /// </summary>
        public bool RegisterGlobalMessageHandler(IMessageHandler handler, Guid id)
        {
            return _eventBus.RegisterMessageHandler(handler, id);
        }

        //sends a message to the ip address
        public bool Send(string ipAddress, byte[] message)
        {
            // Both overloads hand the message to the shared device cache and return its result
            // unchanged.
            return HiQnetServer.Routing.HiQnetDeviceCache.Instance.Send(ipAddress, message);
        }

        //sends a message to the ip address
        public bool Send(string ipAddress, HiQNetMessage message)
        {
            return HiQnetServer.Routing.HiQnetDeviceCache.Instance.Send(ipAddress, message);
        }

        #endregion
        #region IDisposable members
        /// <summary>
        /// Stops each component that exists; the fields are not cleared, so a later Stop or Dispose
        /// calls Stop on the same objects again.
        /// </summary>
        public void Dispose()
        {
            if (_tcpListener != null)
            {
                _tcpListener.Stop();
            }

            if (_discoBroadcaster != null)
            {
                _discoBroadcaster.Stop();
            }

            if (_udpListener != null)
            {
                _udpListener.Stop();
            }

            if (_eventBus != null)
            {
                _eventBus.Dispose();
            }
        }
        #endregion
    }
}
