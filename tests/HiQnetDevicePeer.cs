using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.DSPObjects;
using HiQnetServer;

namespace Tests
{
    /// <summary>
    /// A HiQnet device on loopback for the tests: node 0x0042 at 127.0.0.1. It takes the TCP
    /// connection that the node (or HQ) opens to its port and keeps the bytes it receives.
    /// </summary>
    public sealed class HiQnetDevicePeer : IDisposable
    {
        public const string IP = "127.0.0.1";
        public const string Node = "0042";

        private readonly TcpListener _listener;
        private readonly List<byte> _received = new List<byte>();
        private TcpClient _client;

        public HiQnetDevicePeer()
        {
            _listener = new TcpListener(IPAddress.Loopback, 3804);
            // A connection that HQ's listener closed may still wait out its TIME_WAIT on this port.
            _listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _listener.Start();
        }

        /// <summary>
        /// A message from this device with the given payload.
        /// </summary>
        public static byte[] Message(EvdeRex.HiQNet.Core.Payloads.IPayload payload, bool information = false)
        {
            var message = new HiQNetMessage
            {
                SourceAddress = new HiQNetAddress(Node),
                DestinationAddress = new HiQNetAddress("FFFF"),
                FlagsField = new Flags(new byte[] { 0x00, 0x00 }),
                HopCount = new UBYTE(0),
                Payload = payload
            };
            message.FlagsField.Information = information;
            return message.GetBytes();
        }

        /// <summary>
        /// The DiscoInfo with which this device answers discovery.
        /// </summary>
        public static byte[] DiscoInfo()
        {
            return Message(new HiQNetDevice(IP, "0102", Node, "001122334455", false, "255.0.0.0", IP).ToDiscoInfo(), true);
        }

        /// <summary>
        /// Waits (bounded) for the connection to this device and starts reading it.
        /// </summary>
        public void Accept()
        {
            for (int i = 0; i < 100 && !_listener.Pending(); i++)
                Thread.Sleep(50);
            _client = _listener.AcceptTcpClient();
            new Thread(Read) { IsBackground = true }.Start();
        }

        public void Send(byte[] bytes)
        {
            _client.GetStream().Write(bytes, 0, bytes.Length);
        }

        private void Read()
        {
            var buffer = new byte[4096];
            try
            {
                int count;
                while ((count = _client.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                    lock (_received)
                        _received.AddRange(buffer.Take(count));
            }
            catch (Exception)
            {
                // the connection was closed
            }
        }

        /// <summary>
        /// The messages received so far, each parsed on its own.
        /// </summary>
        public List<HiQNetMessage> Messages()
        {
            byte[] bytes;
            lock (_received)
                bytes = _received.ToArray();
            var messages = new List<HiQNetMessage>();
            for (int offset = 0; offset + 25 <= bytes.Length;)
            {
                int length = (int)new ULONG(bytes.GetRange(offset + 2, 4)).Value;
                if (length < 25 || offset + length > bytes.Length)
                    break;
                try
                {
                    messages.Add(new HiQNetMessage(bytes.GetRange(offset, length)));
                }
                catch (Exception)
                {
                    // a payload that 001 does not read
                }
                offset += length;
            }
            return messages;
        }

        /// <summary>
        /// Waits (bounded) for a received message that matches.
        /// </summary>
        public HiQNetMessage WaitFor(Func<HiQNetMessage, bool> match, int milliseconds = 5000)
        {
            for (int waited = 0; waited < milliseconds; waited += 50)
            {
                var found = Messages().FirstOrDefault(match);
                if (found != null)
                    return found;
                Thread.Sleep(50);
            }
            return null;
        }

        public void Dispose()
        {
            if (_client != null)
                _client.Close();
            _listener.Stop();
        }
    }

    /// <summary>
    /// Waits (bounded) for a condition.
    /// </summary>
    public static class Wait
    {
        public static bool Until(Func<bool> condition, int milliseconds = 5000)
        {
            for (int waited = 0; waited < milliseconds && !condition(); waited += 20)
                Thread.Sleep(20);
            return condition();
        }
    }
}
