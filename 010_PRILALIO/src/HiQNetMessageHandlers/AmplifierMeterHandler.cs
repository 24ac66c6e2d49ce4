using System;
using System.Collections.Concurrent;
using System.Threading;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.Payloads;
using EvdeRex.HiQNet.Core.DataTypes;
using System.Timers;
using HiQnetServer.Interfaces;
using PRILALIO.Events;
using EvdeRex.HiQNet.Enums;

namespace PRILALIO.HiQNetMessageHandlers
{
    /// <summary>
    /// Message handler class to deal with amp meter messages from amplifiers.
    /// </summary>
    public class AmplifierMeterHandler : IMessageHandler, IDisposable
    {
        #region Fields

        /// <summary>
        /// Private instance of the event log.
        /// </summary>
        private EventLog _log;

        /// <summary>
        /// Private instance of the message processing thread.
        /// </summary>
        private Thread _processingThread;

        /// <summary>
        /// Concurrent queue of incoming messages to be processed.
        /// </summary>
        private ConcurrentQueue<EvdeRex.HiQNet.Core.HiQNetMessage> _messageQueue;

        /// <summary>
        /// IP address of the amplifier.
        /// </summary>
        private string _ipAddress;
        /// <summary>
        /// Set by the processing thread whenever a level above _threshold arrives, and cleared by
        /// each timer tick, so it means audio was heard within the last period.
        /// </summary>
        private bool _heardAudio;
        private System.Timers.Timer _timer;
        private ushort _subcriberId;
        /// <summary>
        /// Starts as true, so the first tick with no audio reports a loss, and a first tick with
        /// audio raises nothing.
        /// </summary>
        private bool _previousHeardAudio = true;
        /// <summary>
        /// A reading must be strictly greater than 120 to count as heard audio.
        /// </summary>
        private int _threshold = 120;
        private object _heardAudioLock = new object();
        private TimerCallback tcb;
        #endregion

