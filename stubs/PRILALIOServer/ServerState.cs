// A stand-in of the system's server, for running and testing the client here: the state it keeps
// from what the client sends, and the answer to each command, computed from that state.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PRILALIO;

namespace PRILALIOServer
{
    public sealed class ServerState
    {
        /// <summary>
        /// How long the server reports itself loading after a design is published.
        /// </summary>
        private static readonly TimeSpan LoadTime = TimeSpan.FromSeconds(2);

        private readonly object _lock = new object();
        private readonly Users _users;
        private readonly SortedDictionary<string, DataFile> _audioFiles = new SortedDictionary<string, DataFile>();
        private readonly ObservableCollection<Device> _devices = new ObservableCollection<Device>();
        private readonly Dictionary<int, int> _volumes = new Dictionary<int, int>();
        private PRILALIOObject _design;
        private DateTime _loadingUntil;
        private bool _dhcp;

        public ServerState(Users users)
        {
            _users = users;
            Log = new EventLog();
        }

        public EventLog Log { get; private set; }

        /// <summary>
        /// The last EQ that the client set, with the output it belongs to.
        /// </summary>
        public AudioOutput LastEQ { get; private set; }

        /// <summary>
        /// The last input gain that the client set.
        /// </summary>
        public AudioInput LastGain { get; private set; }

        /// <summary>
        /// Users from a file of lines name:password:level (level a SecurityLevels name); without a
        /// file, the model's default users.
        /// </summary>
        public static Users LoadUsers(string path)
        {
            var users = new Users();
            if (string.IsNullOrEmpty(path))
                return users;
            users.UserList.Clear();
            foreach (string line in File.ReadAllLines(path).Where(l => l.Trim().Length > 0))
            {
                string[] parts = line.Split(':');
                var user = new User(parts[0].Trim());
                user.Password = Users.Hop(parts[1].Trim());
                user.VerifyPassword = user.Password;
                user.SecurityLevel = (SecurityLevels)Enum.Parse(typeof(SecurityLevels), parts[2].Trim());
                users.UserList.Add(user);
            }
            return users;
        }

