/*
 * Interop definitions for a native HiQnet listener. The two structs use sequential layout with
 * Pack = 1, so there is no padding, and field order and sizes must match the native side exactly.
 * Frame data travels as a pointer plus a length in FrameInfo. Error details arrive as pointers to
 * messages. Calls return Int32 status values.
 */
using System;
using System.Runtime.InteropServices;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// protocolInfo is a raw pointer whose length is given by protocolInfoLength.
    /// </summary>
    public delegate void ReceiveHiQnetFrameHandler(ref FrameInfo frameInfo, UInt16 protocolInfoLength, IntPtr protocolInfo);

    public delegate void HQLSocketErrorHandler(ref ErrorInfo errorInfo, ref FrameInfo frameInfo);

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct FrameInfo
	{
        public Int32 frameLength;
        /// <summary>
        /// Points to frameLength bytes of frame data owned outside the managed heap.
        /// </summary>
        public IntPtr frame;
        public UInt32 ipAddressTarget;
        public UInt32 ipAddressSource;
        public UInt16 nodeAddressTarget;
        public UInt16 nodeAddressSource;
	}

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ErrorInfo
    {
        public Int32 tcp;
        public UInt32 ipAddress;
        public Int32 direction;
        public Int32 status;
        public IntPtr errorMessage;
        public Int32 socketErrorCode;
        public IntPtr socketErrorMessage;
    }

    public interface IHiQnetListenerClient
    {
        event ReceiveHiQnetFrameHandler ReceiveHiQnetFrame;

        event HQLSocketErrorHandler HQLSocketError;

        Int32 AttachHiQnetListener(UInt16 nodeAddress, UInt32 ipAddress);

        Int32 SendHiQnetFrame(ref FrameInfo frameInfo);
        
        Int32 DetachHiQnetListener(UInt16 nodeAddress, UInt32 ipAddress);

        /// <summary>
        /// Overload that detaches by node address alone, without an IP.
        /// </summary>
        Int32 DetachHiQnetListener(UInt16 nodeAddress);

        Int32 ShowStatisticsWindow(Boolean visible);
    }
}
