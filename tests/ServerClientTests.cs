/*
 * Drives the PRILALIOSocketClient calls against a StandInServer on loopback. The fixture loads two
 * users from a temporary file and starts the server once, and every test in the class talks to it,
 * so users, devices, the published design and the debug switch carry over between tests; tests
 * that add things remove them again. Each call takes the Server endpoint and an EventLog where
 * failures are written. Two tests use endpoints of their own: a bare listener that sends its reply
 * in two parts, and an address where nothing listens.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using PRILALIO;
using PRILALIO.Networking;
using PRILALIOServer;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-in of the system's server on 127.0.0.1, with two users from a users file.
    /// </summary>
    public sealed class StandInServerOnLoopback : IDisposable
    {
        /// <summary>
        /// The endpoint the client calls go to: the command port on 127.0.0.1.
        /// </summary>
        public readonly Server Server = new Server(StandInServer.CommandPort) { IP = "127.0.0.1", Name = "stand-in" };
        public readonly StandInServer StandIn;

        public StandInServerOnLoopback()
        {
            string users = Path.GetTempFileName();
            File.WriteAllLines(users, new[] { "admin:secret:Admin", "desk:desk1:Operator" });
            // The users file is read when the server is built, so it can be deleted right after
            // and the users stay in memory.
            StandIn = new StandInServer("127.0.0.1", "127.0.0.1", ServerState.LoadUsers(users));
            File.Delete(users);
            StandIn.Start();
        }

        public void Dispose()
        {
            StandIn.Dispose();
        }
    }

    public class ServerClientTests : IClassFixture<StandInServerOnLoopback>
    {
        private readonly Server _server;
        private readonly StandInServerOnLoopback _standIn;
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test starts with an empty log;
        /// the last test relies on this.
        /// </summary>
        private readonly EventLog _log = new EventLog();

        public ServerClientTests(StandInServerOnLoopback standIn)
        {
            _standIn = standIn;
            _server = standIn.Server;
        }

        /// <summary>
        /// The password is passed through Users.Hop first, in the form the server compares against.
        /// </summary>
        private static User Credentials(string name, string password)
        {
            return new User(name) { Password = Users.Hop(password) };
        }

        [Fact]
        public void UsersAreListedAddedChangedDeletedAndLogInWithTheirPassword()
        {
            Assert.Equal(SecurityLevels.Admin, PRILALIOSocketClient.Login(_server, _log, Credentials("admin", "secret")).SecurityLevel);
            // A wrong password makes Login return null instead of a user.
            Assert.Null(PRILALIOSocketClient.Login(_server, _log, Credentials("admin", "wrong")));

            var guest = Credentials("guest", "pass");
            guest.SecurityLevel = SecurityLevels.Operator;
            Assert.NotNull(PRILALIOSocketClient.AddUser(_server, _log, guest));
            // Adding the same user a second time returns null.
            Assert.Null(PRILALIOSocketClient.AddUser(_server, _log, guest));
            Assert.Contains("guest", PRILALIOSocketClient.GetUsers(_server, _log).UserList.Select(u => u.Name));

            var renamed = Credentials("visitor", "new");
            // OldName tells the server which user to change, so the name and password can both
            // change in one call.
            renamed.OldName = "guest";
            Assert.Equal("visitor", PRILALIOSocketClient.ModifyUser(_server, _log, renamed).Name);
            Assert.NotNull(PRILALIOSocketClient.Login(_server, _log, Credentials("visitor", "new")));

            Assert.NotNull(PRILALIOSocketClient.DeleteUser(_server, _log, renamed));
            // After the delete only the two users from the file remain, so the list is back to how
            // the fixture left it.
            Assert.Equal(new[] { "admin", "desk" }, PRILALIOSocketClient.GetUsers(_server, _log).UserList.Select(u => u.Name));
        }

        [Fact]
        public void APublishedDesignLoadsAndComesBack()
        {
            var design = DesignTests.BuildDesign();
            Assert.True(PRILALIOSocketClient.PublishPRILALIOFile(_server, _log, design));
            // The server loads the design for a while; ServerLoaded answers true until it is done.
            DateTime until = DateTime.Now.AddSeconds(10);
            while (PRILALIOSocketClient.ServerLoaded(_server, _log) && DateTime.Now < until)
                System.Threading.Thread.Sleep(100);
            Assert.False(PRILALIOSocketClient.ServerLoaded(_server, _log));

            var back = PRILALIOSocketClient.GetPRILALIOFile(_server, _log);
            // The design that comes back must have the same ID and zone IDs as the one published.
            Assert.Equal(design.ID, back.ID);
            Assert.Equal(design.Zones.Select(z => z.ID), back.Zones.Select(z => z.ID));
        }

        [Fact]
        public void AudioFilesAreAddedListedNamedAndDeleted()
        {
            var file = new AudioFile("Chime") { FileExtension = ".wav" };
            string source = Path.GetTempFileName();
            File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
            try
            {
                // The file's bytes are sent under the library name taken from the AudioFile.
                Assert.True(PRILALIOSocketClient.AddAudioFile(_server, _log, new DataFile(source, file.LibraryName)));
            }
            finally
            {
                File.Delete(source);
            }

            Assert.Contains(file.LibraryName, PRILALIOSocketClient.GetAudioFiles(_server, _log));
            // Looking up the file by its ID as text returns its library name.
            Assert.Equal(file.LibraryName, PRILALIOSocketClient.GetAudioFileName(_server, _log, file.ID.ToString()));
            Assert.True(PRILALIOSocketClient.DeleteAudioFiles(_server, _log, file.LibraryName));
            // Deleting again returns false because the file is already gone.
            Assert.False(PRILALIOSocketClient.DeleteAudioFiles(_server, _log, file.LibraryName));
            Assert.DoesNotContain(file.LibraryName, PRILALIOSocketClient.GetAudioFiles(_server, _log));
        }

        [Fact]
        public void TheServerLogFollowsItsDebugSwitchAndIsPurged()
        {
            Assert.True(PRILALIOSocketClient.TurnDebuggingOn(_server, _log));
            Assert.True(PRILALIOSocketClient.GetDebugState(_server, _log));
            // With debugging on, each command is logged as "Log_Command_Received" with the command
            // name as its value, including the GetDebugState just sent.
            Assert.Contains(PRILALIOSocketClient.GetLogEntries(_server, _log).Events, e => e.Message == "Log_Command_Received" && e.Value == "GetDebugState");

            Assert.True(PRILALIOSocketClient.PurgeLogEntries(_server, _log));
            Assert.True(PRILALIOSocketClient.TurnDebuggingOff(_server, _log));
            Assert.False(PRILALIOSocketClient.GetDebugState(_server, _log));
            // The purge removed the earlier entries and the switch-off itself is logged; the
            // GetDebugState after it leaves no entry, so only "TurnDebuggingOff" is listed.
            Assert.Equal(new[] { "TurnDebuggingOff" }, PRILALIOSocketClient.GetLogEntries(_server, _log).Events.Select(e => e.Value));
        }

        [Fact]
        public void VolumeEqAndGainAreSetOnTheServer()
        {
            var design = DesignTests.BuildDesign();
            Assert.True(PRILALIOSocketClient.PublishPRILALIOFile(_server, _log, design));
            var output = design.Outputs[2];
            output.Volume = 7;
            output.EQSettings[0].BoostCut = 3;
            Assert.True(PRILALIOSocketClient.SetVolume(_server, _log, output));
            Assert.Equal(7, PRILALIOSocketClient.GetVolume(_server, _log, output.ChannelIndex));
            // Only output 2 was changed, to 7, and the other three keep 1, so the list is {1, 1,
            // 7, 1}.
            Assert.Equal(new[] { 1, 1, 7, 1 }, PRILALIOSocketClient.GetAllVolumes(_server, _log));

            Assert.True(PRILALIOSocketClient.SetEQSettings(_server, _log, output));
            // The server keeps the last EQ it received, so the boost/cut that was sent can be
            // checked there.
            Assert.Equal(3m, _standIn.StandIn.State.LastEQ.EQSettings[0].BoostCut);
            var input = design.getAudioInputs[0];
            input.Gain = 4;
            Assert.True(PRILALIOSocketClient.SetGain(_server, _log, input));
            Assert.Equal(input.ID, _standIn.StandIn.State.LastGain.ID);
        }

        [Fact]
        public void DevicesAreListedAddedUpdatedRemovedAndDhcpSwitched()
        {
            var device = new Device("127.0.0.21", "00AA00000021", DeviceTypeEnum.Amplifier);
            Assert.True(PRILALIOSocketClient.AddDevice(_server, _log, device));
            // A second device at the same IP is refused, even with a different type.
            Assert.False(PRILALIOSocketClient.AddDevice(_server, _log, new Device("127.0.0.21", "", DeviceTypeEnum.DSP)));
            device.DeviceType = DeviceTypeEnum.GPZ;
            Assert.True(PRILALIOSocketClient.UpdateDevice(_server, _log, device));
            Assert.Equal(DeviceTypeEnum.GPZ, PRILALIOSocketClient.GetDevices(_server, _log).Single(d => d.ID == device.ID).DeviceType);
            Assert.True(PRILALIOSocketClient.RemoveDevice(_server, _log, device));
            Assert.DoesNotContain(PRILALIOSocketClient.GetDevices(_server, _log), d => d.ID == device.ID);

            Assert.True(PRILALIOSocketClient.EnableDHCP(_server, _log, true));
            Assert.True(PRILALIOSocketClient.GetIsDHCPEnabled(_server, _log));
            Assert.True(PRILALIOSocketClient.EnableDHCP(_server, _log, false));
            Assert.False(PRILALIOSocketClient.GetIsDHCPEnabled(_server, _log));
        }

        [Fact]
        public void DeviceTestsAndStatusFollowTheDevicesOfThePublishedDesign()
        {
            var design = DesignTests.BuildDesign();
            design.PDXDSPs[0].IP = "127.0.0.31";
            design.PagingStations[0].IP = "127.0.0.32";
            design.PagingStations[0].ExtenderCount = 1;
            design.HasFailover = true;
            design.CT16Ss.Add(new CT16S("CT16S 1", 1, 16) { IP = "127.0.0.33" });
            Assert.True(PRILALIOSocketClient.PublishPRILALIOFile(_server, _log, design));
            var zone = design.Zones[0];

            // Before any device is registered at the design's IPs, every check fails and the
            // channel signal is red.
            Assert.False(PRILALIOSocketClient.VerifyHiQNetDeviceIP(_server, _log, "127.0.0.31"));
            Assert.False(PRILALIOSocketClient.VerifyPagingStationIP(_server, _log, "127.0.0.32"));
            Assert.False(PRILALIOSocketClient.TestZone(_server, _log, zone));
            Assert.Equal(LightState.Red, PRILALIOSocketClient.GetOutputChannelStatus(_server, _log).Channels[0].Signal);
            Assert.False(PRILALIOSocketClient.FailOverRestore(_server, _log, "127.0.0.33"));

            var devices = new[] { new Device("127.0.0.31", "", DeviceTypeEnum.DSP), new Device("127.0.0.32", "", DeviceTypeEnum.PagingStation), new Device("127.0.0.33", "", DeviceTypeEnum.CT16S) };
            try
            {
                // Registers a DSP, a paging station and a CT16S at the IPs the published design
                // uses.
                foreach (var device in devices)
                    Assert.True(PRILALIOSocketClient.AddDevice(_server, _log, device));

                Assert.True(PRILALIOSocketClient.VerifyHiQNetDeviceIP(_server, _log, "127.0.0.31"));
                Assert.True(PRILALIOSocketClient.VerifyPagingStationIP(_server, _log, "127.0.0.32"));
                // The DSP's IP is not a paging station, so checking it as one fails.
                Assert.False(PRILALIOSocketClient.VerifyPagingStationIP(_server, _log, "127.0.0.31"));
                Assert.True(PRILALIOSocketClient.TestZone(_server, _log, zone));
                var channels = PRILALIOSocketClient.GetOutputChannelStatus(_server, _log).Channels;
                Assert.Equal(design.Outputs.Select(o => o.Name), channels.Select(c => c.Name));
                Assert.All(channels, c => Assert.Equal(LightState.Green, c.Signal));
                var station = PRILALIOSocketClient.GetPagingStationStatus(_server, _log, 0);
                Assert.Equal("Button 1", station.MainStatus.Button1.ButtonLabel);
                Assert.Equal(LightState.Green, station.MainStatus.Button1.Light);
                // The expected label of the extender's first button is "Button 16".
                Assert.Equal("Button 16", station.ExtenderStatus[0].Button1.ButtonLabel);
                Assert.True(PRILALIOSocketClient.FailOverRestore(_server, _log, "127.0.0.33"));
            }
            finally
            {
                // The devices are removed even if an assertion fails, so other tests see the same
                // device list.
                foreach (var device in devices)
                    PRILALIOSocketClient.RemoveDevice(_server, _log, device);
            }
        }

        [Fact]
        public void TheServerIsNotLicensedAndRefusesLicenceTexts()
        {
            Assert.False(PRILALIOSocketClient.Licensed(_server, _log));
            Assert.False(PRILALIOSocketClient.SendLicenseString(_server, _log, "<LicenseFile/>"));
            Assert.False(PRILALIOSocketClient.Licensed(_server, _log));
            // The product key must be four groups of four uppercase hex digits joined by hyphens.
            Assert.Matches("^[0-9A-F]{4}(-[0-9A-F]{4}){3}$", PRILALIOSocketClient.GetProductKey(_server, _log));
        }

        [Fact]
        public void AReplyThatArrivesInPartsIsReadWhole()
        {
            // Port 0 lets the system pick a free port, which is then read back for the client's
            // Server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = new Server(((IPEndPoint)listener.LocalEndpoint).Port) { IP = "127.0.0.1" };
            var reply = new Thread(() =>
            {
                try
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    using (var bytes = new MemoryStream())
                    {
                        var formatter = new BinaryFormatter();
                        // The request is read fully before replying.
                        formatter.Deserialize(stream);
                        // The assertion below expects a new Users to list exactly one user, named
                        // admin.
                        formatter.Serialize(bytes, new CommandResponse { Response = ResponseTypes.Ok, Data = new Users() });
                        // The first 100 bytes go out, then after a 200 ms pause the rest, so the
                        // client must keep reading until the object is complete.
                        stream.Write(bytes.ToArray(), 0, 100);
                        Thread.Sleep(200);
                        stream.Write(bytes.ToArray(), 100, (int)bytes.Length - 100);
                    }
                }
                catch (Exception)
                {
                    // the client went away
                }
            }) { IsBackground = true };
            reply.Start();
            try
            {
                Assert.Equal("admin", PRILALIOSocketClient.GetUsers(server, _log).UserList.Single().Name);
            }
            finally
            {
                // The join is bounded so that a stuck reply thread cannot hang the test run.
                reply.Join(5000);
                listener.Stop();
            }
        }

        [Fact]
        public void WithNoServerACallFailsAndLogsTheError()
        {
            var nobody = new Server(StandInServer.CommandPort) { IP = "127.0.0.9" };
            Assert.Null(PRILALIOSocketClient.GetUsers(nobody, _log));
            Assert.False(PRILALIOSocketClient.Licensed(nobody, _log));
            // Each failed call logs an error whose Procedure is the call's name, in the order the
            // calls were made.
            Assert.Equal(new[] { "GetUsers", "Licensed" }, _log.Events.Where(e => e.EventType == EventTypes.Error).Select(e => e.Procedure));
        }
    }
}