        public CommandResponse Handle(Command command)
        {
            var response = new CommandResponse { TheCommand = command.TheCommand, Response = ResponseTypes.Okay };
            lock (_lock)
            {
                Log.addDebugLogEvent("Log_Command_Received", command.TheCommand.ToString());
                object data = command.Data;
                switch (command.TheCommand)
                {
                    case CommandTypes.GetUsers:
                        response.Data = _users;
                        break;
                    case CommandTypes.Login:
                        response.Data = FindUser(((User)data).Name);
                        if (response.Data == null || ((User)response.Data).Password != ((User)data).Password)
                        {
                            response.Data = null;
                            response.Response = ResponseTypes.Error;
                            Log.addWarningLogEvent("Log_Login_Refused", ((User)data).Name);
                        }
                        break;
                    case CommandTypes.AddUser:
                        if (FindUser(((User)data).Name) != null)
                            response.Response = ResponseTypes.AlreadyExists;
                        else
                            _users.UserList.Add((User)data);
                        response.Data = data;
                        break;
                    case CommandTypes.ModifyUser:
                        var changed = (User)data;
                        var stored = FindUser(string.IsNullOrEmpty(changed.OldName) ? changed.Name : changed.OldName);
                        if (stored == null)
                        {
                            response.Response = ResponseTypes.DoesNotExist;
                            break;
                        }
                        stored.Name = changed.Name;
                        stored.Password = changed.Password;
                        stored.VerifyPassword = changed.Password;
                        stored.SecurityLevel = changed.SecurityLevel;
                        response.Data = stored;
                        break;
                    case CommandTypes.DeleteUser:
                        var deleted = FindUser(((User)data).Name);
                        if (deleted == null)
                            response.Response = ResponseTypes.DoesNotExist;
                        else
                            _users.UserList.Remove(deleted);
                        response.Data = deleted;
                        break;

                    case CommandTypes.PublishPRILALIOFile:
                        _design = (PRILALIOObject)data;
                        _loadingUntil = DateTime.Now + LoadTime;
                        Log.addInfoLogEvent("Log_PRILALIO_File_Published", _design.Name);
                        break;
                    case CommandTypes.GetPRILALIOFile:
                        response.Data = _design;
                        response.Response = _design == null ? ResponseTypes.DoesNotExist : ResponseTypes.Okay;
                        break;
                    case CommandTypes.IsServerLoaded:
                        // Whether the server has finished loading the published design.
                        response.Data = DateTime.Now >= _loadingUntil;
                        break;

                    case CommandTypes.AddAudioFile:
                        var file = (DataFile)data;
                        _audioFiles[file.FileName] = file;
                        break;
                    case CommandTypes.GetAudioFiles:
                        response.Data = _audioFiles.Keys.ToList();
                        break;
                    case CommandTypes.GetAudioFileName:
                        response.Data = _audioFiles.Keys.FirstOrDefault(name => name.StartsWith((string)data, StringComparison.OrdinalIgnoreCase));
                        response.Response = response.Data == null ? ResponseTypes.DoesNotExist : ResponseTypes.Okay;
                        break;
                    case CommandTypes.DeleteAudioFile:
                        response.Response = _audioFiles.Remove((string)data) ? ResponseTypes.Okay : ResponseTypes.DoesNotExist;
                        break;

                    case CommandTypes.GetLogEntries:
                        response.Data = Log;
                        break;
                    case CommandTypes.PurgeLogEntries:
                        Log.Events.Clear();
                        break;
                    case CommandTypes.TurnDebuggingOn:
                    case CommandTypes.TurnDebuggingOff:
                        Log.LogDebug = command.TheCommand == CommandTypes.TurnDebuggingOn;
                        break;
                    case CommandTypes.GetDebugState:
                        response.Data = Log.LogDebug;
                        break;

                    case CommandTypes.GetAllVolumes:
                        if (_design == null)
                            response.Response = ResponseTypes.DoesNotExist;
                        else
                            response.Data = _design.Outputs.Select(o => Volume(o)).ToList();
                        break;
                    case CommandTypes.GetVolume:
                        var output = _design == null ? null : _design.Outputs.FirstOrDefault(o => o.ChannelIndex == (int)data);
                        if (output == null)
                            response.Response = ResponseTypes.DoesNotExist;
                        else
                            response.Data = Volume(output);
                        break;
                    case CommandTypes.SetVolume:
                        _volumes[((AudioOutput)data).ChannelIndex] = ((AudioOutput)data).Volume;
                        break;
                    case CommandTypes.SetEQSetting:
                        LastEQ = (AudioOutput)data;
                        break;
                    case CommandTypes.SetGain:
                        LastGain = (AudioInput)data;
                        break;

                    case CommandTypes.GetDevices:
                        response.Data = _devices;
                        break;
                    case CommandTypes.AddDevice:
                        var added = (Device)data;
                        if (_devices.Any(d => d.IP == added.IP))
                            response.Response = ResponseTypes.AlreadyExists;
                        else
                            _devices.Add(added);
                        break;
                    case CommandTypes.RemoveDevice:
                    case CommandTypes.UpdateDevice:
                        var device = (Device)data;
                        int index = _devices.ToList().FindIndex(d => d.ID == device.ID);
                        if (index < 0)
                            response.Response = ResponseTypes.DoesNotExist;
                        else if (command.TheCommand == CommandTypes.RemoveDevice)
                            _devices.RemoveAt(index);
                        else
                            _devices[index] = device;
                        break;
                    case CommandTypes.GetDHCP:
                        response.Data = _dhcp;
                        break;
                    case CommandTypes.EnableDHCP:
                        _dhcp = (bool)data;
                        break;

                    case CommandTypes.VerifyHiQNetDeviceIP:
                        response.Data = HasDevice((string)data, DeviceTypeEnum.DSP, DeviceTypeEnum.Amplifier, DeviceTypeEnum.CT16S, DeviceTypeEnum.GPZ);
                        break;
                    case CommandTypes.VerifyPagingStationIP:
                        // The client reads only the response code.
                        response.Response = HasDevice((string)data, DeviceTypeEnum.PagingStation) ? ResponseTypes.Okay : ResponseTypes.DoesNotExist;
                        break;
                    case CommandTypes.TestPagingStation:
                        response.Data = HasDevice((string)data, DeviceTypeEnum.PagingStation);
                        break;
                    case CommandTypes.TestDSP:
                        response.Data = HasDevice((string)data, DeviceTypeEnum.DSP);
                        break;
                    case CommandTypes.TestZone:
                    case CommandTypes.GetPCHeardAudioValue:
                        var zone = _design == null ? null : _design.Zones.FirstOrDefault(z => z.ID == ((Zone)data).ID);
                        if (zone == null)
                            response.Response = ResponseTypes.DoesNotExist;
                        else
                            response.Data = zone.OutputInfoList.Any(o => o.IsSelected && DspReachable(o.DeviceIndex));
                        break;
                    case CommandTypes.FailOverRestore:
                        bool known = _design != null && _design.CT16Ss.Any(c => c.IP == (string)data) && HasDevice((string)data, DeviceTypeEnum.CT16S);
                        response.Response = known ? ResponseTypes.Okay : ResponseTypes.DoesNotExist;
                        break;
                    case CommandTypes.GetOutputChannelStatus:
                        response.Data = OutputChannelStatus();
                        response.Response = _design == null ? ResponseTypes.DoesNotExist : ResponseTypes.Okay;
                        break;
                    case CommandTypes.GetBOBStatus:
                        response.Data = BOBStatus((int)data);
                        response.Response = _design == null ? ResponseTypes.DoesNotExist : ResponseTypes.Okay;
                        break;
                    case CommandTypes.GetPagingStationStatus:
                        int station = (int)data;
                        response.Data = _design == null || station < 0 || station >= _design.PagingStations.Count ? null : PagingStationStatus(_design.PagingStations[station]);
                        response.Response = response.Data == null ? ResponseTypes.DoesNotExist : ResponseTypes.Okay;
                        break;

                    case CommandTypes.GetProductKey:
                        response.Data = ProductKey();
                        break;
                    case CommandTypes.IsLicensed:
                        response.Data = false;
                        break;
                    case CommandTypes.SendLicenseFile:
                        response.Response = ResponseTypes.Error;
                        Log.addWarningLogEvent("Log_License_Refused");
                        break;

                    default:
                        response.Response = ResponseTypes.Unknown;
                        break;
                }
            }
            return response;
        }

