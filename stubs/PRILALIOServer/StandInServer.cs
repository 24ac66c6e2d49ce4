// A stand-in of the system's server, for running and testing the client here: it takes one
// BinaryFormatter Command per TCP connection on port 16002, answers with one CommandResponse and
// closes the connection, and announces itself with "PRILALIOServer <ip>" (UTF-16LE) on UDP 16001.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using PRILALIO;

namespace PRILALIOServer
{
    public sealed class StandInServer : IDisposable
    {
        public const int CommandPort = 16002;
        public const int AnnouncePort = 16001;

        private readonly string _address;
        private readonly string _announceAddress;
        private readonly TcpListener _listener;
        private Thread _acceptThread;
        private Timer _announcer;
        private volatile bool _running;

        /// <summary>
        /// A null or empty address listens on every address of the machine and names its own
        /// network address; a null or empty announce address announces to that address.
        /// </summary>
        public StandInServer(string address, string announceAddress, Users users)
        {
            string own = OwnAddress();
            _address = string.IsNullOrEmpty(address) ? own : address;
            _announceAddress = string.IsNullOrEmpty(announceAddress) ? own : announceAddress;
            _listener = new TcpListener(string.IsNullOrEmpty(address) ? IPAddress.Any : IPAddress.Parse(address), CommandPort);
            State = new ServerState(users);
        }

        public ServerState State { get; private set; }
        public string Address { get { return _address; } }
        public string AnnounceAddress { get { return _announceAddress; } }

        /// <summary>
        /// The first IPv4 address of an up, multicast-capable, non-loopback adapter: one that the
        /// client's UDPListener binds. Without one, the loopback address.
        /// </summary>
        private static string OwnAddress()
        {
            IPAddress own = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.SupportsMulticast && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses.Select(a => a.Address))
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
            return (own ?? IPAddress.Loopback).ToString();
        }

        public void Start()
        {
            _running = true;
            _listener.Start();
            _acceptThread = new Thread(Accept) { IsBackground = true, Name = "PRILALIOServer commands" };
            _acceptThread.Start();
            _announcer = new Timer(Announce, null, 0, 2000);
        }

        private void Announce(object state)
        {
            try
            {
                byte[] text = Encoding.Unicode.GetBytes("PRILALIOServer " + _address);
                using (var udp = new UdpClient { EnableBroadcast = true })
                    udp.Send(text, text.Length, new IPEndPoint(IPAddress.Parse(_announceAddress), AnnouncePort));
            }
            catch (SocketException)
            {
                // no network to announce on
            }
        }

        private void Accept()
        {
            while (_running)
            {
                try
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    new Thread(() => Answer(client)) { IsBackground = true }.Start();
                }
                catch (SocketException)
                {
                    // the listener was stopped
                }
            }
        }

        /// <summary>
        /// One call: the Command in, the CommandResponse out, then the connection closes so that
        /// the client's read loop ends.
        /// </summary>
        private void Answer(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var formatter = new BinaryFormatter();
                CommandResponse response;
                try
                {
                    response = State.Handle((Command)formatter.Deserialize(stream));
                }
                catch (Exception e)
                {
                    State.Log.addErrorLogEvent("Log_Bad_Command", e.ToString(), "StandInServer");
                    response = new CommandResponse { Response = ResponseTypes.Error };
                }
                using (var buffer = new MemoryStream())
                {
                    formatter.Serialize(buffer, response);
                    stream.Write(buffer.ToArray(), 0, (int)buffer.Length);
                }
            }
        }

        public void Dispose()
        {
            _running = false;
            if (_announcer != null)
                _announcer.Dispose();
            _listener.Stop();
        }
    }
}
