using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PRILALIO.Extensions;
using PRILALIO.Networking;

namespace PRILALIO.SystemControl.Windows
{
    /// <summary>
    /// Opens the design that a server heard on the network runs: the user picks the server and
    /// logs in to it, as SaveToNetwork does, and the design is fetched from it.
    /// </summary>
    public partial class OpenFromNetwork : Window
    {
        private MainData _Data;
        private EventLog _Log;

        /// <summary>
        /// The design fetched; set when the dialog ends with true.
        /// </summary>
        public PRILALIOObject PRILALIO { get; private set; }

        public OpenFromNetwork(SortedList<string, Server> servers, MainData data, EventLog log)
        {
            InitializeComponent();
            _Data = data;
            _Log = log;
            cboServers.ItemsSource = servers.Values;
            if (cboServers.Items.Count > 0)
                cboServers.SelectedIndex = 0;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void buttonOpen_Click(object sender, RoutedEventArgs e)
        {
            var server = cboServers.SelectedItem as Server;
            if (server == null)
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("OpenFromNetwork_Must_Select_Server"), Converters.UITextLookupConverter.GetText("OpenFromNetwork_Must_Select_Server_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (!new Login(server, _Data, _Log).ShowDialog().IsTrue())
                return;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                PRILALIO = PRILALIOSocketClient.GetPRILALIOFile(server, _Log);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            if (PRILALIO == null)
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("OpenFromNetwork_Error_Opening_File"), Converters.UITextLookupConverter.GetText("OpenFromNetwork_Error_Opening_File_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            DialogResult = true;
            Close();
        }
    }
}
