/*
 * Listens for UDP datagrams on one port across every network interface that is up, supports
 * multicast and is not loopback, binding a separate socket to each IPv4 unicast address of those
 * interfaces. Start collects the addresses, wraps each bound socket in a UdpClient and begins an
 * asynchronous receive whose UdpState names that client. ReceiveCallback decodes each datagram as
 * UTF-16 text, raises MessageReceived, then starts the next receive unless the listener is
 * closing. Stop closes and forgets every client; Dispose sets the closing flag first so callbacks
 * stop re-arming. All clients share one endpoint field, which each receive overwrites with the
 * latest sender.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;

using System.Collections.Generic;

namespace PRILALIO.Networking
{
    /// <summary>
    /// Simple UDP listener with auto recovery. Start() begins listening for messages.
    /// </summary>
    public class UDPListener : IDisposable
    {
        private const int DEFAULT_PORT = 16001;
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        private IPEndPoint _ipEP;

        private bool _isStarted = false;
        /// <summary>
        /// Set only by Dispose; once true, ReceiveCallback no longer starts another receive.
        /// </summary>
        private bool _Closing = false;

        public int Port { get; set; }
        public List<string> NetworkCards { get; set; }

        /// <summary>
        /// Server Status
        /// </summary>
        public bool isStarted
        {
            get
            {
                return _isStarted;
            }
        }
        //----------------------------------
        /// <summary>
        /// Return Server Client counts
        /// </summary>
        public int ClientCount
        {
            get
            {
                // Reading the count resets the started flag when no client is open, so Start can
                // run again after every bind failed.
                if (_udpClients.Count == 0)
                    _isStarted = false;

                return _udpClients.Count;
            }
        }
        //----------------------------------
        private List<UdpClient> _udpClients = new List<UdpClient>();
        //----------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="port">port to listen, default = 16001</param>

        public UDPListener(int port = DEFAULT_PORT)
        {
            this.Port = port;
        }

        //----------------------------------
        ~UDPListener()
        {
            // Closes the sockets and sets the closing flag even when the caller never disposes.
            this.Dispose();
        }
        //----------------------------------
        /// <summary>
        /// Stop listener and clear resource.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _Closing = true;
                Stop();
            }
            catch { }
        }
        //----------------------------------
        public void Start()
        {
            this.Start(this.Port);
        }
        //----------------------------------
        /// <summary>
        /// Start UDP Listenter
        /// </summary>
        /// <param name="port">port number, Default = 16001</param>
        public void Start(int port)
        {
            // Calling Start while running does nothing, and the given port is then ignored.
            if (!isStarted)
            {
                // Holds the description of each interface that passed the filter below, even if it
                // has no usable address.
                NetworkCards = new List<string>();
                List<IPAddress> ipaddrs = new List<IPAddress>();

                foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
                {
                    try
                    {
                        if ((n.OperationalStatus != OperationalStatus.Up)
                             || (!n.SupportsMulticast)
                             || (n.NetworkInterfaceType == NetworkInterfaceType.Loopback))
                        {
                            continue;
                        }
                        else
                        {
                            NetworkCards.Add(n.Description);
                        }

                        IPInterfaceProperties adapterProperties = n.GetIPProperties();

                        foreach (IPAddressInformation addr in adapterProperties.UnicastAddresses)
                        {
                            if (!IPAddress.IsLoopback(addr.Address))
                            {
                                // Only IPv4 addresses are kept, because each socket below is
                                // created for InterNetwork.
                                if (addr.Address.AddressFamily == AddressFamily.InterNetworkV6)
                                    continue;

                                ipaddrs.Add(addr.Address);
                            }
                        }
                    }
                    catch { }
                }

                // Shared endpoint passed by reference to EndReceive; after each receive it holds
                // the most recent sender.
                _ipEP = new IPEndPoint(IPAddress.Any, 0);

                foreach (IPAddress ip in ipaddrs)
                {
                    try
                    {
                        Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                        IPEndPoint ipep = new IPEndPoint(ip, port);

                        // Must be set before Bind so other sockets may share this address and
                        // port.
                        sock.ExclusiveAddressUse = false;
                        sock.Bind(ipep);



                        IPEndPoint ipEP = new IPEndPoint(IPAddress.Any, 0);
                        // The client is then given the socket bound above, so datagrams arrive on
                        // that address and port.
                        UdpClient udpClient = new UdpClient(ipEP);
                        udpClient.Client = sock;

                        // Creates a UdpState to store infromation
                        UdpState s = new UdpState();
                        s.ipEP = _ipEP;
                        s.udpClient = udpClient;

                        // Miscellaneous - Delegate AsyncCallback to ReceiveCallback when receives message
                        AsyncCallback callback = new AsyncCallback(ReceiveCallback);

                        udpClient.BeginReceive(callback, s);

                        _udpClients.Add(udpClient);
                        // Becomes true once at least one address binds; if every bind throws, the
                        // listener stays stopped.
                        _isStarted = true;
                    }
                    catch
                    { }
                }
            }
        }
        //----------------------------------
        public void ReceiveCallback(IAsyncResult ar)
        {
            // State from Start or from the previous re-arm, naming the client whose receive
            // completed.
            UdpState us = ar.AsyncState as UdpState;

            try
            {
                // Reads messages received from client
                byte[] bytes = us.udpClient.EndReceive(ar, ref _ipEP);

                // With no subscriber the datagram is read and discarded, so the socket keeps
                // draining.
                if (MessageReceived != null)
                {
                    // UnicodeEncoding is UTF-16 little-endian, two bytes per character: 48 00 69
                    // 00 decodes to "Hi".
                    UnicodeEncoding encoding = new UnicodeEncoding();
                    string message = encoding.GetString(bytes);
                    MessageReceivedEventArgs args = new MessageReceivedEventArgs(message);
                    // The handler runs on the callback's thread; any exception it throws is caught
                    // and printed, and the receive is still re-armed.
                    MessageReceived(this, args);
                }
            }
            catch(System.Exception ex) { System.Console.WriteLine(ex.ToString()); }
            finally
            {
                if (!_Closing)
                {
                    try
                    {

                        AsyncCallback callback = new AsyncCallback(ReceiveCallback);
                        // Without this re-arm each socket would deliver only one datagram.
                        us.udpClient.BeginReceive(callback, us);
                    }
                    catch
                    {
                        // A failed re-arm stops the whole listener, closing every client, not just
                        // this one.
                        Stop();
                    }
                }
            }

        }
        //----------------------------------
        /// <summary>
        /// Stops and Resets the server
        /// </summary>
        public void Stop()
        {
            try
            {
                // Stop on a listener that is not started does nothing.
                if (isStarted)
                {
                    if (_udpClients != null)
                        foreach (UdpClient client in _udpClients)
                        {
                            try
                            {
                                client.Close();
                            }
                            catch { }
                        }

                    _isStarted = false;

                    // Emptying the list drops ClientCount to zero, so a later Start binds fresh
                    // sockets.
                    _udpClients.Clear();
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Per-receive state handed through BeginReceive so the callback can end and restart the right
    /// client.
    /// </summary>
    internal class UdpState
    {
        public IPEndPoint ipEP;
        public UdpClient udpClient;

        public UdpState()
        {
        }
    }

    /// <summary>
    /// Carries the decoded text of one datagram to MessageReceived subscribers.
    /// </summary>
    public class MessageReceivedEventArgs : System.EventArgs
    {
        public string Message { get; set; }

        public MessageReceivedEventArgs(string message)
        {
            this.Message = message;
        }
    }
}
