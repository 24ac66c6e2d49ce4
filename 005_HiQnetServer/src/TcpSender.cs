/*
 * Singleton sender that pushes raw bytes to a device over a short-lived TCP connection on the
 * standard HiQnet port.
 */
namespace HiQnetServer
{
	using System;
	using System.Net.Sockets;
	using EvdeRex.HiQNet.Core;

	public class TcpSender
	{
		private static readonly TcpSender _instance = new TcpSender();

		public static TcpSender Instance
		{
			get
			{
				return _instance;
			}
		}

		public bool SendHiQnetMessage(HiQNetMessage msg, string ip)
		{ 
            return false;
		}

        /// <summary>
        /// Each call opens a new connection, writes and flushes the data, then waits up to 5000 ms
        /// for one reply and discards it. Read failures are swallowed. Connect and write failures
        /// propagate, so true means only that no exception escaped.
        /// </summary>
        public bool SendBytes(byte[] data, string ip)
        {

            using (var client = new TcpClient(ip, HiQNetConstants.HiQNetStandardPort))
            {
                using (NetworkStream stream = client.GetStream())
                {

                    stream.Write(data, 0, data.Length);
                    stream.Flush();

                    stream.ReadTimeout = 5000;
                    var readBuffer = new byte[4096];
                    try
                    {
                        stream.Read(readBuffer, 0, readBuffer.Length);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        readBuffer = null;
                    }
                }
            }
            return true;
        }
    }
}
