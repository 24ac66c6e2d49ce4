// A stand-in of the system's server, for running and testing the client here: it starts the
// server on the settings of App.config, which these arguments override:
//   --address <ip>  --announce <ip>  --users <file>
// With no address it listens on every address of this machine and names, and announces to, the
// machine's own network address.
using System;
using System.Threading;
using PRILALIO.Utility;

namespace PRILALIOServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string address = Configuration.GetStringValue("ServerAddress", null);
            string announce = Configuration.GetStringValue("AnnounceAddress", null);
            string users = Configuration.GetStringValue("UsersFile", null);
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--address": address = args[i + 1]; break;
                    case "--announce": announce = args[i + 1]; break;
                    case "--users": users = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: PRILALIOServer.exe [--address ip] [--announce ip] [--users file]");
                        return 2;
                }
            }

            using (var server = new StandInServer(address, announce, ServerState.LoadUsers(users)))
            {
                server.Start();
                Console.WriteLine("PRILALIOServer stand-in on {0}:{1} ({2}), announcing to {3}:{4}", server.Address, StandInServer.CommandPort,
                    address == null ? "every address" : address, server.AnnounceAddress, StandInServer.AnnouncePort);
                new ManualResetEvent(false).WaitOne();
            }
            return 0;
        }
    }
}
