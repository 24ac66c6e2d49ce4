/*
 * Sends byte messages over TCP to one host and port in three ways. SendBytes opens a connection,
 * writes, waits up to five seconds for one reply and discards it. SendWithAsynRecieve only queues
 * the message; a background thread started by the constructor drains the queue every half second,
 * sends each batch over a new connection and passes the reply to HQ.Instance.ParseCoreMessage.
 * SendWithAsynRecieveForGPZReset writes on a connection taken from _client and reads the reply
 * asynchronously, turning a HiQNet message with id 259 into a zone-state event. _bytesLock guards
 * the queue and _clientLock guards _client, which Close releases.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.Timers;

using PRILALIO.Events;

namespace PRILALIO
{
    public class AsyncTCPSender : IDisposable
    {
        private TcpClient _client;
        NetworkStream _stream;

        /// <summary>
        /// Messages waiting for the sender thread, in the order SendWithAsynRecieve added them;
        /// changed only under _bytesLock, though SendBytesThread reads Count without it.
        /// </summary>
        Queue<byte[]> _waitingBytes;
        object _bytesLock = new object();
        /// <summary>
        /// Guards _client and _stream, which Connect fills and SendWithAsynRecieveForGPZReset takes
        /// over and clears.
        /// </summary>
        object _clientLock = new object();
        Thread _byteSender;

        string _ip;
        int _port;

        /// <summary>
        /// Its Elapsed handler is CancelWaitingForResponse; Close detaches the handler and sets the
        /// field to null, so after the first Close the timer is gone for good.
        /// </summary>
        System.Timers.Timer _asyncTimeout;
        EventLog _log;

        bool _disposed;

        public AsyncTCPSender(string ip, int port, EventLog log)
        {
            _ip = ip;
            _port = port;

            _asyncTimeout = new System.Timers.Timer(5000);
            _asyncTimeout.Elapsed += new ElapsedEventHandler(CancelWaitingForResponse);
            
            _log = log;

            _client = null;
            _waitingBytes = new Queue<byte[]>();
            // The thread starts at once, so data queued right after construction goes out on its
            // next half-second tick.
            StartByteSender();
        }

        ~AsyncTCPSender()
        {
            //destructor
            Dispose(false);
        }

        /// <summary>
        /// Blocks the caller for the whole exchange, with a new connection per call. Connection and
        /// write errors reach the caller; read errors, including the timeout, are swallowed and the
        /// reply is discarded, so true means only that the bytes were written.
        /// </summary>
        public bool SendBytes(byte[] data)
        {
            using (TcpClient client = new TcpClient(_ip, _port))
            {
                using (NetworkStream stream = client.GetStream())
                {
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                    // Set after the write, so it only bounds the wait for the reply.
                    stream.ReadTimeout = 5000;

                    byte[] tmp = new byte[4096];
                    try
                    {
                        stream.Read(tmp, 0, tmp.Length);
                    }
                    catch (Exception)
                    {
                        // ignore timeout
                    }
                    finally
                    {
                        tmp = null;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true once the data is queued; sending happens later on the sender thread, so the
        /// caller never learns whether delivery worked.
        /// </summary>
        public bool SendWithAsynRecieve(byte[] data)
        {
            lock (_bytesLock)
            {
                _waitingBytes.Enqueue(data);
            }
            return true;
        }

        /// <summary>
        /// True means the request was written and the read started; the zone state arrives later
        /// through PRILALIOEvents.OnGetMultiSVResponse. False means the connection failed or was
        /// not connected.
        /// </summary>
        public bool SendWithAsynRecieveForGPZReset(byte[] data, int gpzIndex, int zoneIndex)
        {
            AsyncCallback recieveCallback = null;
            TcpClient client = null;
            NetworkStream stream = null;
            try
            {
                // Each call takes its own connection, so a later call never shares a stream
                // with a read that is still pending.
                lock (_clientLock)
                {
                    if (_client == null)
                    {
                        Connect();
                    }
                    client = _client;
                    stream = _stream;
                    // With the fields cleared, only this call's callback or the catch below closes
                    // the connection.
                    _client = null;
                    _stream = null;
                }
                if (client.Connected)
                {
                    stream.Write(data, 0, data.Length);
                    stream.Flush();

                    if (recieveCallback == null)
                    {
                        recieveCallback = (ar) =>
                        {
                            ReceiveState state = (ReceiveState)ar.AsyncState;
                            try
                            {
                                bool listening = true;
                                try
                                {
                                    while (listening)
                                    {
                                        //On recieving the response check for a MultiSVGetEvent which will contain the zone state
                                        stream.EndRead(ar);
                                        EvdeRex.HiQNet.Core.HiQNetMessage core = new EvdeRex.HiQNet.Core.HiQNetMessage(state.Buffer);
                                        // Only a reply with message id 259 is decoded, and its
                                        // payload is read as MultiSVGetInfo.
                                        if (core.MessageId.Value == 259)
                                        {
                                            EvdeRex.HiQNet.Core.Payloads.MultiSVGetInfo mg = core.Payload as EvdeRex.HiQNet.Core.Payloads.MultiSVGetInfo;
                                            // The zone is on only when the first state variable is
                                            // a LONG, ULONG, UWORD or UBYTE equal to 1; a UWORD of
                                            // 1 gives true, a UWORD of 2 or an empty list gives
                                            // false.
                                            bool zoneVal = false;
                                            if (mg.StateVariables.Count > 0)
                                            {
                                                EvdeRex.HiQNet.Core.StateVariable v = mg.StateVariables[0];
                                                if ((v.Type == EvdeRex.HiQNet.Core.DataTypeEnum.LONG && v.GetValue<EvdeRex.HiQNet.Core.DataTypes.LONG>().Value == 1) ||
                                                    (v.Type == EvdeRex.HiQNet.Core.DataTypeEnum.ULONG && v.GetValue<EvdeRex.HiQNet.Core.DataTypes.ULONG>().Value == 1) ||
                                                    (v.Type == EvdeRex.HiQNet.Core.DataTypeEnum.UWORD && v.GetValue<EvdeRex.HiQNet.Core.DataTypes.UWORD>().Value == 1) ||
                                                    (v.Type == EvdeRex.HiQNet.Core.DataTypeEnum.UBYTE && v.GetValue<EvdeRex.HiQNet.Core.DataTypes.UBYTE>().Value == 1))
                                                    zoneVal = true;
                                            }
                                            PRILALIOEvents.OnGetMultiSVResponse(gpzIndex, zoneIndex, zoneVal);
                                            listening = false;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _log.addErrorLogEvent(ex.Message, "", "Async HiQNet send");
                                }
                                finally
                                {
                                    // Closes this call's connection; this.Close then also closes
                                    // whatever connection _client holds at that moment and drops
                                    // the timer.
                                    client.Close();
                                    this.Close();
                                }
                            }
                            catch (Exception ex2)
                            {
                                _log.addErrorLogEvent(ex2.Message, "", "Async HiQNet send");
                            }
                        };
                    }

                    AsyncCallback callback = recieveCallback;
                    ReceiveState objState = new ReceiveState();

                    // The callback usually runs after this method has returned true.
                    stream.BeginRead(objState.Buffer, 0, objState.Buffer.Length, callback, (object)objState);
                    return true;
                }
            }
            catch (Exception)
            {
                // client is still null when Connect threw, because the fields were not yet taken.
                if (client != null)
                {
                    client.Close();
                }
                Close();
            }
            return false;
        }

        /// <summary>
        /// Runs on the timer's thread; the null check skips the work once Close has already removed
        /// the timer.
        /// </summary>
        private void CancelWaitingForResponse(object source, ElapsedEventArgs e)
        {
            if (_asyncTimeout != null)
            {
                _asyncTimeout.Elapsed -= new ElapsedEventHandler(CancelWaitingForResponse);
                _asyncTimeout.Enabled = false;
                Close();
            }
        }

        /// <summary>
        /// Both parts check for null first, so repeated calls do nothing more; _stream is not
        /// touched here.
        /// </summary>
        private void Close()
        {
            lock (_clientLock)
            {
                if (_client != null)
                {
                    _client.Close();
                    _client = null;
                }
            }
            if (_asyncTimeout != null)
            {
                _asyncTimeout.Elapsed -= new ElapsedEventHandler(CancelWaitingForResponse);
                _asyncTimeout = null;
            }
        }

        /// <summary>
        /// Called only under _clientLock. The TcpClient constructor connects synchronously and
        /// throws on failure; _stream is set only when the client reports Connected.
        /// </summary>
        private void Connect()
        {
            _log.addWarningLogEvent(String.Format("Opening connection to {0}", _ip));
            _client = new TcpClient(_ip, _port);
            if (_client.Connected)
            {
                _stream = _client.GetStream();
            }
        }

        /// <summary>
        /// Loops for the life of the process, waking every 500 ms; every exception is caught so one
        /// failed batch never ends the thread.
        /// </summary>
        private void SendBytesThread()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(500);

                byte[][] data = null;
                try
                {
                    // The unlocked Count is a cheap check; the copy and clear under _bytesLock
                    // keep messages added meanwhile, and the network work runs outside the lock so
                    // SendWithAsynRecieve never waits on it.
                    if (_waitingBytes.Count > 0)
                    {
                        lock (_bytesLock)
                        {
                            data = new byte[_waitingBytes.Count][];
                            _waitingBytes.CopyTo(data, 0);
                            _waitingBytes.Clear();
                        }

                        // One connection per batch: three messages queued since the last tick go
                        // out as three writes in queue order, and one reply read is started. If
                        // connecting or writing throws, the batch is dropped, as it is already
                        // cleared from the queue.
                        TcpClient client = new TcpClient(_ip, _port);
                        NetworkStream stream = client.GetStream();
                        for (int i = 0; i < data.Length; i++)
                        {
                            stream.Write(data[i], 0, data[i].Length);
                            stream.Flush();
                        }

                        // The callback owns the client and stream through ReceiveState and closes
                        // both whether parsing succeeds or fails, so each batch connection lives
                        // until its first reply.
                        AsyncCallback recieveCallback = (ar) =>
                        {
                            ReceiveState state = (ReceiveState)ar.AsyncState;
                            try
                            {
                                if (state.stream != null)
                                {
                                    state.stream.EndRead(ar);
                                    HQ.Instance.ParseCoreMessage(state.Buffer);
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.addErrorLogEvent(ex.Message, ex.StackTrace, "async send" + _ip);
                            }
                            finally
                            {
                                if (state.stream != null)
                                {
                                    state.stream.Close();
                                    state.stream = null;
                                }
                                if (state.client != null)
                                {
                                    state.client.Close();
                                    state.client = null;
                                }
                            }
                        };

                        AsyncCallback callback = recieveCallback;
                        stream.ReadTimeout = 5000;

                        ReceiveState objState = new ReceiveState();
                        objState.client = client;
                        objState.stream = stream;

                        stream.BeginRead(objState.Buffer, 0, objState.Buffer.Length, callback, (object)objState);
                    }
                }
                catch (ThreadAbortException)
                { /* ignored */ }
                catch (ThreadInterruptedException)
                { /* ignored */ }
                catch
                { /* ignored */ }
            }
        }

        /// <summary>
        /// IsBackground lets the process exit without waiting for this endless loop.
        /// </summary>
        private void StartByteSender()
        {
            _byteSender = new System.Threading.Thread(new System.Threading.ThreadStart(SendBytesThread));
            _byteSender.Name = String.Format("SendBytes{0}", _ip);
            _byteSender.IsBackground = true;
            _byteSender.Start();
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is skipped because Close has already run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// disposing is false from the finalizer, where other managed objects may already be
        /// finalized, so Close is skipped; _disposed makes later calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // dispose any managed resources
                    Close();
                }

                _disposed = true;
            }
        }
    }
}
