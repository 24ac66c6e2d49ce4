using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Threading;
using HiQNet;
using HiQNet.DirectInject;
using EvdeRex.HiQNet.Core;
using PRILALIO.Events;

namespace PRILALIO
{
    /// <summary>
    /// Handles a HiQNet DirectInject connection
    /// </summary>
    public class DirectInjectConnection : IDisposable
    {
        #region Private Fields

        /// <summary>
        /// The m_tcp client
        /// </summary>
        private TcpClient m_tcpClient = null;

        /// <summary>
        /// The _identifier
        /// </summary>
        private Guid _identifier;
        
        /// <summary>
        /// The _ip
        /// </summary>
        private string _ip;

        /// <summary>
        /// The _receiving
        /// </summary>
        private bool _receiving;

        /// <summary>
        /// The _connect done
        /// </summary>
        private ManualResetEvent _connectDone;

        #endregion

        #region Hidden Class

        /// <summary>
        /// Concern: Protocol Message
        /// State class to store state associated with asynchronous operations
        /// </summary>
        internal class ReceiveState
        {
            #region Public Fields

            /// <summary>
            /// The Message Buffer
            /// </summary>
            public byte[] Buffer = new byte[4096];

            /// <summary>
            /// The bytes of an unfinished frame, kept at the start of Buffer for the next read
            /// </summary>
            public int Pending;

