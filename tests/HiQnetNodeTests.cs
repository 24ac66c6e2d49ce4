using System;
using System.Net;
using System.Net.Sockets;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads;
using EvdeRex.HiQNet.DSPObjects;
using HiQnetServer;
using HiQnetServer.Routing;
using Xunit;

namespace Tests
{
    public class HiQnetNodeTests
    {
        /// <summary>
        /// A DiscoInfo query from a device at 127.0.0.1 with node address 0x0042.
        /// </summary>
        private static byte[] DiscoQueryFromPeer()
        {
            // The serial 0102 and node 0042 are what the cache assertions below expect.
            var device = new HiQNetDevice("127.0.0.1", "0102", "0042", "001122334455", false, "255.0.0.0", "127.0.0.1");
            return new HiQNetMessage
            {
                SourceAddress = new HiQNetAddress("0042"),
                DestinationAddress = new HiQNetAddress("FFFF"),
                FlagsField = new Flags(new byte[] { 0x00, 0x00 }),
                HopCount = new UBYTE(0),
                Payload = device.ToDiscoInfo()
            }.GetBytes();
        }

        [Fact]
        public void NodeCachesADiscoveredDeviceAnswersItsQueryAndFreesThePort()
        {
            Assert.True(HiQnetNode.Instance.Start(true, false));
            try
            {
                // The listener binds on its own thread.
                for (int i = 0; i < 50 && !HiQnetNode.Instance.PortInUse(3804); i++)
                    System.Threading.Thread.Sleep(20);
                Assert.True(HiQnetNode.Instance.PortInUse(3804));
                using (var peer = new UdpClient())
                {
                    // The device's own HiQnet port, on loopback: the node sends its answer there.
                    peer.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    // ReuseAddress must be set before Bind so this socket can share 3804 with the
                    // node's listener.
                    peer.Client.Bind(new IPEndPoint(IPAddress.Loopback, 3804));
                    // Receive throws after 2 s instead of hanging when no answer comes.
                    peer.Client.ReceiveTimeout = 2000;
                    Assert.True(HiQnetNode.Instance.PortInUse(3804)); // two listeners now

                    // The listener keeps loopback senders out, so the query enters where the
                    // listener hands its datagrams on.
                    new HiQnetByteParser().Parse(DiscoQueryFromPeer());

                    Assert.Equal("127.0.0.1", HiQnetDeviceCache.Instance.GetIpByNodeAddress("0042"));
                    Assert.Equal("0102", HiQnetDeviceCache.Instance.GetSerialNumberByIp("127.0.0.1"));

                    DiscoInfo answer = null;
                    // Other datagrams may reach this port first, so up to five are read while
                    // looking for the Information-flagged DiscoInfo.
                    for (int i = 0; i < 5 && answer == null; i++)
                    {
                        IPEndPoint from = null;
                        var message = new HiQNetMessage(peer.Receive(ref from));
                        if (message.FlagsField.Information)
                            answer = message.Payload as DiscoInfo;
                    }
                    Assert.NotNull(answer);
                    Assert.Equal(HiQnetNode.Instance.Server.IPAddress, answer.NetworkInfo.IpAddress.Value);
                }
            }
            finally
            {
                // Stop runs in finally so a failed assertion still frees port 3804.
                Assert.True(HiQnetNode.Instance.Stop());
            }
            // Checked after the peer socket is disposed, so only the node could still hold the
            // port.
            Assert.False(HiQnetNode.Instance.PortInUse(3804));
        }
    }
}
