using System;
using System.Collections.ObjectModel;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// The signal state of every output channel, as the channel status monitor shows it.
    /// </summary>
    [Serializable]
    public class OutputChannelData : PRILALIOBase
    {
        /// <summary>
        /// Starts as an empty collection rather than null.
        /// </summary>
        private ObservableCollection<SingleChannelData> _Channels = new ObservableCollection<SingleChannelData>();

        public ObservableCollection<SingleChannelData> Channels
        {
            get { return _Channels; }
            set
            {
                // Replacing the collection raises PropertyChanged for Channels. Changes inside it
                // raise only its own CollectionChanged.
                if (value != _Channels)
                {
                    _Channels = value;
                    OnPropertyChanged("Channels");
                }
            }
        }
    }

    /// <summary>
    /// One output channel: its name, its signal lamp and the lamp's tip.
    /// </summary>
    [Serializable]
    public class SingleChannelData : PRILALIOBase
    {
        private string _Name;
        private LightState _Signal;
        private string _SignalTip;

        public string Name
        {
            get { return _Name; }
            set
            {
                // Every setter in this class raises PropertyChanged only on an actual change, so
                // reassigning an equal value notifies nobody.
                if (value != _Name)
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public LightState Signal
        {
            get { return _Signal; }
            set
            {
                if (value != _Signal)
                {
                    _Signal = value;
                    OnPropertyChanged("Signal");
                }
            }
        }

        /// <summary>
        /// The tip text is stored separately from Signal. Nothing here keeps the two matched, so
        /// update them together.
        /// </summary>
        public string SignalTip
        {
            get { return _SignalTip; }
            set
            {
                if (value != _SignalTip)
                {
                    _SignalTip = value;
                    OnPropertyChanged("SignalTip");
                }
            }
        }
    }
}