            #endregion
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectInjectConnection"/> class.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="identifier">The identifier.</param>
        public DirectInjectConnection(string ip, Guid identifier)
        {
            _identifier = identifier;
            _ip = ip;
            m_tcpClient = new TcpClient();
            _receiving = false;
            _connectDone = new ManualResetEvent(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectInjectConnection"/> class.
        /// </summary>
        /// <param name="ip">The ip.</param>
        public DirectInjectConnection(string ip)
            : this(ip, Guid.NewGuid()) { }
    

        #endregion

        #region Events

        /// <summary>
        /// Holds the event handler method. 
        /// Invoking this allows subscribers to hook into the event
        /// </summary>
        private EventHandler<StateVariableChangedEventArgs> StateVariableChangedEventHandler;

        /// <summary>
        /// Occurs when a state variable changes on the Audio Engine.
        /// </summary>
        public event EventHandler<StateVariableChangedEventArgs> StateVariableChanged
        {
            //Thread safe way of adding and removing a subscriber from the event handler
            //normally just use += and -= but it's not thread safe!
            add
            {
                EventHandler<StateVariableChangedEventArgs> eventHandler = this.StateVariableChangedEventHandler;
                EventHandler<StateVariableChangedEventArgs> comparand;

                do
                {
                    comparand = eventHandler;
                    EventHandler<StateVariableChangedEventArgs> newHandler = (EventHandler<StateVariableChangedEventArgs>)Delegate.Combine(comparand, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<StateVariableChangedEventArgs>>
                        (ref this.StateVariableChangedEventHandler, newHandler, comparand);

                } while (eventHandler != comparand);
            }
            remove
            {
                EventHandler<StateVariableChangedEventArgs> eventHandler = this.StateVariableChangedEventHandler;
                EventHandler<StateVariableChangedEventArgs> comparand;

                do
                {
                    comparand = eventHandler;
                    EventHandler<StateVariableChangedEventArgs> newHandler = (EventHandler<StateVariableChangedEventArgs>)Delegate.Remove(comparand, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<StateVariableChangedEventArgs>>
                        (ref this.StateVariableChangedEventHandler, newHandler, comparand);

                } while (eventHandler != comparand);
            }
        }

        /// <summary>
        /// Raises an event if there are any subscribers
        /// </summary>
        /// <param name="command">The command.</param>
        private void RaiseStateVariableChanged(HiQNetDICommand command)
        {
            if (this.StateVariableChangedEventHandler != null)
                this.StateVariableChangedEventHandler(this, new StateVariableChangedEventArgs(command));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Processes the message.
        /// </summary>
        /// <param name="ar">The ar.</param>
        private void ProcessMessage(IAsyncResult ar)
        {
            NetworkStream stream = null;

            ReceiveState state = (ReceiveState)ar.AsyncState;

            try
            {
                if (m_tcpClient != null && m_tcpClient.Connected)
                {
                    stream = m_tcpClient.GetStream();
                    //finish reading from the stream
                    int size = stream.EndRead(ar);
                    if (size == 0)
                    {
                        //remote side closed the connection
                        stream = null;
                        Disconnect();
                        return;
                    }

                    //handle combined messages, after the unfinished frame of the last read
                    size += state.Pending;
                    state.Pending = 0;
                    List<HiQNetDICommand> commands = HiQNetUtilities.SplitMessages(state.Buffer, size);

                    //keep a frame that has not ended yet for the next read
                    int start = Array.LastIndexOf(state.Buffer, HiQNetDirectInject.StartTransmission, size - 1);
                    state.Pending = start > Array.LastIndexOf(state.Buffer, HiQNetDirectInject.EndTransmission, size - 1) && size - start < state.Buffer.Length ? size - start : 0;
                    if (state.Pending > 0)
                        Array.Copy(state.Buffer, start, state.Buffer, 0, state.Pending);

                    foreach (HiQNetDICommand cmd in commands)
                    {
                        if (cmd.CommandType == DICommandType.StateVariableChange)
                        {
                            RaiseStateVariableChanged(cmd);
                        }
                    }

                    //clear stream
                    stream.Flush();
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                try
                {
                    //start listening to the connection again
                    if (stream != null)
                        stream.BeginRead(state.Buffer, state.Pending, state.Buffer.Length - state.Pending, new AsyncCallback(ProcessMessage), state);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Connects this instance.
        /// </summary>
        public void Connect()
        {
            try
            {

                if (m_tcpClient != null)
                {
                    m_tcpClient.Close();
                    m_tcpClient = null;
                }

                m_tcpClient = new TcpClient();

                IAsyncResult result = m_tcpClient.BeginConnect(_ip, HiQNetConstants.HiQNetDirectInjectPort, null, null);
                //helps with the timeout problem on connections
                //the timeout exception was thrown automatically by the tcpclient, now it is handler userland
                _connectDone = result.AsyncWaitHandle as ManualResetEvent;
                if (!_connectDone.WaitOne(1000, false))
                {
                _connectDone.Set();
				}

                if (m_tcpClient.Connected)
                {
                    Receive();
                }
                else
                    _receiving = false;
            }
            catch (Exception)
            {
                _receiving = false;
            }
        }

        /// <summary>
        /// Receives the message data
        /// </summary>
        public void Receive()
        {
            //only receive if we can listen
            try
            {

                _receiving = true;

                NetworkStream stream = m_tcpClient.GetStream();
                ReceiveState state = new ReceiveState();
                stream.BeginRead(state.Buffer, 0, state.Buffer.Length, new AsyncCallback(ProcessMessage), state);
            }
            catch
            {
                _receiving = false;
            }
        }

        

        /// <summary>
        /// Sends the specified command
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns><c>true</c> if send succeeded; otherwise false</returns>
        public bool Send(HiQNetDICommand command)
        {
            bool value = false;
            byte[] buffer = null;

            try
            {
                buffer = command.GenerateMessage();

                if (m_tcpClient != null)
                {
                    if (m_tcpClient.Connected)
                    {
                        NetworkStream stream = m_tcpClient.GetStream();
                        stream.Write(buffer, 0, buffer.Length);
                        stream.Flush();
                        value = true;
                    }
                    else
                    {
                        Disconnect();
                        value = false;
                    }
                }
            }
            catch (Exception)
            {

                Disconnect();
                value = false;
            }
            

            return value;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="DirectInjectConnection"/> is connected.
        /// </summary>
        /// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
        public bool Connected
        {
            get
            {
                return (m_tcpClient != null && (_receiving && m_tcpClient.Connected));
            }
        }

        /// <summary>
        /// Subscribes the specified HiQNet address.
        /// </summary>
        /// <param name="hqnetAddress">The HIQNET address.</param>
        /// <param name="sv">The sv.</param>
        /// <param name="data">The data.</param>
        /// <returns><c>true</c> if subscribed; otherwise, <c>false</c>.</returns>
        public bool Subscribe(string hqnetAddress, string sv, string data)
        {
            HiQNetDICommand command = new HiQNetDICommand(DICommandType.Subscribe, hqnetAddress, sv, data);
            command.DataType = DIDataType.UTF8;
            return Send(command);
        }

        /// <summary>
        /// Unsubscribes the specified HiQNet address.
        /// </summary>
        /// <param name="hqnetAddress">The HIQNET address.</param>
        /// <param name="sv">The sv.</param>
        /// <param name="data">The data.</param>
        /// <returns><c>true</c> if unsubscribed; otherwise, <c>false</c>.</returns>
        public bool Unsubscribe(string hqnetAddress, string sv, string data)
        {
            HiQNetDICommand command = new HiQNetDICommand(DICommandType.Unsubscribe, hqnetAddress, sv, data);
            command.DataType = DIDataType.UTF8;
            return Send(command);
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public void Disconnect()
        {
            if (m_tcpClient != null)
            {
                m_tcpClient.Close();
                m_tcpClient = null;
                _receiving = false;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            Disconnect();
        }

        #endregion 
    }
}
