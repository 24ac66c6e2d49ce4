/*
 * Keeps a TCP connection to one device at a fixed IP and port, reads from it without blocking, and
 * rebuilds the link when it drops. Connect makes one attempt of up to one second and starts a
 * timer that checks every second. When MaintainConnection is true, the Connected getter and Send
 * set _reconnectNeeded on failure. The timer then starts a background thread that repeats
 * disconnect, five-second wait and reconnect until Connected is true or Dispose runs. Each
 * completed read passes its bytes to ProcessingAction and then begins the next read, so reads form
 * a chain for as long as the stream stays readable.
 */
using System;
using System.Net.Sockets;
using EvdeRex.Core.Interfaces;
using System.Threading;
using EvdeRex.Core;
using HiQnetServer.Events;
using EvdeRex.HiQNet.Core;


namespace HiQnetServer.Routing
{
    /// <summary>
    /// A connection to another hiQnet device.
    /// </summary>
    public class DeviceConnection
    {
        /// <summary>
        /// Replaced on every connect attempt and set to null by Disconnect, so every use checks it
        /// for null first.
        /// </summary>
        private TcpClient m_tcpClient = null;
        private Guid _identifier;
        private string _ip;
        /// <summary>
        /// MaxValue means no failure is being timed. ReconnectCheck stamps the current time before
        /// starting the reconnect thread, which needs a real time here for its ten-minute check.
        /// </summary>
        private DateTime _connectionFailedTime = DateTime.MaxValue;
        /// <summary>
        /// True once a read has been started. Connected needs both this and the socket's own flag,
        /// because a socket can report connected while no read is running.
        /// </summary>
        private bool _receiving;
        private ManualResetEvent _connectDone = null;
        private int _port;

        private Thread _reconnectThread = null;
        /// <summary>
        /// These flags are volatile because the timer callback, the reconnect thread and callers of
        /// Connected or Send all read and write them.
        /// </summary>
        private volatile bool _reconnectThreadRunning = false;
        private volatile bool _reconnectNeeded = false;

        /// <summary>
        /// Wait handle of the most recent read; Disconnect sets it.
        /// </summary>
        private ManualResetEvent _readReceiveEvent = null;

        private Thread _messageProcessingThread = null;
        private Thread _keepAliveThread = null;

        private readonly int buffersize = 72;
        private Timer _keepAliveTimer = null;
        private Timer _reconnectTimer = null;

        /// <summary>
        /// Once true, the reconnect loop exits on its next check and does not try again.
        /// </summary>
        private bool _disposing = false;
        protected ILogger _logger = null;
        private bool _logEvents = false;

        /// <summary>
        /// Create a new device connection.
        /// </summary>
        /// <param name="ip">The IP address of the device to connect to.</param>
        /// <param name="port">The port on the device to connect to.</param>
        public DeviceConnection(string ip, int port, ILogger logger)
        {
            _ip = ip;
            m_tcpClient = new TcpClient();
            _receiving = false;
            _connectDone = new ManualResetEvent(false);
            _port = port;

            _logger = logger;
            if (_logger == null)
            {
                _logger = new NullLogger();
            }
        }

        /// <summary>
        /// A value indicating whether we should attempt to keep our
        /// connection alive and send keep alive messages.
        /// </summary>
        public bool MaintainConnection { get; set; }

