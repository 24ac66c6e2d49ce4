using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PRILALIO.Networking;
using Telerik.Windows.Controls;

namespace PRILALIO.SystemControl.Controls
{
    /// <summary>
    /// The system EQ: the EQ of the chosen output, edited in a SystemEQControl and sent to the
    /// connected server.
    /// </summary>
    public partial class SystemControls : UserControl
    {
        private EventLog _LOG;
        private MainData _MainData;

        public SystemControls(EventLog log, PRILALIOObject prilalio, MainData mainData)
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            _LOG = log;
            _MainData = mainData;
            // SystemEQControl edits the entry's Output; the box shows its Name.
            cboOutputs.ItemsSource = prilalio.Outputs.Select(o => new PRILALIOObject.OutputInfo { Name = o.Name, Output = o }).ToList();
            if (cboOutputs.Items.Count > 0)
                cboOutputs.SelectedIndex = 0;
        }

        private void cboOutputs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var output = cboOutputs.SelectedItem as PRILALIOObject.OutputInfo;
            ccEQ.Content = output == null ? null : new SystemEQControl(output);
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            var output = cboOutputs.SelectedItem as PRILALIOObject.OutputInfo;
            if (output != null && !PRILALIOSocketClient.SetEQSettings(_MainData.ConnectedServer, _LOG, output.Output))
                _LOG.addWarningLogEvent("Log_SetEQSettings_Failed_Server", output.Name);
        }
    }
}
