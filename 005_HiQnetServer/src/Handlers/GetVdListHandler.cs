/*
 * Answers GetVDList messages by sending a GetVDList request back to the sender. ProcessMessage
 * takes the node part of the source address and looks up its IP in HiQnetDeviceCache. When an IP
 * is found, SendGetVDList sends the request by UDP to that IP on the standard port. The Type
 * property is what the event bus matches against the message ID to select this handler.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads;
using EvdeRex.HiQNet.Enums;
using HiQnetServer.Interfaces;
using HiQnetServer.Routing;

namespace HiQnetServer.Handlers
{
    public class GetVdListHandler : IMessageHandler
    {
        public GetVdListHandler()
        {


        }

        public bool ProcessMessage(HiQNetMessage msg)
        {
            try
            {
                // The node bytes become a hex string, which serves both as the cache lookup key
                // and as the destination node of the reply.
                string node = msg.SourceAddress.GetNodeAddress().ByteArrayToHexString(false);
                string ip = HiQnetDeviceCache.Instance.GetIpByNodeAddress(node);
                if (ip != string.Empty)
                {
                    SendGetVDList(ip, "0004", node);
                }
            }
            catch
            {
                // Only a failure in the address or cache lookup yields false. Send errors are
                // swallowed inside SendGetVDList, so a true result does not mean the datagram
                // left.
                return false;

            }
            return true;
        }


        /// <summary>
        ///     Sends a message to the currently connected device
        ///     Requesting a list of Virtual Devices
        /// </summary>
        private void SendGetVDList(string ip, string flags, string destinationhiqnetaddress)
        {
            try
            {
                HiQNetMessage message = new HiQNetMessage();
                // The source is the shared node's server address rather than a per-connection
                // device, with eight zero characters appended as for the destination.
                message.SourceAddress = new HiQNetAddress(HiQnetNode.Instance.Server.HiQnetAddress + "00000000");
                message.DestinationAddress = new HiQNetAddress(destinationhiqnetaddress + "00000000");
                message.FlagsField = new Flags(flags.HexStringToByteArray());
                message.SequenceNumber = new UWORD(0);
                message.Version = new UBYTE(2);
                message.HopCount = new UBYTE(0);

                GetVDList list = new GetVDList();
                // The workgroup path is a fixed four-byte STRING, and the device list is left
                // empty, unlike the request built in HiQnetDeviceConnection.
                list.WorkgroupPath = new STRING(new byte[4] { 0, 2, 0, 0 });
                message.Payload = list;
                byte[] buffer = message.GetBytes();
                UdpClient client = new UdpClient();
                IPEndPoint ep = new IPEndPoint(IPAddress.Parse(ip), HiQNetConstants.HiQNetStandardPort);
                client.Send(buffer, buffer.Length, ep);
                client.Close();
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




        public MessageType Type
        {
            // The event bus casts this value to int and compares it with the incoming MessageId,
            // so changing it changes which messages reach this handler.
            get { return MessageType.GetVDList; }
        }


        public void Dispose()
        {
          
        }
    }
}
