/*
 * Connects the node to a native HiQnet listener through one shared HQLClient. Start acts only on
 * its first call: it attaches the client with the server's HiQnet and IP addresses converted to
 * numbers and subscribes to the client's frame event. Each frame received is copied into a managed
 * HiQNetMessage and raised as a HiQnetServerEvents message. SendDiscoData sends discovery messages
 * back out as native frames, so Start must run first to set _server and _interopclient.
 */
using System;
using System.Text;
using TELTANEX.VALRIBEX.Networking;
using System.Runtime.InteropServices;
using EvdeRex.HiQNet.DSPObjects;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.Payloads;
using HiQnetServer.Events;

namespace HiQnetServer.Interop
{
    public class InteropManager
    {
        private static readonly InteropManager _instance;

        private HQLClient _interopclient;
        private HiQNetDevice _server;
        private bool _started;

        static InteropManager()
        {
            _instance = new InteropManager();
        }

        private InteropManager()
        {

        }

        public static InteropManager Instance
        {
            get
            {
                return _instance;
            }
        }


        public bool Started
        {
            get
            {
                return _started;
            }
        }
        
        

        void _interopclient_ReceiveHiQnetFrame(ref FrameInfo frameInfo, ushort protocolInfoLength, IntPtr protocolInfo)
        {
            try
            {
                // Each byte is copied from the native frame pointer into a managed array before
                // the message is built; any failure drops the frame silently.
                byte[] msgbytes = new byte[frameInfo.frameLength];

                for (int i = 0; i < frameInfo.frameLength; i++)
                {
                    msgbytes[i] = Marshal.ReadByte(frameInfo.frame, i);
                }


                HiQNetMessage msg = new HiQNetMessage(msgbytes);

                HiQnetServerEvents.OnHiQnetMessageReceived(msg);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reads the string as hexadecimal, so "1A2B" gives 0x1A2B; a value above FFFF or a non-hex
        /// character makes ushort.Parse throw.
        /// </summary>
        private ushort BuildUshortNodeAddress(string hiqnetaddress)
        {

            ushort address = ushort.Parse(hiqnetaddress, System.Globalization.NumberStyles.AllowHexSpecifier);
            return address;

        }

        private uint BuildUintIpAddress(string ipaddress)
        {

            System.Net.IPAddress ip = System.Net.IPAddress.Parse(ipaddress);

            byte[] bytes = ip.GetAddressBytes();
            uint sum = (uint)(bytes[3] << 24);
            sum += (uint)bytes[2] << 16;
            sum += (uint)bytes[1] << 8;
            sum += (uint)bytes[0];

            return sum;
        }



        public void Start(HiQNetDevice server)
        {
            // Later calls do nothing, even with a different server, because _started stays true.
            if (!_started)
            {
                _server = server;
                //need a client to listen on the server address
                _interopclient = new HQLClient();

                ushort adrs = BuildUshortNodeAddress(server.HiQnetAddress);
                uint ipa = BuildUintIpAddress(server.IPAddress);

                _interopclient.AttachHiQnetListener(adrs, ipa);

                _interopclient.ReceiveHiQnetFrame += new ReceiveHiQnetFrameHandler(_interopclient_ReceiveHiQnetFrame);

                _started = true;
            }
        }

        
        public unsafe void SendDiscoData(HiQNetMessage message)
        {
            // Only messages whose payload is DiscoInfo are sent; any other message returns without
            // effect.
            if (message.Payload is DiscoInfo)
            {
                DiscoInfo info = message.Payload as DiscoInfo;

                byte[] bytes = message.GetBytes();

                IntPtr pFrame;
                // The array must stay pinned while native code reads pFrame, since the garbage
                // collector could otherwise move it.
                unsafe
                {
                    // The array stays pinned until the frame has been sent.
                    fixed (byte* pbytes = bytes)
                    {
                        pFrame = new IntPtr(pbytes);

                // Source node and IP come from the server given to Start; the target node comes
                // from the message's destination address as hex text, and the target IP from the
                // DiscoInfo's network info.
                ushort nodeaddy = BuildUshortNodeAddress(_server.HiQnetAddress);
                uint ipaddy = BuildUintIpAddress(_server.IPAddress);

                ushort destnodeadd = BuildUshortNodeAddress(message.DestinationAddress.GetNodeAddress().ByteArrayToHexString(false));
                uint destipadd = BuildUintIpAddress(info.NetworkInfo.IpAddress.Value);


                FrameInfo frInfo = new FrameInfo();
                frInfo.frame = pFrame;
                frInfo.frameLength = bytes.Length;
                frInfo.ipAddressSource = ipaddy;
                frInfo.nodeAddressSource = nodeaddy;
                frInfo.ipAddressTarget = destipadd;
                frInfo.nodeAddressTarget = destnodeadd;

                _interopclient.SendHiQnetFrame(ref frInfo);
                    }
                }
            }
        }
    }
}
