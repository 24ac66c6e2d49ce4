using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PRILALIO.Networking;
using Telerik.Windows.Controls;

namespace PRILALIO.SystemControl.Controls
{
    /// <summary>
    /// The system's volume per output channel and the gain per audio input, read from and set on
    /// the connected server.
    /// </summary>
    public partial class SystemVolumeControls : UserControl
    {
        private EventLog _LOG;
        private PRILALIOObject _PRILALIO;
        private MainData _MainData;
        /// <summary>
        /// True while server values are being written into outputs, so Volume_ValueChanged does not
        /// send them straight back.
        /// </summary>
        private bool _Reading;

        public SystemVolumeControls(EventLog log, PRILALIOObject prilalio, MainData mainData)
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            _LOG = log;
            _PRILALIO = prilalio;
            _MainData = mainData;
            lvOutputs.ItemsSource = _PRILALIO.Outputs;
            lvInputs.ItemsSource = _PRILALIO.getAudioInputs;
            // Runs after ItemsSource is set, so the sliders start at the server's volumes.
            ReadVolumes();
        }

        /// <summary>
        /// Every output's volume as the server has it.
        /// </summary>
        private void ReadVolumes()
        {
            List<int> volumes = PRILALIOSocketClient.GetAllVolumes(_MainData.ConnectedServer, _LOG);
            // On failure every output keeps its current volume, and only a warning is logged.
            if (volumes == null)
            {
                _LOG.addWarningLogEvent("Log_GetAllVolumes_Failed_Server");
                return;
            }
            _Reading = true;
            // Pairs by position: volume i goes to output i, and extras on either side are ignored.
            // For example, 10 volumes for 8 outputs sets 8.
            for (int i = 0; i < volumes.Count && i < _PRILALIO.Outputs.Count; i++)
                _PRILALIO.Outputs[i].Volume = volumes[i];
            _Reading = false;
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            ReadVolumes();
        }

        private void btnReadVolume_Click(object sender, RoutedEventArgs e)
        {
            var output = (AudioOutput)((FrameworkElement)sender).DataContext;
            // The flag keeps the slider's resulting change from being sent back as a SetVolume.
            _Reading = true;
            output.Volume = PRILALIOSocketClient.GetVolume(_MainData.ConnectedServer, _LOG, output.ChannelIndex);
            _Reading = false;
        }

        private void Volume_ValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
        {
            var output = ((FrameworkElement)sender).DataContext as AudioOutput;
            // Skips changes caused by reading from the server, so only the user's moves are sent.
            if (_Reading || output == null || e.NewValue == null)
                return;
            // The cast truncates, so 7.9 becomes 7.
            output.Volume = (int)e.NewValue.Value;
            if (!PRILALIOSocketClient.SetVolume(_MainData.ConnectedServer, _LOG, output))
                _LOG.addWarningLogEvent("Log_SetVolume_Failed_Server", output.Name);
        }

        private void Gain_ValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
        {
            var input = ((FrameworkElement)sender).DataContext as AudioInput;
            // Gains are never read from the server here, so no reading guard is needed and every
            // change is sent.
            if (input == null || e.NewValue == null)
                return;
            input.Gain = (int)e.NewValue.Value;
            if (!PRILALIOSocketClient.SetGain(_MainData.ConnectedServer, _LOG, input))
                _LOG.addWarningLogEvent("Log_SetGain_Failed_Server", input.Name);
        }
    }
}