        /// <summary>
        /// A value indicating if we are currently connected.
        /// </summary>
        public bool Connected // Should be protected... need to accomodate current design though
        {
            // Reading this property has a side effect. When the link is down and
            // MaintainConnection is true, it marks a reconnect as needed, which the timer acts on
            // within about a second.
            get
            {
                if (m_tcpClient != null)
                {
                    bool connectionOk = _receiving && m_tcpClient.Connected;
                    if (!connectionOk && this.MaintainConnection)
                    {
                        _reconnectNeeded = true;
                    }

                    return connectionOk;
                }
                else
                {
                    if (this.MaintainConnection)
                    {
                        _reconnectNeeded = true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// A function for processing data messages received by the device.
        /// </summary>
        /// <returns>True if successful, false otherwise.</returns>
        public Func<byte[], bool> ProcessingAction { get; set; }

        /// <summary>
        /// Connect to the hiQnet device.
        /// </summary>
        public void Connect()
        {
            if (!_reconnectThreadRunning)
            {
                StartReconnectThread();
            }
        }

        /// <summary>
        /// Callback for each finished read. It passes only the received bytes to ProcessingAction,
        /// then in the finally block starts the next read into a new ReceiveState. If an exception
        /// is thrown before the stream is fetched, no new read is started and the chain ends.
        /// </summary>
        private void ProcessMessage(IAsyncResult ar)
        {
            NetworkStream stream = null;
            ReceiveState readstate = (ReceiveState)ar.AsyncState;

            try
            {
                if (m_tcpClient != null && m_tcpClient.Connected)
                {
                    int bytesReceived = 0;

                    stream = m_tcpClient.GetStream();

                    bytesReceived = stream.EndRead(ar);
                    if (bytesReceived > 0)
                    {
                        if (ProcessingAction != null)
                        {
                            // Only the bytes this read received are passed on.
                            ProcessingAction(readstate.Buffer.GetRange(0, bytesReceived));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(ex);
            }
            finally
            {
                try
                {
                    if (stream != null)
                    {
                        ReceiveState rs = new ReceiveState();
                        if (stream.CanRead)
                        {
                            IAsyncResult readResult = stream.BeginRead(rs.Buffer, 0, rs.Buffer.Length, new AsyncCallback(ProcessMessage), rs);

                            _readReceiveEvent = readResult.AsyncWaitHandle as ManualResetEvent;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Log(ex);
                }
            }
        }

        /// <summary>
        /// Makes one connect attempt on a new TcpClient and waits at most one second. It starts
        /// reading before calling OnClientConnection, so a subclass hook that sends data finds a
        /// running read. Any failure leaves _receiving false, so Connected reports false.
        /// </summary>
        private void HiddenConnect()
        {
            try
            {
                if (m_tcpClient != null)
                {
                    m_tcpClient.Close();
                    m_tcpClient = null;
                }

                m_tcpClient = new TcpClient();
                IAsyncResult result = m_tcpClient.BeginConnect(_ip, _port, null, null);

                _connectDone = (result.AsyncWaitHandle as ManualResetEvent);

                // If the one-second wait runs out, the handle is set and the Connected check below
                // decides the result; a late connection is handled by the reconnect loop.
                if (!_connectDone.WaitOne(1000, false))
                {
                    // Timeout is no longer vital since if the connection failes
                    // there is still a reconnect thread that should take care of this.
                    _connectDone.Set();
                }

                if (m_tcpClient.Connected)
                {
                    Receive();
                    OnClientConnection();
                }
                else
                {
                    _receiving = false;
                }
            }
            catch (Exception)
            {
                _receiving = false;
            }
        }

        /// <summary>
        /// Each pass disconnects, sleeps five seconds, then tries once, so the first new attempt
        /// comes five seconds after the thread starts. With the failure time stamped at T, the
        /// timed-out event is raised on the first pass after T plus ten minutes. The stamp is then
        /// reset, so the event repeats about every ten minutes while failures go on.
        /// </summary>
        private void ReconnectThread()
        {
	        _logger.Log( LogLevel.Warning, string.Format( "Reconnect thread started at {0} for IP {1}", DateTime.UtcNow.ToString(), _ip ) );
            try
            {
                while (!this.Connected && !_disposing)
                {
                    this.Disconnect();
                    Thread.Sleep(5000);
                    HiddenConnect();

                    if (DateTime.Compare(_connectionFailedTime.AddMinutes(10), DateTime.Now) < 0)
                    {
                        HiQnetServerEvents.OnHiQnetConnectionTimedOut( _ip );
                        _connectionFailedTime = DateTime.Now;
                    }                    
                }

                // Evaluating Connected inside the loop may have set this flag again, so it is
                // cleared after success to stop the timer from starting another thread.
                _reconnectNeeded = false;
                _connectionFailedTime = DateTime.MaxValue;
                _logger.Log( LogLevel.Information, string.Format( "Device reconnected at {0} started for IP {1}", DateTime.UtcNow.ToString(), _ip ) );
            }
	        catch(ThreadAbortException)
	        {
	        }
	        catch(ThreadInterruptedException)
	        {
	        }
            catch (Exception ex)
            {
                _logger.Log( ex );
            }
	        finally
	        {
		        // Cleared on every exit, including an abort, so ReconnectCheck can start a new
		        // thread later.
		        _reconnectThreadRunning = false;
	        }
        }

        /// <summary>
        /// Timer callback, run about once a second. It starts a thread only when a reconnect is
        /// flagged and no thread is running.
        /// </summary>
        private void ReconnectCheck(object state)
        {
            if (_reconnectNeeded && !_reconnectThreadRunning)
            {
                _connectionFailedTime = DateTime.Now;
                this.StartReconnecting();
            }            
        }

        /// <summary>
        /// Clears both flags before joining so the timer does not start a new thread. The thread
        /// gets 100 ms to finish and is then aborted, which ReconnectThread catches.
        /// </summary>
        private void StopReconnectThread()
        {
            _reconnectThreadRunning = false;
            _reconnectNeeded = false;

            try
            {
                if (_reconnectThread != null)
                {
                    if (!_reconnectThread.Join(100))
                    {
                        _reconnectThread.Abort();
                    }
                    _reconnectThread = null;
                }
            }
            catch (Exception ex)
            {
                _logger.Log( ex );
            }
        }

        private void StartReconnecting()
        {
            try
            {
                // Set before the thread starts so the next timer tick does not start a second
                // thread. It is reset if creating or starting the thread throws.
                _reconnectThreadRunning = true;
                _reconnectThread = new Thread(new ThreadStart(ReconnectThread));
                _reconnectThread.Name = "Reconnect";
                _reconnectThread.IsBackground = true;
                _reconnectThread.Start();
            }
            catch (Exception ex)
            {
                _reconnectThreadRunning = false;
                _logger.Log( ex );
            }
        }

        private void StartReconnectThread()
        {
            HiddenConnect();
            // Due time 0 and period 1000 ms, so the first check runs at once, after the first
            // attempt above has finished.
            _reconnectTimer = new Timer(ReconnectCheck, null, 0, 1000);
        }

        private void Receive()
        {
            try
            {
                // Set before BeginRead; if starting the read throws, the catch sets it back to
                // false.
                _receiving = true;

                NetworkStream stream = m_tcpClient.GetStream();
                
                ReceiveState rs = new ReceiveState();
                IAsyncResult readResult = stream.BeginRead(rs.Buffer, 0, rs.Buffer.Length, new AsyncCallback(ProcessMessage), rs);

                _readReceiveEvent = readResult.AsyncWaitHandle as ManualResetEvent;
            }
            catch (Exception ex)
            {
                _receiving = false;
                _logger.Log( ex );
            }
        }

        /// <summary>
        /// Dispose the device connection.
        /// </summary>
        public virtual void Dispose()
        {
            // Set first so a running reconnect loop stops. The timer is then disposed so no new
            // thread can start before the thread is stopped and the socket closed.
            _disposing = true;

            if (_reconnectTimer != null)
            {
                _reconnectTimer.Dispose();
            }

            this.StopReconnectThread();
            this.Disconnect();
        }

        /// <summary>
        /// Disconnect from the device.
        /// </summary>
        public virtual void Disconnect()
        {
            // Sets the wait handle of the current read before the client is closed.
            if (_readReceiveEvent != null)
            {
                _readReceiveEvent.Set();
            }

            if (m_tcpClient != null)
            {
                try
                {
                    // The client is set to null, so Connected and Send treat the connection as
                    // down until the next HiddenConnect.
                    m_tcpClient.Close();
                    m_tcpClient = null;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("close tcpClient " + ex.Message);
                }
            }

            _receiving = false;
        }

        /// <summary>
        /// Send a Hiqnet command to the device.
        /// </summary>
        /// <returns>True ifj successful, false otherwise.</returns>
        public bool Send(byte[] command)
        {
            bool success = false;          
            // This getter may already have flagged a reconnect by the time the else branch runs.
            if (Connected)
            {
                try
                {
                    if (command != null && m_tcpClient != null)
                    {
                        if (m_tcpClient.Connected)
                        {
                            NetworkStream stream = m_tcpClient.GetStream();

                            stream.Write(command, 0, command.Length);
                            success = true;
                        }
                        else
                        {
                            _logger.Log( LogLevel.Warning, string.Format( "TCP Client Was not connected when trying to send to {0}", _ip ) );
                            if (this.MaintainConnection)
                            {
                                _reconnectNeeded = true;
                            }
                            success = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (this.MaintainConnection)
                    {
                        _reconnectNeeded = true;
                    }
                    success = false;
                    _logger.Log( ex );
                }
            }
            else
            {
                _logger.Log( LogLevel.Warning, string.Format( "Connected property was false when trying to send to {0}", _ip ) );
                if (this.MaintainConnection)
                {
                    _reconnectNeeded = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Invoked by tcp client after connecting. 
        /// </summary>
        public virtual void OnClientConnection() { }
    }
}
