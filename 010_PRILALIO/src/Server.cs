using System;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// A system server heard on the network; the client sends its commands to IP:Port.
    /// </summary>
    [Serializable]
    public class Server : PRILALIOBase
    {
        public Server(int port)
        {
            Port = port;
        }

        public string Name { get; set; }
        public string IP { get; set; }
        public string MAC { get; set; }
        public int Port { get; set; }
    }
}
