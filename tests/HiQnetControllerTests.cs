/*
 * Runs the HiQnet side of the server against a loopback device that records the bytes it receives.
 * The AdapterWithDevice fixture starts HiQnetAdapter, injects the device's discovery answer and
 * then accepts the TCP connection the node opens, so every adapter test shares one connected
 * device. Tests either push device messages in through HiQnetByteParser or watch for outgoing sets
 * with WaitFor, and they hook static events (EN54Events, PRILALIOEvents, HQ.ParamChanged) that
 * they always unhook in finally. HQTests and the peer both use TCP port 3804, so HQ must stop
 * listening before the peer can bind it. DirectInjectConnectionTests plays the device on port
 * 1023.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using EvdeRex.HiQNet.Core;
using EvdeRex.HiQNet.Core.DataTypes;
using EvdeRex.HiQNet.Core.Payloads;
using EvdeRex.HiQNet.Core.Payloads.PayloadInformation;
using HiQNetMessage = EvdeRex.HiQNet.Core.HiQNetMessage;
using HiQNet.DirectInject;
using HiQnetServer;
using PRILALIO;
using PRILALIO.Events;
using PRILALIO.HiQNetMessageHandlers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The server's HiQnet side as the server starts it: HiQnetAdapter over 005's node, with a
    /// device at 127.0.0.1 that discovery finds and the node connects to.
    /// </summary>
    public sealed class AdapterWithDevice : IDisposable
    {
        /// <summary>
        /// The log handed to the adapter, and later to handlers, so that they all write to one
        /// place.
        /// </summary>
        public readonly EventLog Log = new EventLog();
        public readonly HiQnetDevicePeer Device = new HiQnetDevicePeer();

        /// <summary>
        /// The order matters: the adapter must be running before the discovery answer is parsed,
        /// and the node only connects after that answer, which is what Accept waits for.
        /// </summary>
        public AdapterWithDevice()
        {
            HiQnetAdapter.Start(new EventLogWrapper(Log));
            // The UDP listener keeps loopback senders out, so the device's discovery answer
            // enters where the listener hands its datagrams on.
            new HiQnetByteParser().Parse(HiQnetDevicePeer.DiscoInfo());
            // Accept polls for about five seconds and then blocks in AcceptTcpClient, so the
            // fixture is not finished until the node has connected.
            Device.Accept();
        }

        public void Dispose()
        {
            // The adapter is stopped before the device's socket and listener are closed.
            HiQnetAdapter.Stop();
            Device.Dispose();
        }
    }

    /// <summary>
    /// xUnit builds the fixture once for the whole class, so these tests share the device, and
    /// WaitFor also sees messages that earlier tests caused.
    /// </summary>
    public class HiQnetAdapterTests : IClassFixture<AdapterWithDevice>
    {
        private readonly AdapterWithDevice _server;

        public HiQnetAdapterTests(AdapterWithDevice server)
        {
            _server = server;
        }

        /// <summary>
        /// Matches a MultiSVSet sent to the given destination that carries exactly one state
        /// variable, id 1, with that LONG value. The destination is the device node "0042" followed
        /// by the object id, for example "004202000051".
        /// </summary>
        private static bool IsSet(HiQNetMessage message, string destination, int value)
        {
            var set = message.Payload as MultiSVSet;
            return set != null && message.DestinationAddress.Value == destination
                && set.StateVariables.Count == 1 && set.StateVariables[0].StateVariableId.Value == 1
                && set.StateVariables[0].GetValue<LONG>().Value == value;
        }

        [Fact]
        public void ADiscoveredDeviceIsConnectedAndASetReachesItAsHiQnetBytes()
        {
            // The node greets the device with a Hello once it connects, which shows that discovery
            // led to a live session.
            Assert.NotNull(_server.Device.WaitFor(m => m.Payload is Hello));
            Assert.True(HiQnetAdapter.HiQnetDeviceCacheHasDevices());

            // Turning the zone on must reach the device as a set of value 1 at "0042" followed by
            // "02000051".
            Assert.True(HiQnetAdapter.SetGPZZone(HiQnetDevicePeer.IP, "02000051", true));

            Assert.NotNull(_server.Device.WaitFor(m => IsSet(m, "004202000051", 1)));
        }

        [Fact]
        public void MeterReadingsRaiseTheAmplifiersHeardAudioState()
        {
            var states = new List<bool>();
            // The event can fire on another thread, so the list is locked on both write and read.
            EventHandler<AmplifierHeardAudioStatusChangedEventArgs> heard = (s, e) => { lock (states) states.Add(e.State); };
            EN54Events.AmplifierHeardAudioStatusChange += heard;
            var handler = new AmplifierMeterHandler(HiQnetDevicePeer.IP, 5, _server.Log);
            try
            {
                // The handler judges a one-minute window; the test shortens it.
                var window = (System.Timers.Timer)typeof(AmplifierMeterHandler).GetField("_timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler);
                window.Interval = 300;
                // A fresh Guid registers the handler under a key that no other test uses.
                Assert.True(HiQnetNode.Instance.RegisterGlobalMessageHandler(handler, Guid.NewGuid()));

                // The first window closes with no readings, which must raise one false state.
                Assert.True(Wait.Until(() => states.Count == 1));
                Assert.False(states[0]);

                var meters = new MultiObjectSVSet();
                var value = new ObjectSVSetValue { ObjDest = new ObjectAddress("01000800") };
                // A meter reading of 121 on state variable 5 of object 01000800, to be judged
                // inside the shortened window.
                value.SVList.StateVariables.Add(new StateVariable(new UWORD(5), DataTypeEnum.LONG) { Value = new LONG(121) });
                meters.Values.Add(value);
                // The reading is injected as if the device had sent it, without going through the
                // socket.
                new HiQnetByteParser().Parse(HiQnetDevicePeer.Message(meters));

                Assert.True(Wait.Until(() => states.Count == 2));
                Assert.True(states[1]);
            }
            finally
            {
                // Static events outlive the test, so the handler is removed and the meter handler
                // is disposed even if an assertion fails.
                EN54Events.AmplifierHeardAudioStatusChange -= heard;
                handler.Dispose();
            }
        }

        [Fact]
        public void APilotToneEventReportsAnEndOfLineFailure()
        {
            var failures = new List<EndOfLineFailureEventArgs>();
            EventHandler<EndOfLineFailureEventArgs> failed = (s, e) => { lock (failures) failures.Add(e); };
            PRILALIOEvents.EndOfLineFailure += failed;
            try
            {
                Assert.True(HiQnetNode.Instance.RegisterGlobalMessageHandler(new EventLogInfoHandler(_server.Log), Guid.NewGuid()));
                var entry = new EventLogInfo(new UWORD(1), new UWORD(33), new UBYTE(1), new ULONG(9),
                    new STRING(""), new STRING(""), new STRING(""), new BLOCK(""));
                // The payload is a UWORD count of 1 followed by the bytes of that one log entry.
                byte[] payload = new UWORD(1).GetBytes().Concat(entry.GetBytes()).ToArray();

                // The entry reaches the node wrapped in a RequestLogInfo from the device.
                new HiQnetByteParser().Parse(HiQnetDevicePeer.Message(new RequestLogInfo(payload)));

                Assert.True(Wait.Until(() => failures.Count == 1));
                Assert.Equal(HiQnetDevicePeer.IP, failures[0].IPAddress);
                Assert.Equal(1, failures[0].Channel);
                Assert.False(failures[0].State);
                // The entry is expected to map to a failure on channel 1 with state false and the
                // GroundFault display state.
                Assert.Equal(GPZDisplayState.GroundFault, failures[0].DisplayState);
            }
            finally
            {
                PRILALIOEvents.EndOfLineFailure -= failed;
            }
        }

        [Fact]
        public void AGpzShowsAFaultOnItsPanelAndAResetClearsIt()
        {
            var gpz = new GPZ("GPZ 1", 1) { IP = HiQnetDevicePeer.IP };
            var zone = gpz.GPZZones[0];
            const string amplifier = "10.1.2.3"; // a monitored key only; nothing is sent there
            // Adds the amplifier key to the zone's monitored devices, with an empty display slot
            // for it, so that a ping change for it is tracked.
            zone.Fault.DevicesToMonitor[amplifier] = true;
            zone.DeviceFaultDisplay[amplifier] = new GPZDisplayInfo();
            // The fail schedule lights object 02000031 on this GPZ, which shows up at the device
            // as a set to "004202000031".
            var led = new ScheduleAction { ScheduleActionType = ScheduleActionTypes.NotifyGPZ };
            led.GpzInfo.IP = gpz.IP;
            led.GpzInfo.ObjectId = "02000031";
            led.GpzInfo.LightValue = true;
            zone.Fault.FailSchedule = new Schedule { ScheduleActions = { led } };
            // Without SubscribeToEvents, the ping change raised below would never reach the zone.
            zone.SubscribeToEvents();

            // A failed ping for the monitored amplifier must add AmplifierFailureFault to that
            // amplifier's display states.
            EN54Events.OnPingStatusChange(new PingStatusChangedEventArgs(amplifier, false, PingableDeviceType.Amplifier));
            Assert.Contains(GPZDisplayState.AmplifierFailureFault, zone.DeviceFaultDisplay[amplifier].Keys);
            // Setting FaultLEDState is what sends the LED set to the device.
            zone.Fault.FaultLEDState = true;
            Assert.NotNull(_server.Device.WaitFor(m => IsSet(m, "004202000031", 1)));

            // The display runs until Stop, which the finally block calls so that its work ends
            // with the test.
            gpz.AlphaNumericDisplay.Start(gpz.IP);
            try
            {
                Assert.NotNull(_server.Device.WaitFor(m => IsSet(m, "0042" + GPZDisplayAddresses.Quiescent, 1)));

                // A zone disabled again after the panel went quiescent is shown again.
                Func<string, int> shown = address => _server.Device.Messages().Count(m => IsSet(m, "0042" + address.ToUpper(), 1));
                // Starting counts are taken first, because earlier messages to the same addresses
                // are already in the device's record.
                int quiescent = shown(GPZDisplayAddresses.Quiescent), disabled = shown(GPZDisplayAddresses.ZoneDisabled);
                // Runs twice, to show that disabling the zone again after the panel went quiescent
                // sends the disabled display again.
                for (int time = 1; time <= 2; time++)
                {
                    gpz.AlphaNumericDisplay.EnableDisplayState(GPZDisplayState.ZoneDisabled);
                    Assert.True(Wait.Until(() => shown(GPZDisplayAddresses.ZoneDisabled) == disabled + time, 2000));
                    gpz.AlphaNumericDisplay.RemoveDisplayState(GPZDisplayState.ZoneDisabled);
                    // Going back to quiescent is given a longer wait (6000 ms) than showing the
                    // disabled state (2000 ms).
                    Assert.True(Wait.Until(() => shown(GPZDisplayAddresses.Quiescent) == quiescent + time, 6000));
                }

                gpz.AlphaNumericDisplay.EnableDisplayState(GPZDisplayState.FuseFault);
                Assert.NotNull(_server.Device.WaitFor(m => IsSet(m, "0042" + GPZDisplayAddresses.FuseFault, 1)));

                // ClearFaults must leave no active display state.
                gpz.ClearFaults();
                Assert.Empty(gpz.AlphaNumericDisplay.GetActiveDisplayStates());
            }
            finally
            {
                gpz.AlphaNumericDisplay.Stop();
            }
        }
    }

    /// <summary>
    /// Runs the HQ singleton on its own: HQ first listens for device reports on port 3804, and once
    /// it has stopped, a HiQnetDevicePeer takes that port to receive HQ's outgoing sets.
    /// </summary>
    public class HQTests
    {
        [Fact]
        public void HQRaisesReportedParametersAndSendsItsSetsThroughItsSender()
        {
            var changes = new List<ParamChangedEventArgs>();
            EventHandler<ParamChangedEventArgs> changed = (s, e) => { lock (changes) changes.Add(e); };
            HQ.ParamChanged += changed;
            try
            {
                // StartController opens HQ's listener, which may not accept connections right
                // away; the retry loop below covers that.
                Assert.True(HQ.Instance.StartController(new EventLog()));
                var report = new MultiObjectSVSet();
                var value = new ObjectSVSetValue { ObjDest = new ObjectAddress("01000800") };
                value.SVList.StateVariables.Add(new StateVariable(new UWORD(7), DataTypeEnum.LONG) { Value = new LONG(-3) });
                report.Values.Add(value);
                byte[] bytes = HiQnetDevicePeer.Message(report);

                // The device reports on HQ's TCP port.
                Assert.True(Wait.Until(() =>
                {
                    try
                    {
                        // A SocketException means HQ is not listening yet, so Wait.Until tries
                        // again until it accepts.
                        using (var device = new TcpClient(HiQnetDevicePeer.IP, 3804))
                            device.GetStream().Write(bytes, 0, bytes.Length);
                        return true;
                    }
                    catch (SocketException)
                    {
                        return false;
                    }
                }));

                Assert.True(Wait.Until(() => changes.Count > 0));
                // The parameter change is reported with the sending device's node address, 7 as
                // the parameter and -3 as the value, taken from the injected report.
                Assert.Equal(HiQnetDevicePeer.Node, changes[0].HiQNetAddress);
                Assert.Equal(7, changes[0].Param);
                Assert.Equal(-3, changes[0].Value);
            }
            finally
            {
                HQ.ParamChanged -= changed;
                HQ.Instance.StopController();
                // Both StopController and Stop are called so that port 3804 is released before the
                // peer binds it.
                HQ.Instance.Stop();
            }

            // With HQ's own listener gone, the device takes the port for HQ's sets.
            using (var device = new HiQnetDevicePeer())
            {
                try
                {
                    // The device is added with its node followed by eight zeros as its address;
                    // the set below is addressed to the node and the object id.
                    HQ.Instance.AddDevice(HiQnetDevicePeer.IP, "0102", HiQnetDevicePeer.Node + "00000000", "001122334455", false, "255.0.0.0", HiQnetDevicePeer.IP);
                    // SetGPZZone is called before Accept; the connection it opens waits in the
                    // listener's queue, where Accept picks it up.
                    Assert.True(HQ.Instance.SetGPZZone(HiQnetDevicePeer.IP, "02000052", false));
                    device.Accept();

                    var set = device.WaitFor(m => m.Payload is MultiSVSet && m.DestinationAddress.Value == "004202000052");
                    Assert.NotNull(set);
                    // Turning the zone off is sent as the LONG value 0.
                    Assert.Equal(0, ((MultiSVSet)set.Payload).StateVariables.Single().GetValue<LONG>().Value);

                    // The caller's lists stay as they were.
                    var outputs = new List<int> { 1 };
                    var values = new List<int> { 1 };
                    HQ.Instance.SetControlOutputs(HiQnetDevicePeer.IP, outputs, values);
                    Assert.Equal(new[] { 1 }, outputs);
                    Assert.Equal(new[] { 1 }, values);
                }
                finally
                {
                    HQ.Instance.Stop();
                }
            }
        }
    }

    public class DirectInjectConnectionTests
    {
        [Fact]
        public void ASubscriptionOnTheDevicesPortBringsItsStateVariableChanges()
        {
            // The listener plays the device's Direct Inject port on loopback, and the connection
            // under test connects to it.
            var listener = new TcpListener(IPAddress.Loopback, 1023);
            listener.Start();
            var connection = new PRILALIO.DirectInjectConnection(HiQnetDevicePeer.IP);
            try
            {
                var changes = new List<HiQNetDICommand>();
                connection.StateVariableChanged += (s, e) => { lock (changes) changes.Add(e.Command); };
                connection.Connect();
                // Connected must already be true when Connect returns.
                Assert.True(connection.Connected);
                using (var device = listener.AcceptTcpClient())
                {
                    Assert.True(connection.Subscribe("000102030203", "0002", "00000001"));
                    var frame = new byte[64];
                    // Read blocks until the subscribe frame arrives, and only its first two bytes
                    // are checked.
                    int read = device.GetStream().Read(frame, 0, frame.Length);
                    Assert.Equal(new byte[] { 0x02, 0x89 }, frame.Take(2));

                    // A frame the connection does not read comes first; the change still arrives.
                    byte[] recall = new HiQNetDICommand(DICommandType.VenuePresetRecall, "000102030203", "0002", "00000001").GenerateMessage();
                    byte[] change = new HiQNetDICommand(DICommandType.SetStateVariable, "000102030203", "0002", "0000002A").GenerateMessage();
                    byte[] both = recall.Concat(change).ToArray();
                    device.GetStream().Write(both, 0, both.Length);

                    Assert.True(Wait.Until(() => changes.Count == 1));
                    Assert.Equal("000102030203", changes[0].HiQNetAddress);
                    // The "0000002A" that was sent comes back lowercased as "0000002a".
                    Assert.Equal("0000002a", changes[0].Data);

                    // A change that arrives in two reads is still read.
                    device.GetStream().Write(change, 0, 4);
                    System.Threading.Thread.Sleep(200);
                    device.GetStream().Write(change, 4, change.Length - 4);
                    Assert.True(Wait.Until(() => changes.Count == 2));
                    Assert.Equal("0000002a", changes[1].Data);
                }
                // The device closing its end ends the connection.
                Assert.True(Wait.Until(() => !connection.Connected));
            }
            finally
            {
                connection.Dispose();
                listener.Stop();
            }
        }
    }
}
