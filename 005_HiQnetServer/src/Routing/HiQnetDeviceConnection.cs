/*
 * Keeps a HiQnet session with one remote device on top of DeviceConnection. Received bytes reach
 * IncomingMessageProcessor, which parses them and queues the messages. A background thread started
 * in OnClientConnection dequeues them, tracks the device's session id, type and name, and forwards
 * all but Hello and DiscoInfo to a private HiQnetEventBus where callers register handlers.
 * OnClientConnection also sends a Hello and starts a 7000 ms timer that sends Disco and, until a
 * usable reply arrives, GetVDList. Disconnect sends Goodbye, closes the base connection, then
 * stops the timer and thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvdeRex.Core;
using EvdeRex.Core.Interfaces;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads;
using EvdeRex.HiQNet.DSPObjects;
using EvdeRex.HiQNet.Enums;
using HiQnetServer.Events;
using HiQnetServer.Interfaces;

namespace HiQnetServer.Routing
{
    public class HiQnetDeviceConnection : DeviceConnection
    {
        private Guid _identifier;

        /// <summary>
        ///     The ip address of the destination
        /// </summary>
        private string _ip;

        private int _port = HiQNetConstants.HiQNetStandardPort;
        private HiQnetByteParser _parser;

        /// <summary>
        ///     Our details
        /// </summary>
        private HiQNetDevice _server;

        /// <summary>
        ///     The destination device;
        /// </summary>
        private HiQNetDevice _destination;

        /// <summary>
        ///     The sequence number we use when sending messages
        /// </summary>
        private ushort _sequenceNumber;

        /// <summary>
        /// Holds the session id taken from the device's Hello; 0 means none has been received yet.
        /// SendDisco only sets the session flag and includes the id when it is non-zero.
        /// </summary>
        private ushort _currentDeviceSessionId;

        /// <summary>
        /// This is a queue of HiQnetMessage we need to process
        /// </summary>
        private ConcurrentQueue<HiQNetMessage> _incomingMessages;

        /// <summary>
        /// Whether the reconnect thread is running
        /// </summary>
        private bool _reconnectThreadRunning;

        /// <summary>
        /// Do we need to reconnect?
        /// </summary>
        private bool _reconnectNeeded;

        private readonly int buffersize = 72;
        private HiQnetEventBus _eventBus;

        /// <summary>
        ///     The type of device
        /// </summary>
        private HiQnetDeviceType _deviceType;

        /// <summary>
        ///     Has the device responded to our get vd list
        /// </summary>
        private bool _getVdListReceived;

        /// <summary>
        ///     Our message processing thread.
        /// </summary>
        private Thread _messageProcessingThread;

        /// <summary>
        /// Our keepalive thread
        /// </summary>
        private Timer _keepAliveTimer;

        /// <summary>
        /// Our own Hello session numbers start at 1000 and grow by one for each Hello sent.
        /// </summary>
        private ushort _sessionId = 1000;
        private bool _logEvents;

        /// <summary>
        ///     A way to contruct a HiQnetClient, supplying a the HiQNetDevice, destinationHiQnetDevice, and
        ///     Whether we maintain the connectioni
        ///     and maintain the connections
        ///     So if the connection drops, we reestablish it
        /// </summary>
        public HiQnetDeviceConnection(HiQNetDevice server, HiQNetDevice destination, bool maintainConnection, ILogger logger)
            : base(destination.IPAddress, HiQNetConstants.HiQNetStandardPort, logger)
        {
            _server = server;
            _destination = destination;
            // Stays None until a GetVDList reply yields a defined type.
            _deviceType = HiQnetDeviceType.None;
            _parser = new HiQnetByteParser();
            MaintainConnection = maintainConnection;
            _incomingMessages = new ConcurrentQueue<HiQNetMessage>();
            _eventBus = new HiQnetEventBus(logger);
            // The base class hands received bytes to this delegate; without it nothing would be
            // parsed or queued.
            this.ProcessingAction = IncomingMessageProcessor;
        }

        /// <summary>
        ///     Construct a HiQnetDeviceconnection, this will create a connection between server and destination
        ///     For communication
        /// </summary>
        /// <param name="server">Our server HiQnetDevice ie us!</param>
        /// <param name="destination">Then HiQnetDevice yu wish to communicate to</param>
        public HiQnetDeviceConnection(HiQNetDevice server, HiQNetDevice destination) : this(server, destination, true, null)
        {


        }
        /// <summary>
        ///     Construct a HiQnetDeviceconnection, this will create a connection between server and destination
        ///     For communication
        /// </summary>
        /// <param name="server">Our server HiQnetDevice ie us!</param>
        /// <param name="destination">Then HiQnetDevice yu wish to communicate to</param>
        public HiQnetDeviceConnection(HiQNetDevice server, HiQNetDevice destination, ILogger logger)
            : this(server, destination, true, logger)
        {
        }



        /// <summary>
        ///     Stops the keepalive thread (Kind of destructor)
        /// </summary>
        private void StopKeepAliveThread()
        {
            try
            {
                if (_keepAliveTimer != null)
                {
                    _keepAliveTimer.Dispose();
                }
            }
            catch (Exception ex)
            {
                this._logger.Log(ex);
               
            }
        }

        private void SendDisco()
        {
            HiQNetMessage disocMessage = new HiQNetMessage();
            disocMessage.SourceAddress = new HiQNetAddress(_server.HiQnetAddress);
            disocMessage.DestinationAddress = new HiQNetAddress(_destination.HiQnetAddress);
            // Disco, Hello, Goodbye, GetAttributes and GetVDList requests all use flags "0020" and
            // draw from the same sequence counter, so sequence numbers rise across message kinds.
            disocMessage.FlagsField = new Flags("0020".HexStringToByteArray());
            disocMessage.SequenceNumber = new UWORD(GetSequenctNumber());
            disocMessage.HopCount = new UBYTE(0);

            if (_currentDeviceSessionId != 0)
            {
                disocMessage.FlagsField.SessionNumber = true;
                disocMessage.SessionId = (UWORD)_currentDeviceSessionId;
            }

            var payload = _server.ToDiscoInfo();
            payload.KeepAlivePeriod = new UWORD(1000);
            disocMessage.Payload = payload;
            Send(disocMessage);
        }

        /// <summary>
        /// Updates the node address in this connection
        /// </summary>
        public void UpdateNodeAddress(string newNode)
        {
            // Locks the destination object itself. Every message built afterwards targets the new
            // node.
            lock (_destination)
            {
                _destination.HiQnetAddress = newNode;
            }
            
        }

        private void SendHello()
        {
            HiQNetMessage helloMessage = new HiQNetMessage();
            helloMessage.SourceAddress = new HiQNetAddress(_server.HiQnetAddress);
            helloMessage.DestinationAddress = new HiQNetAddress(_destination.HiQnetAddress);
            helloMessage.FlagsField = new Flags("0020".HexStringToByteArray());
            helloMessage.HopCount = new UBYTE(0);
            helloMessage.SequenceNumber = new UWORD(GetSequenctNumber());
            var payload = new Hello();

            // Each Hello takes a fresh session number, for example 1000 for the first and 1001 for
            // the next.
            payload.SessionNumber = new UWORD(GetSessionId());
            payload.FlagMask = new UWORD("01FF".HexStringToByteArray());

            helloMessage.Payload = payload;
            Send(helloMessage);
        }

        private void SendGoodbye()
        {
            HiQNetMessage message = new HiQNetMessage();
            HiQNetAddress serverAddress = new HiQNetAddress(_server.HiQnetAddress);
            message.SourceAddress = serverAddress;
            message.DestinationAddress = new HiQNetAddress(_destination.HiQnetAddress);
            message.FlagsField = new Flags("0020".HexStringToByteArray());
            message.HopCount = new UBYTE(0);
            message.SequenceNumber = new UWORD(GetSequenctNumber());
            var payload = new Goodbye();
            // The Goodbye carries our own node, taken from the server address.
            payload.NodeAddress = new UWORD(serverAddress.GetNodeAddress());
            message.Payload = payload;
            Send(message);

        }

        /// <summary>
        ///     Sends a get name attribute so we can find out the DSP name
        /// </summary>
        private void SendGetNameAttributes()
        {
            HiQNetMessage message = new HiQNetMessage();
            HiQNetAddress serverAddress = new HiQNetAddress(_server.HiQnetAddress);
            message.SourceAddress = serverAddress;
            message.DestinationAddress = new HiQNetAddress(_destination.HiQnetAddress);
            message.FlagsField = new Flags("0020".HexStringToByteArray());
            message.HopCount = new UBYTE(0);
            message.SequenceNumber = new UWORD(GetSequenctNumber());
            var payload = new GetAttributes();
            // Requests only attribute id 1, which ProcessGetAttributes reads from the reply as the
            // device name.
            AttributeInformation name = new AttributeInformation((UWORD)1);
            name.Informational = false;
            payload.Attributes = new List<AttributeInformation>();
            payload.Attributes.Add(name);
            message.Payload = payload;
            Send(message);
        }

        /// <summary>
        ///     Sends a message to the currently connected device
        ///     Requesting a list of Virtual Devices
        /// </summary>
        private void SendGetVdList()
        {
            HiQNetMessage message = new HiQNetMessage();
            HiQNetAddress serverAddress = new HiQNetAddress(_server.HiQnetAddress);
            message.SourceAddress = serverAddress;
            message.DestinationAddress = new HiQNetAddress(_destination.HiQnetAddress);
            message.FlagsField = new Flags("0020".HexStringToByteArray());
            message.HopCount = new UBYTE(0);
            message.SequenceNumber = new UWORD(GetSequenctNumber());

            GetVDList list = new GetVDList();
            list.WorkgroupPath = new STRING(new byte[4] { 0, 2, 0, 0 });
            // Unlike GetVdListHandler's request, this one lists three fixed virtual-device
            // entries.
            list.Devices.Add(new EvdeRex.HiQNet.Core.Payloads.PayloadInformation.VirtualDeviceInformation(new byte[3] { 0, 0, 4 }));
            list.Devices.Add(new EvdeRex.HiQNet.Core.Payloads.PayloadInformation.VirtualDeviceInformation(new byte[3] { 4, 118, 152 }));
            list.Devices.Add(new EvdeRex.HiQNet.Core.Payloads.PayloadInformation.VirtualDeviceInformation(new byte[3] { 5, 147, 132 }));
            
            message.Payload = list;
            Send(message);
        }

        /// <summary>
        ///     Start the keep alive thread
        /// </summary>
        private void StartKeepAliveThread()
        {
            // Due time 0 sends the first Disco immediately and then every 7000 ms. Callbacks run
            // on thread-pool threads, so they can send while the processing thread also sends.
            _keepAliveTimer = new Timer(KeepAliveThread, null, 0, 7000);
        }

        /// <summary>
        ///     Holds all the logic in relation to keeping a connection alive
        /// </summary>
        private void KeepAliveThread(object state)
        {
            try
            {
                SendDisco();
                // GetVDList is re-sent on every tick until ProcessGetVdList sets
                // _getVdListReceived, so an unanswered request is retried every 7 seconds.
                if (!_getVdListReceived)
                {
                    SendGetVdList();
                }
            }
            catch
            {
                
            }


        }

        private void StartMessageProcessingThread()
        {
            _messageProcessingThread = new Thread(MessageProcessingThread);
            _messageProcessingThread.Name = "New Thread";
            // A background thread does not keep the process alive, and it exits on its own once
            // Connected turns false.
            _messageProcessingThread.IsBackground = true;
            _messageProcessingThread.Start();
        }

        private void StopMessageProcessingThread()
        {
            try
            {
                if (_messageProcessingThread != null)
                {
                    // Waits up to 100 ms for the loop to see Connected turn false, then aborts the
                    // thread.
                    if (!_messageProcessingThread.Join(100))
                    {
                        _messageProcessingThread.Abort();
                    }
                    _messageProcessingThread = null;
                }
            }
            catch (Exception e)
            {
                this._logger.Log(e);
            }
        }

        public override void OnClientConnection()
        {
            // Hello goes out before the processing thread starts; replies wait in the concurrent
            // queue in the meantime.
            SendHello();
            StartMessageProcessingThread();
            StartKeepAliveThread();
        }

        /// <summary>
        ///     Listens for incoming messages and parses and processes them accordingly
        /// </summary>
        private void MessageProcessingThread()
        {
            while (Connected)
            {
                try
                {
                    HiQNetMessage message = new HiQNetMessage();
                    if (_incomingMessages.TryDequeue(out message))
                    {


                        // Compares the first four characters of the source address with the
                        // destination node, ignoring case. On a mismatch the destination adopts
                        // those characters, so later requests go to the node that replied. For
                        // example, a reply from "12AB..." retargets the destination to "12AB".
                        if (message.SourceAddress.Value.Substring(0, 4).ToLower() != _destination.HiQnetAddress.ToLower())
                        {
                            //Small hack to fix it.. otherwise get device types don't get the correct IP address..
                            _destination.HiQnetAddress = message.SourceAddress.Value.Substring(0, 4);
                        }
                        // Only a Hello with the session flag set updates the remembered device
                        // session id, which later Discos send back.
                        if (message.Payload is Hello && message.FlagsField.SessionNumber)
                        {
                            if (_currentDeviceSessionId != message.SessionId.Value)
                            {
                                _currentDeviceSessionId = message.SessionId.Value;
                            }
                        }
                        // GetVDList is handled here only until the first reply with devices.
                        // SendGetNameAttributes follows every GetVDList handled here, so a reply
                        // with an empty list leads to another name request when the next reply
                        // arrives.
                        if (message.Payload is GetVDList && !_getVdListReceived)
                        {
                            ProcessGetVdList(message);
                            SendGetNameAttributes();
                        }
                        // Everything except Hello and DiscoInfo reaches the event bus, including
                        // GetVDList and GetAttributes, which are also handled in this loop.
                        if (!(message.Payload is Hello) && !(message.Payload is DiscoInfo))
                        {
                            _eventBus.ProcessMessage(message);
                        }
                        if (message.Payload is GetAttributes)
                        {
                            ProcessGetAttributes(message);
                        }
                        

                    }
                    // The sleep runs on every pass, even after a message was dequeued, so at most
                    // one message is handled per 10 ms, roughly 100 per second.
                    Thread.Sleep(10);
                }
                catch (ThreadAbortException)
                {
                }
                catch (ThreadInterruptedException)
                {
                }
                catch (Exception ex)
                {
                    // Other exceptions are logged and the loop goes on with the next message.
                    this._logger.Log(ex);   
                }

            }
        }

        private void ProcessGetAttributes(HiQNetMessage message)
        {
            GetAttributes att = message.Payload as GetAttributes;
            string name = string.Empty;
            if (att != null)
            {
                // Takes the first attribute with id 1; a reply without one changes nothing.
                var nameAtt = att.Attributes.Where(at => at.AttributeId.Value == 1).FirstOrDefault();
                if (nameAtt != null)
                {
                    if (nameAtt.DataType == DataTypeEnum.BLOCK)
                    {
                        name = nameAtt.GetValue<BLOCK>().AsciiValue;
                    }
                    else if (nameAtt.DataType == DataTypeEnum.STRING)
                    {
                        name = nameAtt.GetValue<STRING>().AsciiValue;
                    }
                    // Any other data type leaves name empty, yet that empty name is still stored
                    // and the change event is still raised.
                    _destination.DeviceName = name;
                    HiQnetServerEvents.OnHiQnetDeviceNameChanged(_destination.IPAddress, _destination.MACAddress, name);
                }
            }

        }

        /// <summary>
        ///     Returns the next sequence number while incrementing the sequence number to +1
        /// </summary>
        private ushort GetSequenctNumber()
        {
            // Post-increment returns the current value, so the first call yields 0 and the next
            // yields 1. In the default unchecked context the ushort wraps from 65535 to 0.
            return _sequenceNumber++;
        }

        private ushort GetSessionId()
        {
            return _sessionId++;
        }

        /// <summary>
        ///     Processes a getVDList, so we can find out what type of device we are client with
        ///     And what's on it!
        /// </summary>
        private void ProcessGetVdList(HiQNetMessage message)
        {
            try
            {
                var vdList = message.Payload as GetVDList;
                string node = message.SourceAddress.GetNodeAddress().ByteArrayToHexString(false);
                string ip = HiQnetDeviceCache.Instance.GetIpByNodeAddress(node);
                if (vdList.Devices.Count > 0)
                {
                    // Only the first device's class id decides the type, and the event fires only
                    // when that type is defined and differs from the current one.
                    HiQnetDeviceType type = (HiQnetDeviceType)vdList.Devices[0].ClassId.Value;
                    // The flag is set before the type check, so even a reply with an undefined
                    // type stops the GetVDList retries.
                    _getVdListReceived = true;
                    if (type.Defined() && _deviceType != type)
                    {
                        _deviceType = type;
                        HiQnetServerEvents.OnHiQnetDeviceTypeChanged(_destination.IPAddress, _destination.MACAddress, _deviceType);
                    }
                }
            }
            catch
            {
                // A failure clears the flag so the keep-alive timer sends GetVDList again.
                _getVdListReceived = false;
            }
        }

        private void AddToIncomingCommandList(List<HiQNetMessage> messages)
        {
            foreach (HiQNetMessage message in messages)
            {
                _incomingMessages.Enqueue(message);
            }
        }

        public bool Send(HiQNetMessage command)
        {
            bool success = false;
            try
            {
                
            // Returns the result of the base send; a message that fails to serialize yields false
            // instead of throwing.
            return base.Send(command.GetBytes());
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

        public bool IncomingMessageProcessor(byte[] data)
        {
            bool success = true;
            try
            {
                List<HiQNetMessage> messages = new List<HiQNetMessage>();
                // One received chunk can hold several messages, and they are queued in parsed
                // order. If parsing throws, the error is logged, false is returned and nothing
                // from that chunk is queued.
                messages = _parser.ParseToList(data, messages);
                AddToIncomingCommandList(messages);
            }
            catch (Exception ex)
            {
                this._logger.Log(ex);
                success = false;
            }
            return success;
        }

        public HiQnetDeviceType DeviceType
        {
            get { return _deviceType; }
        }

        public bool RegisterMessageHandler(IMessageHandler handler, Guid id)
        {
            return _eventBus.RegisterMessageHandler(handler, id);
        }

        public bool DeRegisterMessageHandler(Guid id)
        {
            return _eventBus.DeRegisterMessageHandler(id);
        }

        public void DeRegisterAllMessageHandlers()
        {
            _eventBus.DeRegisterAll();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Disposing the event bus after the base also disposes every registered handler and
            // unhooks the bus from global messages.
            _eventBus.Dispose();
        }
        /// <summary>
        /// Disconnect from the device, kill all threads and close socket
        /// </summary>
        public override void Disconnect()
        {
            // Goodbye is sent while the base connection is still open. Disconnecting first then
            // turns Connected false, so the processing loop can end within the 100 ms join.
            this.SendGoodbye();
            base.Disconnect();
            this.StopKeepAliveThread();
            this.StopMessageProcessingThread();
        }
    }
}
