/*
 * Receives HiQnet UDP datagrams on the standard port and passes on those from other hosts whose
 * address shares a first section with one of this host's addresses. Start runs a short thread that
 * binds the UdpClient and begins one asynchronous receive; after that each completed receive in
 * ReceiveCallback filters the sender and starts the next receive while _running is true. Stop
 * clears _running first so no new receive is started, then closes the client, which ends the
 * pending one. RestartListener is simply Stop followed by Start.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net;

using HiQnetServer.Interfaces;
using EvdeRex.Core;
using EvdeRex.Core.Interfaces;
using System.Threading;
using EvdeRex.HiQNet.Core;

namespace HiQnetServer
{
    public class HiQnetUdpListener : IDisposable
    {
        private Thread _udpListenerThread;
        private UdpClient _client;
        /// <summary>
        /// Local host addresses, looked up on the first datagram and reused afterwards.
        /// </summary>
        private IPHostEntry _ipHostEntry;
        
        private bool _running;
        private bool _restartListener;

        private IByteParser _parser;
        private ILogger _logger;

        public HiQnetUdpListener(IByteParser parser, ILogger logger)
            
        {
            _logger = logger;
            _parser = parser;
            _running = false;
        }

        public HiQnetUdpListener(IByteParser parser)
            : this (parser, new NullLogger() )
        {
        }


        #region udplistener logic
        /// <summary>
        /// The thread ends right after BeginReceive returns, and receiving carries on in callbacks.
        /// A SocketException is logged as an error without exception details, any other failure
        /// with the exception.
        /// </summary>
        private void UdpListener()
        {

            try
            {
                IPEndPoint ep = new IPEndPoint(IPAddress.Any, HiQNetConstants.HiQNetStandardPort);
                _client = new UdpClient(ep);

                UdpState s = new UdpState();

                AsyncCallback ac = new AsyncCallback(ReceiveCallback);

                s.Endpoint = ep;

                s.Client = _client;

                _client.BeginReceive(ac, s);

            }
            catch (ThreadAbortException)
            {
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (SocketException ) //when its already running
            {
                _logger.Log(LogLevel.Error, "Could not open UDP listener on HiQnet port.  Make sure no other HiQnet applications are running");
            }
            catch(Exception ex)
            {
                _logger.Log(ex, "Could not open UDP listener on HiQnet port.  Make sure no other HiQnet applications are running");
            }
        }

        private void ReceiveCallback(IAsyncResult ar)
        {

            UdpState state = (UdpState)ar.AsyncState;

            if (state != null)
            {
                UdpClient c = state.Client;
                IPEndPoint ip = state.Endpoint;

                #region main logic
                try
                {
                    
                    // EndReceive fills ip with the sender's endpoint. Once the client is closed it
                    // throws, the exception is logged, and the finally block starts no new receive
                    // because Stop has already cleared _running.
                    Byte[] bytes = c.EndReceive(ar, ref ip);


                    if (_ipHostEntry == null)
                    {
                        _ipHostEntry = Dns.GetHostEntry(Dns.GetHostName());
                    }

                    bool ipIsFromLocal = false;
                    bool ipIsFromSameSubnet = false;

                    if (_ipHostEntry != null)
                    {
                        foreach (IPAddress addr in _ipHostEntry.AddressList)
                        {
                            try
                            {
                                // Addresses are compared as strings: an exact match marks the
                                // datagram as sent by this host and ends the scan.
                                if (ip.Address.ToString() == addr.ToString())
                                {
                                    ipIsFromLocal = true;
                                    break;
                                }
                                else
                                {
                                    var ipFirstSectionString = ip.Address.ToString().Split('.')[0];

                                    if (ipFirstSectionString == addr.ToString().Split('.')[0])
                                    {
                                        ipIsFromSameSubnet = true;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                
                                
                            }
                        }
                    }

                    // A datagram is parsed only when the sender matches no local address and
                    // shares a first section with at least one; a local match wins even if a
                    // same-subnet match was seen earlier in the scan.
                    if (!ipIsFromLocal)
                    {
                        if (ipIsFromSameSubnet)
                        {
                            _parser.Parse(bytes);
                        }
                    }

                }
                catch (Exception ex)
                {
                    _logger.Log(ex);
                }
                #endregion
                finally
                {
                    //Only ask for another data asyc call if we aren't closing the connection.
                    if (_running)
                    {
                        UdpState s = new UdpState();
                        AsyncCallback ac = new AsyncCallback(ReceiveCallback);
                        s.Endpoint = ip;
                        s.Client = c;
                        // The next receive uses the _client field and a fresh state object; the
                        // endpoint passed along is only a starting value, since EndReceive
                        // replaces it.
                        _client.BeginReceive(ac, s);
                    }
                }

            }
            else
            {
                // A callback without state restarts the whole listener instead of receiving again.
                RestartListener();
            }

        }

        private void RestartListener()
        {
            Stop();
            Start();
        }

        public bool Start()
        {
            try
            {
                _udpListenerThread = new Thread(new ThreadStart(UdpListener));
                _udpListenerThread.Name = "HiQnetUdpListener";
                _udpListenerThread.IsBackground = true;
                _udpListenerThread.Start();
                _running = true;
            }
            catch (Exception)
            {
                
                
                return false;
            }
            return true;
        }

        /// <summary>
        /// Restarts the listener when the network becomes available again; a change to unavailable
        /// is ignored.
        /// </summary>
        void NetworkAvailabilityChanged(object sender, System.Net.NetworkInformation.NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable)
            {
                RestartListener();
            }
        }

        void AddressChangedCallback(object sender, EventArgs e)
        {
            RestartListener();
        }


        /// <summary>
        /// The join normally succeeds within 100 ms since the thread exits after starting the
        /// receive; any exception from Close, including when no client was ever opened, is ignored.
        /// </summary>
        public void Stop()
        {
            _running = false;
            if (_udpListenerThread != null)
            {
                if (!_udpListenerThread.Join(100))
                {
                    _udpListenerThread.Abort();
                }
                _udpListenerThread = null;
            }

            try
            {
                _client.Close();
            }
            catch
            {
            }
        }

        public void Dispose()
        {
            Stop();
        }
        #endregion
    }

    /// <summary>
    /// Carries the client and endpoint from BeginReceive to ReceiveCallback through the async
    /// state.
    /// </summary>
    public class UdpState
    {
        public IPEndPoint Endpoint;

        public UdpClient Client;
    }

}
