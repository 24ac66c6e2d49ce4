/*
 * Groups a TCP client, its stream and a 4096-byte read buffer.
 */
using System.Net.Sockets;

namespace PRILALIO
{
    class ReceiveState
    {
        public TcpClient client;
        public NetworkStream stream;
        public byte[] Buffer = new byte[4096];
    }
}
