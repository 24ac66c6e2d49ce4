/*
 * Wraps one native HiQnet listener client handle. The receive and error delegates are made in the
 * constructor and handed to native code when the first AttachHiQnetListener creates the handle;
 * native callbacks then arrive through RcvCallback and ErrCallback and are forwarded to the public
 * events. Each native call is made under a lock on the instance, and any exception from it becomes
 * the result 1. Disposal destroys the native handle once, whether from Dispose or from the
 * finalizer.
 */
using System;
using System.Diagnostics;


namespace TELTANEX.VALRIBEX.Networking
{
    public class HQLClient : IHiQnetListenerClient, IDisposable
    {
        ReceiveHiQnetFrameHandler rcvFuncPtr; //delegate objects must be preserved to not get garbage collected. Preserve as member.
        HQLSocketErrorHandler errFuncPtr;
        /// <summary>
        /// Zero until the first AttachHiQnetListener call creates the native client, and again
        /// after disposal.
        /// </summary>
        IntPtr _listener = IntPtr.Zero;
        bool _alreadyDisposed = false;

        #region constructor
        //Lifecycle
        public HQLClient()
        {
            rcvFuncPtr = new ReceiveHiQnetFrameHandler(RcvCallback);
            errFuncPtr = new HQLSocketErrorHandler(ErrCallback);
        }
        #endregion

        #region destructor
        ~HQLClient()
        {
            Dispose(false);
        }

