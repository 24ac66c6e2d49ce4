using System;
using System.Linq;
using EvdeRex.Core.Interfaces;
using EvdeRex.HiQNet.Core;
using HiQnetServer.Events;
using HiQnetServer.Routing;

namespace HiQnetServer.DirectInject
{
    /// <summary>
    /// A connection to a device supporting DirectInject messages
    /// This is designed specifically to communicate with a hiQnet listener.
    /// </summary>
    public class DirectInjectConnection : HiQnetServer.Routing.DeviceConnection
    {
        private Guid _identifier;
        private byte[] _pending = new byte[0];

        /// <summary>
        /// Create a new device connection.
        /// </summary>
        /// <param name="ip">The IP address of the device to connect to.</param>
        /// <param name="identifier">A unique identifier for this device connection.</param>
        public DirectInjectConnection(string ip, Guid identifier, ILogger logger)
            : base(ip, HiQNetConstants.HiQNetDirectInjectPort, logger)
        {
            _identifier = identifier;
            // Wires incoming raw reads into Direct Inject parsing, so every received buffer goes
            // through MessageProcessingAction.
            ProcessingAction = this.MessageProcessingAction;
        }

        /// <summary>
        /// Create a new device connection.
        /// </summary>
        /// <param name="ip">The IP address of the device to connect to.</param>
        public DirectInjectConnection(string ip)
            : this(ip, Guid.NewGuid(), null)
        {
        }

        private void RaiseStateVariableChanged(HiQNet.DirectInject.HiQNetDICommand command)
        {
            // Checking for null guards against having no subscribers; handlers run on the socket
            // read callback thread.
            if (StateVariableChanged != null)
            {
                StateVariableChanged(this, new StateVariableChangedEventArgs(command));
            }
        }

        private bool MessageProcessingAction(byte[] data)
        {
            bool success = true;

            try
            {
                // One read buffer may hold several Direct Inject commands; all of them are split
                // out and handled in order, after the unfinished frame of the last read. A frame
                // that has not ended yet is kept for the next read.
                data = _pending.Concat(data).ToArray();
                int start = Array.LastIndexOf(data, HiQNet.DirectInject.HiQNetDirectInject.StartTransmission);
                _pending = start > Array.LastIndexOf(data, HiQNet.DirectInject.HiQNetDirectInject.EndTransmission) ? data.Skip(start).ToArray() : new byte[0];
                var commands = HiQNetUtilities.SplitMessages(data, data.Length);

                foreach (var command in commands)
                {
                    // Only replies raise StateVariableChanged; other command types are dropped
                    // silently.
                    if (command.CommandType == HiQNet.DirectInject.DICommandType.Reply)
                    {
                        RaiseStateVariableChanged(command);
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse or handler error is logged and reported as false; the caller's receive
                // loop keeps running either way.
                success = false;
                _logger.Log( ex );
            }

            return success;
        }

        /// <summary>
        /// Raised when a state variable changes.
        /// Handle this event to get handle a subscription.
        /// </summary>
        public event EventHandler<StateVariableChangedEventArgs> StateVariableChanged;

        /// <summary>
        /// Send a Direct Inject command to the device.
        /// </summary>
        /// <param name="command">The command to send.</param>
        /// <returns>True ifj successful, false otherwise.</returns>
        public bool Send(HiQNet.DirectInject.HiQNetDICommand command)
        {
            bool success = false;
            byte[] data = null;

            try
            {
                data = command.GenerateMessage();
                success = base.Send(data);
            }
            catch (Exception)
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Send a Direct Inject subscribe request to the device.
        /// </summary>
        /// <param name="hqnetAddress">The hiQnet address to subscribe for updates from.</param>
        /// <param name="sv">The state variable to subscribe for updates from.</param>
        /// <param name="data">Value of the variable, 1 normally. Format is optional (A|B)</param>
        /// <returns>True ifj successful, false otherwise.</returns>
        public bool Subscribe(string hqnetAddress, string sv, string data)
        {
            HiQNet.DirectInject.HiQNetDICommand command = new HiQNet.DirectInject.HiQNetDICommand(HiQNet.DirectInject.DICommandType.Subscribe, hqnetAddress, sv, data);
            // Subscribe needs the Subscribe data type on top of the Subscribe command type.
            command.DataType = HiQNet.DirectInject.DIDataType.Subscribe;
            return this.Send(command);
        }

        /// <summary>
        /// Send a Direct Inject unsubscribe request to the device.
        /// </summary>
        /// <param name="hqnetAddress">The hiQnet address to unsubscribe from.</param>
        /// <param name="sv">The state variable to unsubscribe from.</param>
        /// <param name="data">Value of the variable, 1 normally. Format is optional (A|B)</param>
        /// <returns>True ifj successful, false otherwise.</returns>
        public bool Unsubscribe(string hqnetAddress, string sv, string data)
        {
            HiQNet.DirectInject.HiQNetDICommand command = new HiQNet.DirectInject.HiQNetDICommand(HiQNet.DirectInject.DICommandType.Unsubscribe, hqnetAddress, sv, data);
            // Unsubscribe uses the same Subscribe data type; only the command type tells the two
            // requests apart.
            command.DataType = HiQNet.DirectInject.DIDataType.Subscribe;
            return this.Send(command);
        }
    }
}
