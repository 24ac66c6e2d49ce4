/*
 * Accepts TCP clients on the standard HiQnet port from a background thread, with one pending
 * accept at a time, and hands each client's bytes to the IByteParser once a whole message has
 * arrived. The thread and the accept callback share a ManualResetEvent: the thread starts an
 * accept and waits, and the callback signals as soon as it holds the client. The next accept
 * therefore begins while the current client is still being read, and several clients can be read
 * at once on different callback threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net;

using HiQnetServer.Interfaces;
using EvdeRex.HiQNet.Core;
using System.Threading;


namespace HiQnetServer
{
    /// <summary>
    /// Accepts TCP connections on port 3804, reads the bytes sent on each one, and passes them to
    /// the parser as one command.
    /// </summary>
    public class HiQnetTcpListener
    {
        private TcpListener _listener;
        private IByteParser _parser;
        
        private Thread _listenerThread;

        private ManualResetEvent tcpClientConnected = new ManualResetEvent(false);


        /// <summary>
        /// Size of each read chunk; longer messages arrive over several reads.
        /// </summary>
        private readonly int buffersize = 1024;


        public HiQnetTcpListener(IByteParser parser)
        {
            _parser = parser;
        }


        private void ListenerThread()
        {
            _listener = new TcpListener(IPAddress.Any, HiQNetConstants.HiQNetStandardPort);
            _listener.Start();
            while (true)
            {
                try
                {
                    // The event is reset before each accept so WaitOne blocks until this accept's
                    // callback signals.
                    tcpClientConnected.Reset();
                    _listener.BeginAcceptTcpClient(new AsyncCallback(DoAcceptTcpClientCAllback), _listener);
                    tcpClientConnected.WaitOne();
                }
                catch (ThreadAbortException)
                {
                    //Handled
                }
                catch (ThreadInterruptedException)
                {
                    //Handled
                }
                catch
                {
                    //let the thread continue running
                }
            }
        }

        private void DoAcceptTcpClientCAllback(IAsyncResult ar)
        {
            TcpListener listener = (TcpListener)ar.AsyncState;

            TcpClient client;
            try
            {
                client = listener.EndAcceptTcpClient(ar);
            }
            catch (Exception)
            {
                // The listener was stopped while this accept was pending.
                return;
            }

            // Signalled right after the client is taken and before reading, so the listener thread
            // can start the next accept at once.
            tcpClientConnected.Set();

            List<byte[]> bigbytelist = new List<byte[]>();
            byte[] received;

            try
            {

                using (NetworkStream stream = client.GetStream())
                {
                    int numbytes;
                    byte[] bytes = new byte[buffersize];

                    // The first read waits for the data. Reading goes on while more is buffered, or
                    // until the bytes reach the message length in the header (bytes 2 to 5).
                    do
                    {
                        // Read blocks until some data arrives and returns 0 when the peer closes,
                        // which ends the loop.
                        numbytes = stream.Read(bytes, 0, bytes.Length);

                        // In the loop condition the received.Length < 6 test comes first, so the
                        // four-byte length at offset 2 is only read once six bytes exist; for
                        // example, a header giving 50 with 30 bytes so far and nothing buffered
                        // still loops for another read.
                        bigbytelist.Add(bytes.GetRange(0, numbytes));
                        received = bigbytelist.GenerateCommandFromList();
                    }
                    while (numbytes > 0 && (stream.DataAvailable || received.Length < 6 || received.Length < new EvdeRex.HiQNet.Core.DataTypes.ULONG(received.GetRange(2, 4)).Value));
                }

                // Parsing runs after the stream is disposed, on the thread that ran this callback;
                // the finally block closes the client whether parsing succeeds or throws.
                _parser.Parse(received);
            }
            catch (Exception)
            {
                throw;            
            }
            finally
            {
                client.Close();
            }



            
        }



        public bool Start()
        {
            try
            {
                _listenerThread = new Thread(new ThreadStart(ListenerThread));
                _listenerThread.Name = "HiQnetTcpListenerThread";
                _listenerThread.IsBackground = true;
                _listenerThread.Start();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stopping the listener makes the pending accept's callback return without signalling, so
        /// the thread stays blocked on WaitOne; it gets 100 ms to end and is then aborted.
        /// </summary>
        public void Stop()
        {
            if (_listenerThread != null)
            {
                if (_listener != null)
                {
                    _listener.Stop();
                }

                if (!_listenerThread.Join(100))
                {
                    _listenerThread.Abort();
                }

                _listenerThread = null;
            }
        }
    }
}
