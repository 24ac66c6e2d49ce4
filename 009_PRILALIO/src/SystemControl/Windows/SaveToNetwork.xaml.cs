/*
 * Dialog that sends the PRILALIO object held in its public field to a server picked from a list.
 * Servers appear in the key order of the SortedList, and the first one is selected. Save checks in
 * order that a server is selected, that the Login result passes IsTrue, that the SecurityLevel in
 * MainData is not ReadOnly, and that the server does not report itself loaded. Only then is the
 * file published, and the dialog closes with true once publishing succeeds. Each failed check
 * shows its own warning, except the login check, which shows none.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using PRILALIO.Extensions;
using PRILALIO.Networking;
using Telerik.Windows.Controls;

namespace PRILALIO.SystemControl.Windows
{
    /// <summary>
    /// Interaction logic for SaveToNetwork.xaml
    /// </summary>
    public partial class SaveToNetwork : Window
    {
        /// <summary>
        /// Object passed to PublishPRILALIOFile by Save. Neither constructor assigns it, so it must
        /// be set before Save is clicked.
        /// </summary>
        public PRILALIOObject PRILALIO;
        SortedList<string, Server> _Servers;
        /// <summary>
        /// Its SecurityLevel decides whether Save may publish; it is also passed with the log to
        /// Login.
        /// </summary>
        MainData _Data;
        EventLog _Log;
        
        public SaveToNetwork()
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
        }

        public SaveToNetwork(SortedList<string, Server> servers, MainData data, EventLog log)
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            _Servers = servers;
            _Data = data;
            _Log = log;
            DataContext = _Servers.Values;
            cboServers.ItemsSource = _Servers.Values;
            if (cboServers.Items.Count > 0)
                cboServers.SelectedIndex = 0;
        }
       
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            // An exception from any step, including Login, is discarded: no message is shown and
            // the window stays open.
            try
            {
                if (cboServers.SelectedIndex > -1)
                {
                    Login l = new Login(cboServers.SelectedItem as Server, _Data, _Log);
                    bool? isLoggedIn = l.ShowDialog();
                    // loaded starts true and saved starts false, so neither can report success
                    // unless its call runs and returns it.
                    bool loaded = true;
                    bool saved = false;
                    if (isLoggedIn.IsTrue())
                    {
                        if (_Data.SecurityLevel != SecurityLevels.ReadOnly) // No ReadOnly can tell the server to load the file
                        {
                            // A server that reports itself loaded is not sent the file; the user
                            // gets the loading warning instead.
                            loaded = PRILALIOSocketClient.ServerLoaded(cboServers.SelectedItem as Server, _Log);
                            if (!loaded)
                            {
                                try
                                {
                                    // The wait cursor covers the publish call, and the finally
                                    // block resets it even if the call throws.
                                    Mouse.OverrideCursor = Cursors.Wait;
                                    saved = PRILALIOSocketClient.PublishPRILALIOFile(cboServers.SelectedItem as Server, _Log, this.PRILALIO);
                                }
                                finally
                                {
                                    Mouse.OverrideCursor = null;
                                }
                                // On failure the window stays open, so the user can pick another
                                // server and try again.
                                if (!saved)
                                {
                                    MessageBox.Show(Converters.UITextLookupConverter.GetText("SaveToNetwork_Error_Saving_File"), Converters.UITextLookupConverter.GetText("SaveToNetwork_Error_Saving_File_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                                }
                                else
                                {
                                    DialogResult = true;
                                    this.Close();                           
                                }                    
                            }
                            else
                            {
                                MessageBox.Show(Converters.UITextLookupConverter.GetText("SaveToNetwork_Loading"), Converters.UITextLookupConverter.GetText("SaveToNetwork_Loading_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                        else
                        {
                            MessageBox.Show(Converters.UITextLookupConverter.GetText("SaveToNetwork_Security_Level"), Converters.UITextLookupConverter.GetText("SaveToNetwork_Security_Level_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                }
                else
                {
                    MessageBox.Show(Converters.UITextLookupConverter.GetText("OpenFromNetwork_Must_Select_Server"), Converters.UITextLookupConverter.GetText("OpenFromNetwork_Must_Select_Server_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch
            {
            }
        }
    }
}
