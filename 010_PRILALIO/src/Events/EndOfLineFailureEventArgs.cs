using System;

namespace PRILALIO.Events
{
    /// <summary>
    /// An end-of-line (pilot tone) fault on one amplifier channel went on or off.
    /// </summary>
    [Serializable]
    public class EndOfLineFailureEventArgs : EquatableEventArgs
    {
        public string IPAddress { get; set; }
        public int Channel { get; set; }
        public bool State { get; set; }
        public USPCN4Event EventType { get; set; }
        public GPZDisplayState DisplayState { get; set; }

        public EndOfLineFailureEventArgs(string ipAddress, int channel, bool state, USPCN4Event eventType, GPZDisplayState displayState)
        {
            this.IPAddress = ipAddress;
            this.Channel = channel;
            this.State = state;
            this.EventType = eventType;
            this.DisplayState = displayState;
        }

        /// <summary>
        /// State is ignored, so a fault and its clearing for the same channel and kind match.
        /// </summary>
        public override bool Equals(EquatableEventArgs other)
        {
            EndOfLineFailureEventArgs failure = other as EndOfLineFailureEventArgs;
            return failure != null && this.IPAddress == failure.IPAddress && this.Channel == failure.Channel && this.DisplayState == failure.DisplayState;
        }

        public override string ToString()
        {
            return string.Format("End of line on amplifier {0} channel {1} has {2}.", this.IPAddress, this.Channel, this.State ? "been restored" : "failed");
        }
    }

    /// <summary>
    /// Asks for the heard-audio state of the PC's left or right channel.
    /// </summary>
    public class GetPCHeadAudioEventArgs : EventArgs
    {
        public bool LeftChannel { get; set; }
        public bool HearAudio { get; set; }

        public GetPCHeadAudioEventArgs(bool leftChannel, bool hearAudio)
        {
            this.LeftChannel = leftChannel;
            this.HearAudio = hearAudio;
        }
    }
}
