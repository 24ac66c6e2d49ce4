/*
 * Declares the native entry points of HiQnetListenerClient.dll with the cdecl calling convention,
 * and HQLClient wraps each one. The two delegates given to CreateHiQnetListenerClient are
 * marshalled as function pointers, and FrameInfo is passed by reference so the native side works
 * on the caller's structure.
 */
using System;
using System.Runtime.InteropServices;

namespace TELTANEX.VALRIBEX.Networking
{
    internal class HQLInterop
    {
        public const string _dllName = "HiQnetListenerClient.dll";

        /// <summary>
        /// The returned handle is the listener argument of every other call here and is released by
        /// DestroyHiQnetListenerClient.
        /// </summary>
        [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CreateHiQnetListenerClient(MulticastDelegate rcvFuncPtr, MulticastDelegate errFuncPtr);

        [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestroyHiQnetListenerClient(IntPtr listener);

        [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AttachHiQnetListener(IntPtr listener, UInt16 nodeAddress, UInt32 ipAddress);

        [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DetachHiQnetListener(IntPtr listener, UInt16 nodeAddress, UInt32 ipAddress);
        
        [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ShowStatisticsWindow(IntPtr listener, int visible);

        [DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendHiQnetFrame(IntPtr listener, ref FrameInfo frameInfo);
    }
}
