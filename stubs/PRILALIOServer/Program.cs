// A stand-in of the system's server, for running and testing the client here: it starts the
// server on the settings of App.config, which these arguments override:
//   --address <ip>  --announce <ip>  --users <file>
using System;
using System.Threading;
using PRILALIO.Utility;

namespace PRILALIOServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string address = Configuration.GetStringValue("ServerAddress", "127.0.0.1");
            string announce = Configuration.GetStringValue("AnnounceAddress", "127.0.0.1");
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
                Console.WriteLine("PRILALIOServer stand-in on {0}:{1}, announcing to {2}:{3}", address, StandInServer.CommandPort, announce, StandInServer.AnnouncePort);
                new ManualResetEvent(false).WaitOne();
            }
            return 0;
        }
    }
}