        #region CTOR

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ipAddress">IP address of the PRILALIO.</param>
        /// <param name="subscriberId">Subscriber ID of the entry.</param>
        /// <param name="log">The log.</param>
        public AmplifierMeterHandler(string ipAddress, ushort subscriberId, EventLog log)
        {
            this._subcriberId = subscriberId;

            // Create the message queue.
            this._messageQueue = new ConcurrentQueue<EvdeRex.HiQNet.Core.HiQNetMessage>();

            // One-minute evaluation window. A loss or return is reported at the first tick after
            // it happens, up to about a minute later.
            this._timer = new System.Timers.Timer(60000);
            this._timer.AutoReset = true;
            this._timer.Elapsed += _timer_Elapsed;

            // Get the log.
            this._log = log;

            // Get the IP address.
            this._ipAddress = ipAddress;

            // This static event keeps a reference to the handler, and nothing shown ever
            // unsubscribes it.
            PRILALIO.Events.EN54Events.FaultReset += EN54Events_FaultReset;

            // Start the threads.
            StartThreads();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the type of message handled in this handler.
        /// </summary>
        public MessageType Type { get { return MessageType.MultiParamSet; } }

        public bool HeardAudio
        {
            get
            {
                // Read without taking the lock.
                return _heardAudio;
            }
            set
            {
                lock (this._heardAudioLock)
                {
                    this._heardAudio = value;
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Starts the client threads.
        /// </summary>
        private void StartThreads()
        {
            try
            {
                // Start the processing thread.
                this._processingThread = new Thread(ProcessingThread);
                this._processingThread.Name = "MeterHandlerThread";
                this._processingThread.IsBackground = true;
                this._processingThread.Start();
            }
            catch (Exception ex)
            {
                this._log.addErrorLogEvent("Log_AmpMeter_StartThreads_Error", ex.ToString(), "Log_AmpMeter_StartThreads");
            }
        }

        /// <summary>
        /// Stops the amp meter threads.
        /// </summary>
        private void StopThreads()
        {
            //stop the timer
            _timer.Stop();

            // Check if the processing thread exists.
            if (this._processingThread != null)
            {
                // If the processing thread doesn't respond in a prompt way.
                if (this._processingThread.Join(100) == false)
                {
                    // Abort it.
                    this._processingThread.Abort();
                }

                this._log.addInfoLogEvent("Amp meter thread stopped");
            }
        }

        /// <summary>
        /// Processes incoming HiQNet messages.
        /// </summary>
        private void ProcessingThread()
        {
            //start the timer
            _timer.Start();

            // Runs until the thread is aborted. An unexpected error is logged and reported, and
            // the loop carries on.
            while (true)
            {
                try
                {
                    // Check if there is a packet waiting to be handled.
                    EvdeRex.HiQNet.Core.HiQNetMessage msg;
                    if (this._messageQueue.TryDequeue(out msg) == true)
                    {
                        // Make sure we have a MultiObjectSVSet payload
                        if (msg.Payload is MultiObjectSVSet)
                        {
                            MultiObjectSVSet ovc = msg.Payload as MultiObjectSVSet;

                            foreach (ObjectSVSetValue val in ovc.Values)
                            {
                                foreach (StateVariable sv in val.SVList.StateVariables)
                                {
                                    // Only state variables whose ID equals the subscriber ID are
                                    // meter readings for this handler.
                                    if (sv.StateVariableId.Value == _subcriberId)
                                    {
                                        int heardValue = GetIntValue(sv.Type, sv);

                                        // Only sets the flag; a low reading never clears it,
                                        // because only the timer does that.
                                        if (heardValue > _threshold)
                                        {
                                            lock (_heardAudioLock)
                                            {
                                                _heardAudio = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Polls every 25 ms instead of blocking, so an empty queue still wakes the
                    // thread regularly.
                    Thread.Sleep(25);
                }
                catch (ThreadInterruptedException)
                {
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception ex)
                {
                    _log.addErrorLogEvent("Log_AmpMeterProcessor_Error", ex.ToString(), "Log_AmpMeterProcessor");
                    PRILALIO.Events.EN54Events.OnSystemSoftwareError("Amplifier meter subscription processor has failed");
                }
            }
        }

        /// <summary>
        /// Gets the int value for signed or unsigned byte, word, ulong, long and inc types.
        /// </summary>
        /// <param name="t">data Type</param>
        /// <param name="iba">Value received</param>
        /// <returns>Int value</returns>
        private int GetIntValue(DataTypeEnum t, IByteArray iba)
        {
            StateVariable sv = iba as StateVariable;
            try
            {
                // Float, 64-bit and other types give 0, which never passes the threshold. A ULONG
                // above int.MaxValue wraps to a negative number when cast.
                switch (t)
                {
                    case DataTypeEnum.WORD:
                        WORD word = sv.Value as WORD;
                        return word.Value;
                    case DataTypeEnum.UWORD:
                        UWORD uword = sv.Value as UWORD;
                        return uword.Value;
                    case DataTypeEnum.UBYTE:
                        UBYTE ubyte = sv.Value as UBYTE;
                        return ubyte.Value;
                    case DataTypeEnum.ULONG:
                        ULONG ulongValue = sv.Value as ULONG;
                        return (int)ulongValue.Value;
                    case DataTypeEnum.LONG:
                        LONG ll = sv.Value as LONG;
                        return ll.Value;
                    case DataTypeEnum.BYTE:
                        BYTE bbb = sv.Value as BYTE;
                        return bbb.Value;
                    default:
                        return 0;

                }
            }
            catch (Exception ex)
            {
                _log.addErrorLogEvent("Log_GetIntValue_Error", ex.ToString(), "Log_GetIntValue");
                return 0;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when a fault has been triggered or reset.
        /// </summary>        
        void EN54Events_FaultReset(object sender, EventArgs e)
        {
            // Makes the next tick with no audio raise the loss event again, even if no audio was
            // already being reported.
            _previousHeardAudio = true;
        }

        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Clearing and testing the flag under the lock means a reading that arrives during the
            // check falls into the next window.
            lock (_heardAudioLock)
            {
                // An event fires only on a change: audio after none raises true, and none after
                // audio raises false.
                if (_heardAudio)
                {
                    _heardAudio = false;
                    if (_previousHeardAudio == false)
                    {
                        // Raise the event.
                        PRILALIO.Events.EN54Events.OnAmplifierHeardAudioStatusChange(new AmplifierHeardAudioStatusChangedEventArgs(_ipAddress, true));
                        _log.addDebugLogEvent("Clearing no audio heard on amplifier event firing");
                    }
                    _previousHeardAudio = true;
                }
                else
                {
                    if (_previousHeardAudio == true)
                    {
                        // Raise the event.
                        PRILALIO.Events.EN54Events.OnAmplifierHeardAudioStatusChange(new AmplifierHeardAudioStatusChangedEventArgs(_ipAddress, false));
                        _log.addDebugLogEvent("No audio heard on amplifier event firing");
                    }
                    _previousHeardAudio = false;
                }
            }
        }

        #endregion

        #region IMessageHandler Members

        /// <summary>
        /// Process HiQNet messages.
        /// </summary>
        /// <param name="msg">Message to process.</param>
        /// <returns>True on success.</returns>
        public bool ProcessMessage(EvdeRex.HiQNet.Core.HiQNetMessage msg)
        {
            // Put message in the queue.
            try
            {
                this._messageQueue.Enqueue(msg);
            }
            catch (Exception ex)
            {
                this._log.addErrorLogEvent("Log_Enqueue_Message_Error", ex.ToString(), "Log_Enqueue_Message");
                return false;
            }
            return true;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Stops the processing thread and the timer.
        /// </summary>
        public void Dispose()
        {
            // Waits only 100 ms for the processing thread before aborting it.
            StopThreads();
        }

        #endregion

    }
}
