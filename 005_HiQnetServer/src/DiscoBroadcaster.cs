/*
 * Sends HiQnet Disco messages that describe the local device, both on a repeating timer and
 * whenever HiQnetServerEvents raises HiQnetDiscoToSend. The constructor subscribes to that event.
 * Start creates a timer whose callback broadcasts a query Disco to BroadcastAddress, and Stop
 * disposes the timer. Both paths build the message in SendDiscoInfo. It hands the message to the
 * interop manager when that reports Started, and otherwise sends it as one UDP datagram to the
 * given IP on the standard HiQnet port.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.DSPObjects;
using HiQnetServer.Events;

namespace HiQnetServer
{
    public class DiscoBroadcaster
    {
        private bool _running;

        /// <summary>
        ///     Our details
        /// </summary>
        private HiQNetDevice _server;

        private Thread _broadcastDiscoThread;

        private Timer _broadcastDiscoTimer;

        /// <summary>
        /// Where the query Disco goes: the app setting HiQnetBroadcastAddress, else the broadcast
        /// address.
        /// </summary>
        public static string BroadcastAddress
        {
            // ConfigurationManager.AppSettings yields null for a missing key, so the ?? falls back
            // to the limited broadcast address. A configured value must parse with
            // IPAddress.Parse, or each timed send fails inside SendDiscoInfo and only the
            // exception message is printed.
            get { return System.Configuration.ConfigurationManager.AppSettings["HiQnetBroadcastAddress"] ?? "255.255.255.255"; }
        }
        
        public DiscoBroadcaster(HiQNetDevice server)
        {
            _server = server;
            // The subscription is on a static event and Stop does not remove it, so
            // event-requested Discos keep going out after Stop.
            HiQnetServerEvents.HiQnetDiscoToSend += HiQnetServerEvents_HiQnetDiscoToSend;
        }

        /// <summary>
        /// This is the timer callback. It always sends a query Disco with destination node "FFFF",
        /// and the empty catch keeps any exception off the timer's thread-pool thread.
        /// </summary>
        private void BroadcastDisco(object state)
        {
            try
            {
                SendDiscoInfo(BroadcastAddress, true, "FFFF");
            }
            catch
            {

            }
        }

        private void SendDiscoInfo(string ip, bool query, string destinationhiqnetaddress)
        {
            // Query Discos carry flags "0000" and all others carry "0004"; the hex string becomes
            // the raw flag bytes.
            string flags = "0004";
            if (query)
            {
                flags = "0000";
            }
            try
            {
                HiQNetMessage disco = new HiQNetMessage();
                // Eight zero characters are appended to both node strings to form the full
                // HiQNetAddress values.
                disco.SourceAddress = new HiQNetAddress(_server.HiQnetAddress + "00000000");
                disco.DestinationAddress = new HiQNetAddress(destinationhiqnetaddress + "00000000");
                disco.FlagsField = new Flags(flags.HexStringToByteArray());

                // Sequence number, version and hop count are fixed for every Disco sent from here.
                disco.SequenceNumber = new UWORD(0);
                disco.Version = new UBYTE(2);
                disco.HopCount = new UBYTE(0);
                
                disco.Payload = _server.ToDiscoInfo();

                // Each UDP send uses its own short-lived UdpClient, so no socket is held between
                // Discos.
                if (!Interop.InteropManager.Instance.Started)
                {
                    byte[] buffer = disco.GetBytes();
                    UdpClient client = new UdpClient();
                    IPEndPoint ep = new IPEndPoint(IPAddress.Parse(ip), HiQNetConstants.HiQNetStandardPort);
                    client.Send(buffer, buffer.Length, ep);
                    client.Close();
                }
                else
                {
                    Interop.InteropManager.Instance.SendDiscoData(disco);
                }
            }
            catch (ThreadInterruptedException e)
            {

            }
            catch (ThreadAbortException e)
            {

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        void HiQnetServerEvents_HiQnetDiscoToSend(object sender, HiQnetDiscoToSendEventArgs e)
        {
            SendDiscoInfo(e.IP, e.Query, e.DestinationHiQnetAddress);
        }


        public bool Start()
        {
            try
            {
                _running = true;
                // Due time 0 makes the first broadcast fire at once, then every 30000 ms (30
                // seconds) until Stop disposes the timer.
                _broadcastDiscoTimer = new Timer(BroadcastDisco, null, 0, 30000);
                return true;
            }
            catch
            {
                _running = false;
                return false;
            }
        }

        public void Stop()
        {
            _running = false;
            if (_broadcastDiscoTimer != null)
            {
                _broadcastDiscoTimer.Dispose();
            }
        }
    }
}
