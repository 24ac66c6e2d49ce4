/*
 * Dispatches received HiQnet messages to registered IMessageHandler instances, chosen by message
 * type. Handlers live in a Guid-keyed dictionary guarded by a lock. ProcessMessage picks those
 * whose Type, cast to int, equals the message ID and calls each in turn, logging rather than
 * rethrowing their exceptions. RegisterToGlobalMessages hooks the bus to the static
 * HiQnetMessageReceived event so received messages flow through it. Dispose disposes all handlers,
 * unhooks that event and empties the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRex.Core;
using EvdeRex.Core.Interfaces;
using EvdeRex.HiQNet.Core;
using HiQnetServer.Events;
using HiQnetServer.Interfaces;

namespace HiQnetServer
{
    public class HiQnetEventBus : IDisposable
    {
        private bool _registeredGlobally;
        private ILogger _logger;

        public HiQnetEventBus(ILogger logger)
        {
            // A null logger is replaced by a NullLogger, so _logger is never null and every
            // logging call below runs without checks.
            if (logger != null)
            {
                _logger = logger;
            }
            else
            {
                _logger = new NullLogger();
            }
        }

        public HiQnetEventBus()
            : this(null)
        {

        }

        /// <summary>
        /// Keyed by a caller-chosen Guid, so the same handler type can be registered several times.
        /// The dictionary is also the lock object for every change and for the snapshot taken in
        /// ProcessMessage.
        /// </summary>
        private Dictionary<Guid, IMessageHandler> _handlers = new Dictionary<Guid, IMessageHandler>();

        /// <summary>
        /// Will process the given message, by finding all handlers that can handle this message
        /// and calling the ProcessMessage method on it
        /// </summary>
        /// <param name="message">The message to process</param>
        public void ProcessMessage(HiQNetMessage message)
        {
            try
            {
                // A null message or one without a payload is logged and dropped without reaching
                // any handler.
                if (message != null && message.Payload != null)
                {

                    // ushort.MaxValue (65535) is the fallback when MessageId is null, so such a
                    // message only reaches a handler whose Type casts to 65535.
                    ushort mtype = ushort.MaxValue;
                    if (message.MessageId != null)
                    {
                        mtype = message.MessageId.Value;
                    }
                    else
                    {
                        this._logger.Log(LogLevel.Debug, "Message ID was null in EventBus");
                    }
                    if (_handlers != null)
                    {
                        // Matching handlers are copied to a list inside the lock and called
                        // outside it. A handler that registers or deregisters during dispatch
                        // therefore does not alter the collection being iterated, and the lock is
                        // not held during handler work.
                        List<IMessageHandler> handlers = null;
                        lock (_handlers)
                        {
                            var values = _handlers.Values;
                            handlers = values.Where(h => (int)h.Type == mtype).ToList();
                        }

                        foreach (var messageHandler in handlers)
                        {
                            // Each handler runs in its own try, so a throwing handler is logged by
                            // its Type and the remaining handlers still receive the message.
                            try
                            {
                                if (messageHandler != null)
                                {
                                    messageHandler.ProcessMessage(message);
                                }
                                else
                                {
                                    this._logger.Log(LogLevel.Debug, string.Format("Handler was null for message type {0}", mtype));
                                }
                            }
                            catch (Exception ex)
                            {

                                this._logger.Log(LogLevel.Debug, messageHandler.Type.ToString());
                                this._logger.Log(ex, messageHandler.Type.ToString());
                            }

                        }
                    }
                    else
                    {
                        this._logger.Log(LogLevel.Debug, "Handlers was null");
                    }
                }
                else
                {
                    this._logger.Log(LogLevel.Debug, "Received a HiQnetMessage message that is currently unsupported");
                }


            }
            catch (Exception ex)
            {
                _logger.Log(ex);
            }
        }

        public bool RegisterMessageHandler(IMessageHandler handler, Guid id)
        {
            bool success = false;
            try
            {
                // An id that is already present makes this return false and leaves the existing
                // handler in place.
                if (!_handlers.ContainsKey(id))
                {
                    lock (_handlers)
                    {
                        _handlers.Add(id, handler);
                    }

                    success = true;
                }
                else
                {
                    success = false;
                }
            }
            catch
            {
                success = false;

            }
            return success;

        }

        public bool DeRegisterMessageHandler(Guid id)
        {
            bool success = false;
            try
            {
                // Returns false for an unknown id; a removed handler is not disposed here.
                if (_handlers.ContainsKey(id))
                {
                    lock (_handlers)
                    {
                        _handlers.Remove(id);
                    }

                    success = true;
                }
                else
                {
                    success = false;
                }
            }
            catch
            {
                success = false;

            }
            return success;
        }

        public void DeRegisterAll()
        {
            // Clears without disposing the handlers, unlike Dispose.
            lock (_handlers)
            {
                _handlers.Clear();
            }


        }

        /// <summary>
        /// Will the event bus automatically process all hiqnet messages received in this application
        /// </summary>
        public void RegisterToGlobalMessages()
        {
            // The flag prevents a second subscription, which would make every received message
            // dispatch twice.
            if (!_registeredGlobally)
            {
                HiQnetServerEvents.HiQnetMessageReceived += HiQnetServerEvents_HiQnetMessageReceived;
                _registeredGlobally = true;
            }

        }



        public void DeregisterToGlobalMessages()
        {
            if (_registeredGlobally)
            {
                HiQnetServerEvents.HiQnetMessageReceived -= HiQnetServerEvents_HiQnetMessageReceived;
                _registeredGlobally = false;
            }

        }

        void HiQnetServerEvents_HiQnetMessageReceived(object sender, HiQnetMessageReceivedEventArgs args)
        {
            try
            {
                // The catch keeps any exception from reaching the code that raises the static
                // event.
                this.ProcessMessage(args.Message);

            }
            catch
            {

            }
        }



        public void Dispose()
        {
            if (_handlers != null)
            {
                // Each handler's Dispose sits in its own try so one failure does not stop the
                // rest; handlers are disposed before the global event is unhooked.
                foreach (var handler in _handlers.Values)
                {
                    try
                    {
                        handler.Dispose();
                    }
                    catch
                    {

                    }

                }
            }

            DeregisterToGlobalMessages();
            _handlers.Clear();
        }
    }
}