        private User FindUser(string name)
        {
            return _users.UserList.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private int Volume(AudioOutput output)
        {
            int volume;
            return _volumes.TryGetValue(output.ChannelIndex, out volume) ? volume : output.Volume;
        }

        private bool HasDevice(string ip, params DeviceTypeEnum[] types)
        {
            return !string.IsNullOrEmpty(ip) && _devices.Any(d => d.IP == ip && types.Contains(d.DeviceType));
        }

        private bool DspReachable(int dspIndex)
        {
            return dspIndex >= 0 && dspIndex < _design.PDXDSPs.Count && HasDevice(_design.PDXDSPs[dspIndex].IP, DeviceTypeEnum.DSP);
        }

        /// <summary>
        /// A channel's signal is green when the DSP that drives it is on the network.
        /// </summary>
        private OutputChannelData OutputChannelStatus()
        {
            var status = new OutputChannelData();
            if (_design == null)
                return null;
            foreach (AudioOutput output in _design.Outputs)
            {
                bool up = DspReachable(output.DeviceIndex);
                status.Channels.Add(new SingleChannelData { Name = output.Name, Signal = up ? LightState.Green : LightState.Red, SignalTip = up ? "Signal" : "No DSP" });
            }
            return status;
        }

        /// <summary>
        /// A break-out box's eight signals are the outputs wired to it (BobIndex counts from 1).
        /// </summary>
        private PDXBOB BOBStatus(int bobIndex)
        {
            if (_design == null)
                return null;
            var bob = new PDXBOB();
            foreach (AudioOutput output in _design.Outputs.Where(o => o.BobIndex == bobIndex + 1 && o.BobChannel >= 1 && o.BobChannel <= 8))
            {
                typeof(PDXBOB).GetProperty("Signal" + output.BobChannel).SetValue(bob, DspReachable(output.DeviceIndex), null);
                typeof(PDXBOB).GetProperty("SignalTip" + output.BobChannel).SetValue(bob, output.Name, null);
                bob.Power = true;
            }
            return bob;
        }

        /// <summary>
        /// The station's button lamps: labelled as designed, green while the station is on the
        /// network.
        /// </summary>
        private PagingStationStatus PagingStationStatus(PagingStation station)
        {
            var status = new PagingStationStatus(station.ExtenderCount);
            LightState light = HasDevice(station.IP, DeviceTypeEnum.PagingStation) ? LightState.Green : LightState.Red;
            foreach (PagingStationButton button in station.Buttons)
            {
                object panel = button.Extender == 0 ? (object)status.MainStatus
                    : button.Extender <= status.ExtenderStatus.Count ? status.ExtenderStatus[button.Extender - 1] : null;
                // Numbers run across the station: the main unit has 1-15, extender k 16 + 10(k-1) on.
                int place = button.Extender == 0 ? button.ButtonNumber : button.ButtonNumber - 15 - 10 * (button.Extender - 1);
                var property = panel == null ? null : panel.GetType().GetProperty("Button" + place);
                if (property == null)
                    continue;
                var lamp = (PagingStationButtonStatus)property.GetValue(panel, null);
                lamp.ButtonLabel = button.Label;
                lamp.Light = light;
            }
            return status;
        }

        /// <summary>
        /// This server's own product key, made from its machine name.
        /// </summary>
        private static string ProductKey()
        {
            using (var sha = SHA1.Create())
            {
                string hex = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes("PRILALIOServer " + Environment.MachineName))).Replace("-", "");
                return string.Join("-", Enumerable.Range(0, 4).Select(i => hex.Substring(i * 4, 4)));
            }
        }
    }
}