        /// <summary>
        /// isDisposing is true only when called from Dispose, and then the event subscribers are
        /// cleared too. The native handle is destroyed in both paths, and _alreadyDisposed makes
        /// any later call do nothing.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            lock (this)
            {
                if (_alreadyDisposed == false)
                {
                    if (isDisposing)
                    {
                        ReceiveHiQnetFrame = null;
                        HQLSocketError = null;
                    }

                    // Free native resources
                    if (_listener != IntPtr.Zero)
                    {
                        try
                        {
                            // If destroying throws, the handle and delegates are kept, but
                            // _alreadyDisposed is still set, so no later call tries again.
                            HQLInterop.DestroyHiQnetListenerClient(_listener);

                            _listener = IntPtr.Zero;

                            // The delegates are released only after the native client is gone,
                            // since native code may call them until then.
                            rcvFuncPtr = null;
                            errFuncPtr = null;
                            

                        }
                        catch (Exception)
                        {                            
                        }
                    }

                    _alreadyDisposed = true;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because the native handle has already been released here.
            GC.SuppressFinalize(this);
        }
        #endregion
        #region properties
        /// <summary>
        /// True when any process named HiQnetListener is running; an exception while listing
        /// processes counts as not running.
        /// </summary>
        public static bool IsHiQnetListenerRunning
        {
            get
            {
                bool isHiQnetListenerRunning = false;
                try
                {
                    Process[] hqlProcList = Process.GetProcessesByName("HiQnetListener");
                    isHiQnetListenerRunning = (hqlProcList != null && hqlProcList.Length > 0);
                }
                catch
                {
                    isHiQnetListenerRunning = false;
                }
                return isHiQnetListenerRunning;
            }
        }
        #endregion
        #region public events
        public event ReceiveHiQnetFrameHandler ReceiveHiQnetFrame;

        public event HQLSocketErrorHandler HQLSocketError;
        #endregion
        #region native method wrappers
        /// <summary>
        /// Attaches a client to a specified NodeAddrss and IP address
        /// </summary>
        /// <param name="nodeAddress">NodeAddress attaching to the HiQnetListener instance</param>
        /// <param name="ipAddress">Fully qualified IP address attaching to the HiQnetListener instance</param>
        /// <returns>0 for success, 1 otherwise</returns>
        public int AttachHiQnetListener(UInt16 nodeAddress, UInt32 ipAddress)
        {
            lock (this)
            {
                // The native client is created lazily on the first attach with the two stored
                // delegates; if creation throws, for example because the DLL cannot be loaded, 1
                // is returned and _listener stays zero.
                if (_listener == IntPtr.Zero)
                {
                    //if the HiQnetListener.dll hasn't been loaded, so that the classes defined
                    //within it are available to this process, then create it as early as possible
                    try
                    {
                        _listener = HQLInterop.CreateHiQnetListenerClient(rcvFuncPtr, errFuncPtr);
                    }
                    catch (Exception)
                    {
                        
                        return 1;
                    }

                }


                int attachResult = 0;
                try
                {
                    attachResult = HQLInterop.AttachHiQnetListener(_listener, nodeAddress, ipAddress);

                    return attachResult;
                }
                catch (Exception)
                {
                    
                    return 1;
                }
                
            }
        }

        /// <param name="nodeAddress">NodeAddress attaching to the HiQnetListener instance</param>
        /// <param name="ipAddress">Fully qualified IP address attaching to the HiQnetListener instance</param>
        /// <returns>0 for success, 1 otherwise</returns>
        public int DetachHiQnetListener(UInt16 nodeAddress, UInt32 ipAddress)
        {
            lock (this)
            {               
               int retval = 0;
               try
               {
                   retval = HQLInterop.DetachHiQnetListener(_listener, nodeAddress, ipAddress);
                   return retval;
               }
               catch (Exception ex)
               {

                   return 1;
               }
                
            }
        }

        /// <param name="nodeAddress">NodeAddress attaching to the HiQnetListener instance</param>
        /// <returns>0 for success, 1 otherwise</returns>
        public int DetachHiQnetListener(UInt16 nodeAddress)
        {
            // Forwards with 0xffffffff as the IP address.
            return DetachHiQnetListener(nodeAddress, 0xffffffff);
        }

        /// <summary>
        /// Sends a fully constructed HiQnet Command frame to the
        /// HiQnetListener where it is transmitted accordingly
        /// </summary>
        /// <param name="frameInfo"><see cref="FrameInfo"/> Structure representing a fully constructed HiQnet frame</param>
        /// <returns>0 for success, 1 otherwise</returns>
        public int SendHiQnetFrame(ref FrameInfo frameInfo)
        {
            lock (this)
            {
                int retval = 0;
                try
                {
                    retval = HQLInterop.SendHiQnetFrame(_listener, ref frameInfo);
                    return retval;
                }
                catch (Exception)
                {
                    return 1;
                }
            }
        }

        public int ShowStatisticsWindow(bool visible)
        {
            lock (this)
            {
                

                int retval = 0;
                try
                {
                    // The flag goes to native code as 1 for true and 0 for false.
                    retval = HQLInterop.ShowStatisticsWindow(_listener, visible ? 1 : 0);

                    return retval;
                }
                catch (Exception)
                {
                    return 1;
                }
                
            }
        }

        #endregion
        #region Custom methods

        /// <summary>
        /// Returns 1 unless the listener process is found; otherwise it attaches with node and IP
        /// zero, shows the statistics window, then detaches, each step running only if the previous
        /// one returned 0. The nested lock(this) calls are allowed because Monitor locks are
        /// re-entrant on the same thread.
        /// </summary>
        internal int ShowStatisticsWindowLoadSim()
        {
            lock (this)
            {
                int result = 1;
                if (IsHiQnetListenerRunning)
                {
                    result = this.AttachHiQnetListener(0x0000, 0x00000000);
                    if (result == 0)
                    {
                        result = this.ShowStatisticsWindow(true);
                    }
                    if (result == 0)
                    {
                        result = this.DetachHiQnetListener(0x0000);
                    }
                }
                return result;
               
                
            }
        }
        #endregion
        #region private callback methods
        /// <summary>
        /// Forwards native frames to ReceiveHiQnetFrame subscribers; their exceptions are swallowed
        /// so none travels back into the native caller.
        /// </summary>
        private void RcvCallback(ref FrameInfo frameInfo, UInt16 protocolInfoLength, IntPtr protocolInfo)
        {
            if (ReceiveHiQnetFrame != null)
            {
                try
                {
                    ReceiveHiQnetFrame(ref frameInfo, protocolInfoLength, protocolInfo);
                }
                catch (Exception)
                {
                    //Eat any errors
                }
                
            }
        }

        /// <summary>
        /// Same pattern for socket errors, forwarded to HQLSocketError subscribers.
        /// </summary>
        private void ErrCallback(ref ErrorInfo errorInfo, ref FrameInfo frameInfo)
        {
            if (HQLSocketError != null)
            {
                try
                {
                    HQLSocketError(ref errorInfo, ref frameInfo);
                }
                catch (Exception)
                {
                    //Eat any errors.
                }
            }
        }
        #endregion
    }
}
