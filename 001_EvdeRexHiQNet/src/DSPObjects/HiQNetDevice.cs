/*
 * Represents one HiQnet device by its network identity, kept as strings, and converts that
 * identity to and from DiscoInfo. Connect opens a TCP connection to IPAddress on the standard
 * HiQnet port and sends a Hello carrying a session number. It then starts an asynchronous read
 * into a ReceiveState buffer with ProcessMessage as the callback. SendMessage writes over the
 * connection Connect made, so Connect must run first.
 */
using System;
using System.Net.Sockets;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.Payloads;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.DataTypes.Custom;

namespace EvdeRex.HiQNet.DSPObjects
{
    /// <summary>
    /// Mimics a HiQnet device 
    /// </summary>
    public class HiQNetDevice
    {
        private TcpClient _connection;
        /// <summary>
        /// Zero means no session number has been chosen yet. Connect only draws a new one while it
        /// is zero, so reconnecting reuses the same number.
        /// </summary>
        private UWORD _sessionNumber;
        /// <summary>
        /// Cache behind DeviceName; once it is non-empty, Attributes is no longer consulted.
        /// </summary>
        private string _deviceName;

        /// <summary>
        /// Initializes a new instance of the <see cref="HiQNetDevice"/> class.
        /// </summary>
        public HiQNetDevice()
        {
            _sessionNumber = new UWORD(0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HiQNetDevice"/> class.
        /// </summary>
        public HiQNetDevice(string ip, string sn, string hiqnetaddress, string mac, bool dhcp, string subnet, string gateway, string configuration = "00")
        {
            IPAddress = ip;
            SerialNumber = sn;
            HiQnetAddress = hiqnetaddress;
            MACAddress = mac;
            DHCP = dhcp;
            SubnetMask = subnet;
            Gateway = gateway;
            Configuration = configuration;
            _sessionNumber = new UWORD(0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HiQNetDevice"/> class.
        /// </summary>
        public HiQNetDevice(DiscoInfo disco)
        {
            IPAddress = disco.NetworkInfo.IpAddress.Value;
            SerialNumber = disco.SerialNumber.Value;
            // The node address is kept as hex text of its bytes, the form ToDiscoInfo turns back
            // into a UWORD.
            HiQnetAddress = disco.HiQNetNode.GetBytes().ByteArrayToHexString();
            MACAddress = disco.NetworkInfo.MacAddress.Value;
            DHCP = disco.NetworkInfo.Dhcp.Value;
            SubnetMask = disco.NetworkInfo.SubnetMask.Value;
            Gateway = disco.NetworkInfo.Gateway.Value;
            // Configuration is set empty here, unlike the "00" default of the other constructor.
            Configuration = string.Empty;
            _sessionNumber = new UWORD(0);
        }

        #region Properties

        public string DeviceName
        {
            get
            {
                // When no name is cached, it is taken from the attribute whose id is 0x0001 and
                // read as ASCII if that attribute holds a BLOCK or STRING. Any other type, or no
                // such attribute, leaves the name unset, and the lookup runs again on the next
                // read.
                if (string.IsNullOrEmpty(_deviceName))
                {
                    if (Attributes != null)
                    {
                        AttributeInformation attrResult = Attributes.Where(a => a.AttributeId.Value == 0x0001).FirstOrDefault();

                        if (attrResult != null)
                        {
                            if (attrResult.DataType == DataTypeEnum.BLOCK)
                            {
                                _deviceName = attrResult.GetValue<BLOCK>().AsciiValue;
                            }
                            else if (attrResult.DataType == DataTypeEnum.STRING)
                            {
                                _deviceName = attrResult.GetValue<STRING>().AsciiValue;
                            }
                        }
                    }
                }

                return _deviceName;
            }

            set
            {
                _deviceName = value;  
            }
        }
        public string IPAddress { get; set; }
        public string SerialNumber { get; set; }
        public string HiQnetAddress { get; set; }
        public string MACAddress { get; set; }
        public bool DHCP { get; set; }
        public string SubnetMask { get; set; }
        public string Gateway { get; set; }
        public int SequenceNumber { get; set; }
        public string Configuration { get; set; }

        #region Added for fileTransfer
#pragma warning disable 1591

        /// <summary>
        /// XmlSerializer skips this list, so a device read back from XML has null Attributes, and
        /// DeviceName keeps whatever value was stored for it.
        /// </summary>
        [XmlIgnore]
        public List<AttributeInformation> Attributes { get; set; }

#pragma warning restore 1591
        #endregion Added for fileTransfer

        #endregion Properties

        #region Methods

        public DiscoInfo ToDiscoInfo()
        {
            DiscoInfo disco = new DiscoInfo();

            disco.NetworkInfo.IpAddress = new IPADDRESS(IPAddress);
            disco.SerialNumber = new BLOCK(SerialNumber);
            disco.HiQNetNode = new UWORD(HiQnetAddress.HexStringToByteArray());
            disco.NetworkInfo.MacAddress = new MACADDRESS(MACAddress);
            disco.NetworkInfo.Dhcp = new DHCP(DHCP);
            disco.NetworkInfo.SubnetMask = new IPADDRESS(SubnetMask);
            disco.NetworkInfo.Gateway = new IPADDRESS(Gateway);
            // These four fields are fixed values rather than the device's own properties.
            // NetworkId 1 selects the 19-byte layout that NetworkInformation reads and writes.
            disco.KeepAlivePeriod = new UWORD(new byte[] { 0x1B, 0x58 });
            disco.MaxMessageSize = new ULONG(new byte[] { 0x00, 0x00, 0x05, 0xDC });
            disco.NetworkId = new UBYTE(0x01);
            disco.Cost = new UBYTE(0x01);

            return disco;
        }

        #endregion Methods

        /// <summary>
        /// Writes only when the connection reports Connected, and returns true either way.
        /// _connection is null until Connect has run.
        /// </summary>
        public bool SendMessage(HiQNetMessage msg)
        {
            if (_connection.Connected)
            {
                NetworkStream stream = _connection.GetStream();
                byte[] msgArray = msg.GetBytes();

                stream.Write(msgArray, 0, msgArray.Length);
                stream.Flush();
            }

            return true;
        }

        public bool Connect()
        {
            try
            {
                // Any earlier connection is closed first, so each call starts with a new
                // TcpClient.
                if (_connection != null)
                {
                    _connection.Close();
                    _connection = null;
                }

                _connection = new TcpClient();

                IAsyncResult iAsyncResult = _connection.BeginConnect(IPAddress, HiQNetConstants.HiQNetStandardPort, null, null);

                System.Threading.ManualResetEvent wait = (System.Threading.ManualResetEvent)iAsyncResult.AsyncWaitHandle;

                // The connect gets at most 500 ms. Success is judged only by Connected below, so a
                // connect still pending at the timeout counts as a failure.
                if (!wait.WaitOne((500), false))
                {
                    wait.Set();
                }

                if (_connection.Connected)
                {
                    HiQNetMessage helloMsg = new HiQNetMessage();

                    Hello helloPayload = new Hello();

                    // Up to ten random draws are made while the value is zero; if all of them are
                    // zero a fixed non-zero value is used, so the Hello never carries session 0.
                    for (int i = 0; (_sessionNumber.Value == 0 && i < 10); i++)
                    {
                        _sessionNumber = UWORD.GenerateRandom();
                    }

                    if (_sessionNumber.Value == 0)
                    {
                        _sessionNumber = new UWORD(new byte[] { 0x06, 0x42 });
                    }

                    helloPayload.SessionNumber = _sessionNumber;
                    helloPayload.FlagMask = new UWORD(new byte[] { 0x01, 0xFF });
                    helloMsg.Payload = helloPayload;

                    SendMessage(helloMsg);

                    NetworkStream stream = _connection.GetStream();
                    ReceiveState state = new ReceiveState();
                    // Reading starts only after the Hello has been written. The ReceiveState
                    // object is passed as the async state, so the callback receives the same
                    // buffer.
                    stream.BeginRead(state.Buffer, 0, state.Buffer.Length, ProcessMessage, state);

                }
            }
            catch (Exception ex)
            {
                // Any exception while connecting or sending the Hello is reported as false.
                return false;
            }

            return _connection.Connected;
        }

        private void ProcessMessage(IAsyncResult ar)
        {
            NetworkStream stream = null;

            ReceiveState state = (ReceiveState)ar.AsyncState;

            try
            {
            }
            finally
            {
                try
                {
                    if (stream != null)
                    {
                        stream.BeginRead(state.Buffer, 0, state.Buffer.Length, ProcessMessage, state);
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }
    }

    internal class ReceiveState
    {
        /// <summary>
        /// 4 KiB buffer that one BeginRead call fills.
        /// </summary>
        public byte[] Buffer = new byte[1024 * 4];
    }
}
