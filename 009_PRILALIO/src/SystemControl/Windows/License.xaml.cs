using System.Windows;
using PRILALIO.Converters;
using PRILALIO.Networking;

namespace PRILALIO.SystemControl.Windows
{
    /// <summary>
    /// The connected server's licence: its state and product key, and sending it a licence text
    /// that the user pastes. Whether the server takes the text is the server's check.
    /// </summary>
    public partial class License : Window
    {
        private EventLog _Log;
        private MainData _Data;

        public License(EventLog log, PRILALIOObject design, MainData data)
        {
            InitializeComponent();
            _Log = log;
            _Data = data;
        }

        /// <summary>
        /// Set by the caller before ShowDialog.
        /// </summary>
        public bool IsLicensed { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowState();
            txtProductKey.Text = PRILALIOSocketClient.GetProductKey(_Data.ConnectedServer, _Log);
        }

        private void ShowState()
        {
            txtLicensed.Text = UITextLookupConverter.GetText(IsLicensed ? "About_Licensed" : "About_Not_Licensed");
        }

        private void buttonSend_Click(object sender, RoutedEventArgs e)
        {
            if (PRILALIOSocketClient.SendLicenseString(_Data.ConnectedServer, _Log, txtLicense.Text))
            {
                IsLicensed = PRILALIOSocketClient.Licensed(_Data.ConnectedServer, _Log);
                ShowState();
            }
            else
            {
                MessageBox.Show(UITextLookupConverter.GetText("License_Refused"), UITextLookupConverter.GetText("License_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
