/*
 * Process-wide registry of HiQnet devices, plus a registry of their open connections, each keyed
 * by IP address string. AddDevice records the first device seen at an IP, raises the
 * device-received event and, when Autoconnect is set, opens a connection through AddConnection.
 * Send, handler registration and device-type lookups go through the connection map. Address,
 * serial, MAC and configuration lookups go through the device map. Lookups for an unknown IP
 * return an empty string, 0, null or Unknown instead of throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using EvdeRex.Core;
using EvdeRex.Core.Interfaces;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.Payloads;
using EvdeRex.HiQNet.DSPObjects;
using EvdeRex.HiQNet.Enums;
using HiQnetServer.Events;
using HiQnetServer.Interfaces;

namespace HiQnetServer.Routing
{
    public class HiQnetDeviceCache
    {
        /// <summary>
        /// Single instance, since the constructor is private.
        /// </summary>
        private static readonly HiQnetDeviceCache _instance = new HiQnetDeviceCache();
        /// <summary>
        /// Static and replaced wholesale by DisconnectAll; an IP may have a device entry without a
        /// connection entry, but AddConnection is only reached for added devices.
        /// </summary>
        private static ConcurrentDictionary<string, HiQnetDeviceConnection> _connections = new ConcurrentDictionary<string, HiQnetDeviceConnection>();
        private static ConcurrentDictionary<string, HiQNetDevice> _devices = new ConcurrentDictionary<string, HiQNetDevice>();

        /// <summary>
        /// Defaults to a NullLogger so logging calls need no null checks; SetLogger keeps that
        /// guarantee by falling back to NullLogger on null.
        /// </summary>
        private ILogger _logger = new NullLogger();

        private HiQnetDeviceCache()
        {
        }

        public static HiQnetDeviceCache Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// When true, each newly added device immediately gets a connection; when false,
        /// connections are only made through explicit AddConnection calls.
        /// </summary>
        public bool Autoconnect { get; set; }

        public void SetLogger(ILogger logger)
        {
            if (logger != null)
            {
                _logger = logger;
            }
            else
            {
                _logger = new NullLogger();
            }
        }

        /// <summary>
        /// Only the first device per IP is kept. A later device at the same IP is ignored entirely,
        /// with no event and no update to the stored record.
        /// </summary>
        public void AddDevice(HiQNetDevice device)
        {
            if (!_devices.ContainsKey(device.IPAddress))
            {
                _devices.TryAdd(device.IPAddress, device);
                HiQnetServerEvents.OnHiQnetDeviceReceived(device);
                if (Autoconnect)
                {
                    AddConnection(device);
                }
            }
        }

        /// <summary>
        /// Connect runs before the connection is stored, so if Connect throws, nothing is added and
        /// a later call can try again.
        /// </summary>
        public void AddConnection(HiQNetDevice device)
        {
            if (!_connections.ContainsKey(device.IPAddress))
            {
                var con = new HiQnetDeviceConnection(HiQnetNode.Instance.Server, device, _logger);
                con.Connect();
                _connections.TryAdd(device.IPAddress, con);
            }
        }

        /// <summary>
        /// Connections are only disposed here. Both maps are then replaced, so rediscovered devices
        /// are treated as new and raise the device-received event again.
        /// </summary>
        public void DisconnectAll()
        {
            _logger.Log(LogLevel.Info, "Disconnecting from all devices");
            foreach (var con in _connections.Values)
            {
                con.Dispose();
            }

            _connections = new ConcurrentDictionary<string, HiQnetDeviceConnection>();
            _devices = new ConcurrentDictionary<string, HiQNetDevice>();
        }

        /// <summary>
        /// Returns false when no connection exists for the IP; otherwise returns the connection's
        /// own send result.
        /// </summary>
        public bool Send(string ipAddress, byte[] message)
        {
            return _connections.ContainsKey(ipAddress) && _connections[ipAddress].Send(message);
        }

        public bool Send(string ipAddress, HiQNetMessage message)
        {
            return _connections.ContainsKey(ipAddress) && _connections[ipAddress].Send(message);
        }

        /// <summary>
        /// Linear scan over all devices. If several share the node address, which IP comes back
        /// depends on dictionary enumeration order. No match yields an empty string.
        /// </summary>
        public string GetIpByNodeAddress(string hiQnetAddress)
        {
            var ip = _devices.Where(d => d.Value.HiQnetAddress == hiQnetAddress).Select(d => d.Key).FirstOrDefault();
            if (ip != null)
                return ip;

            return string.Empty;
        }

        public void SetConfiguration(string ip, string configuration)
        {
            if (_devices.ContainsKey(ip))
            {
                _devices[ip].Configuration = configuration;
            }
        }

        public string GetHiQnetAddressByIp(string ip)
        {
            if (_devices.ContainsKey(ip))
            {
                return _devices[ip].HiQnetAddress;
            }

            return string.Empty;
        }

        /// <summary>
        /// The type is taken from the connection, not from the device record, so a known but
        /// unconnected device reports Unknown.
        /// </summary>
        public HiQnetDeviceType GetDeviceTypeByIp(string ip)
        {
            if (_connections.ContainsKey(ip))
            {
                return _connections[ip].DeviceType;
            }

            return HiQnetDeviceType.Unknown;
        }

        /// <summary>
        /// Requires a device at the IP whose MAC equals the given one, and a connection. For
        /// example, a MAC mismatch yields Unknown even if a connection exists.
        /// </summary>
        public HiQnetDeviceType GetDeviceTypeByIpAndMac(string ip, string mac)
        {
            if (_devices.ContainsKey(ip) && _devices[ip].MACAddress == mac && _connections.ContainsKey(ip))
            {
                return _connections[ip].DeviceType;
            }

            return HiQnetDeviceType.Unknown;
        }

        public string GetSerialNumberByIp(string ip)
        {
            if (_devices.ContainsKey(ip))
            {
                return _devices[ip].SerialNumber;
            }

            return string.Empty;
        }

        public string GetConfigurationByIp(string ip)
        {
            if (_devices.ContainsKey(ip))
            {
                return _devices[ip].Configuration;
            }

            return string.Empty;
        }

        public string GetMacByIp(string ip)
        {
            if (_devices.ContainsKey(ip))
            {
                return _devices[ip].MACAddress;
            }

            return string.Empty;
        }


        /// <summary>
        /// 0 is returned for an unknown IP, which callers cannot tell apart from a real zero.
        /// </summary>
        public int GetSequenceNumberByIp(string ip)
        {
            if (_devices.ContainsKey(ip))
            {
                return _devices[ip].SequenceNumber;
            }

            return 0;
        }

        public bool ConnectionExists(string ip)
        {
            return _connections.ContainsKey(ip);
        }

        /// <summary>
        /// False when there is no connection; otherwise the connection decides whether the id is
        /// accepted.
        /// </summary>
        public bool RegisterMessageHandler(string ip, IMessageHandler handler, Guid id)
        {
            return _connections.ContainsKey(ip) && _connections[ip].RegisterMessageHandler(handler, id);
        }

        public bool DeRegisterMessageHandler(string ip, Guid id)
        {
            return _connections.ContainsKey(ip) && _connections[ip].DeRegisterMessageHandler(id);
        }

        public void DeRegisterAllMessageHandlers(string ip)
        {
            if (_connections.ContainsKey(ip))
            {
                _connections[ip].DeRegisterAllMessageHandlers();
            }
        }

        /// <summary>
        /// Null for an unknown IP; otherwise a DiscoInfo rebuilt from the stored device.
        /// </summary>
        public DiscoInfo GetDiscoInfo(string ip)
        {
            return _devices.ContainsKey(ip) ? _devices[ip].ToDiscoInfo() : null;
        }

        /// <summary>
        /// Returns false when the IP has no device or the device could not be removed. A device
        /// without a connection still counts as success. When a connection exists, it is removed,
        /// disconnected and then disposed.
        /// </summary>
        public bool RemoveDevice(string ip)
        {
            var success = true;

            if (_devices.ContainsKey(ip))
            {
                HiQNetDevice dev = null;
                _devices.TryRemove(ip, out dev);
                if (dev == null)
                {
                    success = false;
                }
                else
                {
                    if (_connections.ContainsKey(ip))
                    {
                        HiQnetDeviceConnection con = null;
                        _connections.TryRemove(ip, out con);

                        if (con == null)
                        {
                            success = false;
                        }
                        else
                        {
                            con.Disconnect();
                            con.Dispose();
                        }
                    }
                }
            }
            else
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Succeeds only when both a device and a connection exist, so the stored address and the
        /// connection's address are changed together.
        /// </summary>
        public bool UpdateNodeAddress(string ipAddress, string newNode)
        {
            var success = false;

            if (_devices.ContainsKey(ipAddress) && _connections.ContainsKey(ipAddress))
            {
                _devices[ipAddress].HiQnetAddress = newNode;
                _connections[ipAddress].UpdateNodeAddress(newNode);
                success = true;
            }
            else
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Returns a snapshot list; later adds or removals are not reflected in it.
        /// </summary>
        public ReadOnlyCollection<HiQNetDevice> GetAllDevices()
        {
            return _devices.Values.ToList().AsReadOnly();
        }
    }

}
