/*
 * Event-argument types for device communication loss, heard-audio checks, GPZ zone alarms and
 * disablement, button presses, power supply changes, state-variable updates, and CIE line cuts and
 * shorts. Six of the eleven types derive from EquatableEventArgs. Each of those six overrides
 * Equals so that two arguments match when they name the same source, such as the device, the
 * channel or the GPZ zone. The state flag is ignored, so a "lost" and a "regained" event for one
 * device compare equal. Most ToString overrides build a one-line readable sentence from the
 * fields.
 */
using System;


namespace PRILALIO.Events
{
    [Serializable]
    public class PingStatusChangedEventArgs : EquatableEventArgs
    {
        public string IPAddress { get; set; }
        public bool State { get; set; }
        public PingableDeviceType DeviceType { get; set; }

        public PingStatusChangedEventArgs(string ipAddress, bool state, PingableDeviceType deviceType)
        {
            this.IPAddress = ipAddress;
            this.State = state;
            this.DeviceType = deviceType;
        }

        public override bool Equals(EquatableEventArgs other)
        {
            // The is-check returns false for null or any other argument type before the as-cast,
            // so ping is never null inside.
            if (other is PingStatusChangedEventArgs)
            {
                PingStatusChangedEventArgs ping = other as PingStatusChangedEventArgs;
                {
                    if (this.IPAddress == ping.IPAddress && this.DeviceType == ping.DeviceType)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            // State true gives "regained", otherwise "lost". For example, DeviceType DSP with
            // State false reads "Communication with DSP:<ip> has been lost.".
            string stateString = "lost";
            if (this.State == true)
            {
                stateString = "regained";
            }

            return string.Format("Communication with {0}:{1} has been {2}.", this.DeviceType, this.IPAddress, stateString);
        }
    }

    [Serializable]
    public class HeardAudioStatusChangedEventArgs : EquatableEventArgs
    {
        public string IPAddress { get; set; }
        public string Channel { get; set; }
        public bool State { get; set; }
        public PingableDeviceType DeviceType { get; set; }

        public HeardAudioStatusChangedEventArgs(string ipAddress, string channel, bool state, PingableDeviceType deviceType)
        {
            this.IPAddress = ipAddress;
            Channel = channel;
            this.State = state;
            this.DeviceType = deviceType;
        }

        public override bool Equals(EquatableEventArgs other)
        {
            if (other is HeardAudioStatusChangedEventArgs)
            {
                HeardAudioStatusChangedEventArgs ping = other as HeardAudioStatusChangedEventArgs;
                {
                    if (this.IPAddress == ping.IPAddress && this.DeviceType == ping.DeviceType && this.Channel == ping.Channel)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            // The text names only IPAddress and always says DSP. Channel and DeviceType are left
            // out.
            string stateString = "not been heard";
            if (this.State == true)
            {
                stateString = "been heard";
            }

            return string.Format("Audio on DSP {0} has {1}.", this.IPAddress, stateString);
        }
    }

    [Serializable]
    public class AmplifierHeardAudioStatusChangedEventArgs : EquatableEventArgs
    {
        public string IPAddress { get; set; }
        public bool State { get; set; }

        public AmplifierHeardAudioStatusChangedEventArgs(string ipAddress, bool state)
        {
            this.IPAddress = ipAddress;
            this.State = state;
        }

        public override bool Equals(EquatableEventArgs other)
        {
            if (other is AmplifierHeardAudioStatusChangedEventArgs)
            {
                AmplifierHeardAudioStatusChangedEventArgs ping = other as AmplifierHeardAudioStatusChangedEventArgs;
                {
                    if (this.IPAddress == ping.IPAddress)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            string stateString = "not been heard";
            if (this.State == true)
            {
                stateString = "been heard";
            }

            return string.Format("Audio on amplifier {0} has {1}.", this.IPAddress, stateString);
        }
    }

    [Serializable]
    public class ZoneAlarmTriggeredEventArgs : EquatableEventArgs
    {
        public int GPZIndex { get; set; }
        public int GPZZoneIndex { get; set; }
        public bool State { get; set; }
        public GPZDisplayState DisplayState { get; set; }

        public ZoneAlarmTriggeredEventArgs(int gpzIndex, int zoneIndex, bool state, GPZDisplayState displayState)
        {
            GPZIndex = gpzIndex;
            GPZZoneIndex = zoneIndex;
            State = state;
            DisplayState = displayState;
        }

        public override bool Equals(EquatableEventArgs other)
        {
            if (other is ZoneAlarmTriggeredEventArgs)
            {
                ZoneAlarmTriggeredEventArgs ping = other as ZoneAlarmTriggeredEventArgs;
                {
                    if (this.GPZIndex == ping.GPZIndex && this.GPZZoneIndex == ping.GPZZoneIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            // State false switches the word to "reset". For example, (1, 3, true) gives "Zone
            // alarm triggered in zone 3 for GPZ 1".
            string stateString = "triggered";
            if (this.State == false)
            {
                stateString = "reset";
            }

            return string.Format("Zone alarm {0} in zone {1} for GPZ {2}", stateString, this.GPZZoneIndex, this.GPZIndex);
        }
    }

    public class LocateButtonPressedEventArgs : EventArgs
    {
        public int GPZIndex { get; set; }

        public LocateButtonPressedEventArgs(int gpzIndex)
        {
            GPZIndex = gpzIndex;
        }
    }

    public class ResetButtonPressedEventArgs : EventArgs
    {
        public int GPZIndex { get; set; }

        public ResetButtonPressedEventArgs(int gpzIndex)
        {
            this.GPZIndex = gpzIndex;
        }

        public override string ToString()
        {
            // For GPZIndex 2 this gives "Reset button pressed for GPZ index 2".
            return string.Format("Reset button pressed for GPZ index {0}", this.GPZIndex);
        }
    }

    [Serializable]
    public class PowerSupplyChangedEventArgs : EquatableEventArgs
    {
        public int GPZIndex { get; set; }
        public GPZDisplayState DisplayState { get; set; }
        public bool PowerSupplyActive { get; set; }

        public PowerSupplyChangedEventArgs(int gpzIndex, GPZDisplayState displayState, bool powerSupplyActive)
        {
            this.GPZIndex = gpzIndex;
            this.DisplayState = displayState;
            this.PowerSupplyActive = powerSupplyActive;
        }

        public override bool Equals(EquatableEventArgs other)
        {
            if (other is PowerSupplyChangedEventArgs)
            {
                PowerSupplyChangedEventArgs ping = other as PowerSupplyChangedEventArgs;
                {
                    if (this.GPZIndex == ping.GPZIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    [Serializable]
    public class StateVariableChangedEventArgs : EventArgs
    {
        public HiQNet.DirectInject.HiQNetDICommand Command { get; set; }

        public StateVariableChangedEventArgs(HiQNet.DirectInject.HiQNetDICommand command)
        {
            this.Command = command;
        }
    }

    [Serializable]
    public class ZoneDisablementChangeEventArgs : EquatableEventArgs
    {
        public int GPZIndex { get; set; }
        public int GPZZoneIndex { get; set; }
        public bool Disabled { get; set; }

        public ZoneDisablementChangeEventArgs(int gpzIndex, int zoneIndex, bool disabled)
        {
            this.GPZIndex = gpzIndex;
            this.GPZZoneIndex = zoneIndex;
            this.Disabled = disabled;
        }

        public override bool Equals(EquatableEventArgs other)
        {
            if (other is ZoneDisablementChangeEventArgs)
            {
                ZoneDisablementChangeEventArgs ping = other as ZoneDisablementChangeEventArgs;
                {
                    if (this.GPZIndex == ping.GPZIndex && this.GPZZoneIndex == ping.GPZZoneIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            // The text says disabled or enabled according to Disabled.
            return string.Format("GPZ {0} zone {1} is {2}", this.GPZIndex, this.GPZZoneIndex, this.Disabled ? "disabled" : "enabled");
        }
    }

    public class CutEventArgs : EventArgs
    {
        /// <summary>
        /// Private setters mean the values are fixed by the constructor. The rawData argument
        /// becomes IsCut.
        /// </summary>
        public int GPZIndex { get; private set; }
        public string HiQNetAddress { get; private set; }
        public bool IsCut { get; private set; }

        public CutEventArgs(int gpzIndex, string hiQNetAddress, bool rawData)
        {
            this.GPZIndex = gpzIndex;
            this.HiQNetAddress = hiQNetAddress;
            this.IsCut = rawData;
        }

        public override string ToString()
        {
            // The sentence omits GPZIndex and HiQNetAddress. IsCut true gives "cut", otherwise
            // "reestablished".
            string cutState = "reestablished";
            if (IsCut == true)
            {
                cutState = "cut";
            }

            return string.Format("CIE connection has been {0}", cutState);

        }
    }

    public class ShortEventArgs : EventArgs
    {
        public int GPZIndex { get; private set; }
        public string HiQNetAddress { get; private set; }
        public bool IsShort { get; private set; }

        public ShortEventArgs(int gpzIndex, string hiQNetAddress, bool rawData)
        {
            this.GPZIndex = gpzIndex;
            this.HiQNetAddress = hiQNetAddress;
            this.IsShort = rawData;
        }

        public override string ToString()
        {
            // Same lead text as CutEventArgs, so only the last word, "shorted" or "reestablished",
            // tells the two log lines apart.
            string cutState = "reestablished";
            if (IsShort == true)
            {
                cutState = "shorted";
            }

            return string.Format("CIE connection has been {0}", cutState);
        }
    }


}
