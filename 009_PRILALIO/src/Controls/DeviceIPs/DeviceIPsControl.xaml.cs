/*
 * A WPF user control that shows the device list held by the connected server and lets the user
 * edit each device's IP, MAC and type inline, add or delete devices, and switch DHCP on the
 * server. An inline edit runs in two steps: a GotFocus handler records the old value and selects
 * the row, then the matching LostFocus handler validates the new value, checks it against the
 * other rows in _ALLDevices and calls UpdateDevice, which sends the device and reloads the list
 * through Refresh_Click. Hardware items in the PRILALIOObject that point at an edited or deleted
 * IP are found by IsIPInUse and, after the user confirms and the server succeeds, are repointed or
 * cleared by ChangeHardwareIPs. Adding uses a separate one-row list and panel that are swapped
 * with the main panel by visibility. Writes to the server are made only while _MainData.Connected
 * is true.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Net;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using PRILALIO.Networking;
using Telerik.Windows.Controls;

namespace PRILALIO.Controls.DeviceIPs
{
    /// <summary>
    /// Interaction logic for DeviceIPsControl.xaml
    /// </summary>
    public partial class DeviceIPsControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Rows shown in lvDevices. Refresh_Click replaces this reference with the server's
        /// collection, and the delete handler indexes it by lvDevices.SelectedIndex, so list order
        /// and collection order must stay the same.
        /// </summary>
        private ObservableCollection<Device> _ALLDevices;
        /// <summary>
        /// Holds the single device being entered on the add panel; the save handler always reads
        /// element 0.
        /// </summary>
        private ObservableCollection<Device> _newDevices;
        /// <summary>
        /// Turns a DeviceTypeEnum into its name for display and turns a name back into the enum;
        /// unknown values fall to None both ways.
        /// </summary>
        [ValueConversion(typeof(DeviceTypeEnum), typeof(String))]
        public class DeviceTypeTextConverter : IValueConverter
        {
            /// <summary>
            /// Each listed case returns the member's own name, so DSP gives "DSP"; any other value
            /// gives the name of None. A null or non-DeviceTypeEnum value makes the unboxing cast
            /// throw.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                DeviceTypeEnum deviceTypeEnum = (DeviceTypeEnum)value;

                switch (deviceTypeEnum)
                {
                    case DeviceTypeEnum.DSP:
                        return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.DSP);
                    case DeviceTypeEnum.CT16S:
                        return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.CT16S);
                    case DeviceTypeEnum.PagingStation:
                        return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.PagingStation);
                    case DeviceTypeEnum.Amplifier:
                        return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.Amplifier);
                    case DeviceTypeEnum.GPZ:
                        return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.GPZ);
                    default:
                        return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.None);
                }
            }
            /// <summary>
            /// Matching is exact and case-sensitive, so "dsp" gives None. "CT8S" maps to CT16S, and
            /// Convert then shows that value as "CT16S", so a CT8S entry does not round-trip.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                string deviceType = (string)value;
                switch (deviceType)
                {
                    case "DSP":
                        return DeviceTypeEnum.DSP;
                    case "CT16S":
                    case "CT8S":
                        return DeviceTypeEnum.CT16S;
                    case "PagingStation":
                        return DeviceTypeEnum.PagingStation;
                    case "Amplifier":
                        return DeviceTypeEnum.Amplifier;
                    case "GPZ":
                        return DeviceTypeEnum.GPZ;
                    default:
                        return DeviceTypeEnum.None;
                }
            }
        }

        /// <summary>
        /// The IP text as it was when its box got focus; restored when the new text is rejected and
        /// compared to it to detect a change.
        /// </summary>
        private string _SavedIP;
        /// <summary>
        /// The MAC text captured on focus, used the same way as _SavedIP.
        /// </summary>
        private string _SavedMAC;
        /// <summary>
        /// Combo box index captured on focus; the type is sent only when the index differs on
        /// LostFocus.
        /// </summary>
        private Int32 _SavedDeviceTypeIndex;
        /// <summary>
        /// The DHCP state last read from or accepted by the server. DHCPEnabled_Checked compares
        /// the bound value with it to choose a prompt, and resets the checkbox to it on refusal.
        /// </summary>
        private bool _SavedDHCPEnabled;
        private bool _DHCPEnabled;
        #region Properties
        PRILALIOObject _PRILALIO;
        EventLog _LOG;
        SystemControl.MainData _MainData;

        /// <summary>
        /// Raises PropertyChanged only when the value changes, so writing back the same value
        /// causes no notification.
        /// </summary>
        public bool DHCPEnabled
        {
            get { return _DHCPEnabled; }
            set
            {
                    if (value != _DHCPEnabled )
                    {
                        _DHCPEnabled = value;
                        RaisePropertyChanged("DHCPEnabled");
                    }
            }
        }

		#endregion
		/// <summary>
		/// Leaves _PRILALIO, _LOG and _MainData unset and sets no DataContext, so handlers that use
		/// them only work after the three-argument constructor.
		/// </summary>
		public DeviceIPsControl()
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
			_ALLDevices = new ObservableCollection<Device>();
            _newDevices = new ObservableCollection<Device>();
        }

        /// <summary>
        /// Takes the hardware model, the log and the connection data used by every handler, and
        /// binds the control to itself.
        /// </summary>
        public DeviceIPsControl(PRILALIOObject prilalio, EventLog log, SystemControl.MainData mainData)
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
            this._PRILALIO = prilalio;
            _LOG = log;
            _MainData = mainData;
            DataContext = this;
			// The DeviceTypeConverter resource then gets the IsEN54 flag copied from _PRILALIO.
			_ALLDevices = new ObservableCollection<Device>();
            _newDevices = new ObservableCollection<Device>();
            ((Converters.DeviceTypeConverter)Resources["DeviceTypeConverter"]).IsEN54 = _PRILALIO.IsEN54;
            // Starts on the main list with the add row and add panel hidden.
            lvNewDevice.Visibility = Visibility.Collapsed;
            pnlMain.Visibility = Visibility.Visible;
            pnlNew.Visibility = Visibility.Collapsed;
            // Both the bound value and the saved value start as the server's state, so no DHCP
            // prompt is triggered until the user changes the checkbox.
            DHCPEnabled = _SavedDHCPEnabled = PRILALIO.Networking.PRILALIOSocketClient.GetIsDHCPEnabled(_MainData.ConnectedServer, _LOG);
        }

        #region INotifyPropertyChanged Members

        void RaisePropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Loads the list from the server each time the control is loaded.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.Refresh_Click(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Also called after every add, update and delete, so the list always reflects the server
        /// afterwards.
        /// </summary>
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<Device> devices = PRILALIOSocketClient.GetDevices(_MainData.ConnectedServer, _LOG);
            // A null result keeps the current list. Otherwise the old collection is cleared before
            // the reference is replaced, so the view does not keep showing stale rows.
            if (devices != null)
            {
                if (_ALLDevices != null)
                {
                    _ALLDevices.Clear();
                }
                _ALLDevices = devices;
            }

            lvDevices.ItemsSource = _ALLDevices;
            // Writes the backing field directly, so no PropertyChanged is raised and
            // _SavedDHCPEnabled is left as it was.
            _DHCPEnabled = PRILALIOSocketClient.GetIsDHCPEnabled(_MainData.ConnectedServer, _LOG);
        }

        /// <summary>
        /// Enter moves focus on like Tab, so the LostFocus checks run without a mouse click.
        /// </summary>
        private void control_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                nextTabKey();
            }
        }

        /// <summary>
        /// Asks the focused element to move focus to the next one in tab order; nothing happens
        /// when no UIElement has keyboard focus.
        /// </summary>
        private void nextTabKey()
        {
            TraversalRequest tRequest = new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next);
            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
            if (keyboardFocus != null)
            {
                keyboardFocus.MoveFocus(tRequest);
            }
        }

        /// <summary>
        /// Records the trimmed text, then walks up the visual tree from the clicked element to its
        /// ListViewItem and selects that row, so TextIP_LostFocus reads the edited device from
        /// lvDevices.SelectedItem. When no ListViewItem is found, the selection is left unchanged.
        /// </summary>
        private void TextIP_GotFocus(object sender, RoutedEventArgs e)
        {
            _SavedIP = ((TextBox)sender).Text.Trim();
            DependencyObject dep = (DependencyObject)e.OriginalSource;

            while ((dep != null) && !(dep is ListViewItem))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }

            if (dep == null)
                return;
            int index = lvDevices.ItemContainerGenerator.IndexFromContainer(dep);
            lvDevices.SelectedIndex = index;
        }

        /// <summary>
        /// Checks run in order: empty, malformed, unchanged, duplicate, then whether hardware uses
        /// the old IP. Each rejection shows a message and returns before anything is sent to the
        /// server.
        /// </summary>
        private void TextIP_LostFocus(object sender, RoutedEventArgs e)
        {
            string msg = "";
            // An empty entry shows a message but does not restore _SavedIP, so the box stays
            // empty.
            if (((TextBox)sender).Text.Trim().Length == 0)
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("DeviceIPs_IP_Required"), Converters.UITextLookupConverter.GetText("DeviceIPs_Device_IP"), MessageBoxButton.OK);
                return;
            }
            IPAddress address;
            string newVal = ((TextBox)sender).Text;
            int octetCount = newVal.Split('.').Length;
            if (!IPAddress.TryParse(((TextBox)sender).Text.ToString(), out address) || octetCount != 4)
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("DeviceIPs_Invalid_IP"), Converters.UITextLookupConverter.GetText("DeviceIPs_Device_IP"), MessageBoxButton.OK);
                ((TextBox)sender).Text = _SavedIP;
                return;
            }
            // Only a changed value goes on to the checks and the server.
            if (_SavedIP != newVal)
            {
                // Every other row is compared on trimmed IP; a row with the same ID is the one
                // being edited and is skipped.
                foreach (Device device in _ALLDevices)
                {
                    if (device.IP.Trim() == newVal.Trim())
                        if (device.ID != ((Device)lvDevices.SelectedItem).ID)
                            msg = Converters.UITextLookupConverter.GetText("DeviceIPs_IP_Not_Unique");
                }
                if (msg.Length > 0)
                {
                    MessageBoxImage image = MessageBoxImage.Exclamation;
                    MessageBox.Show(msg, Converters.UITextLookupConverter.GetText("DeviceIPs_Device_IP"), MessageBoxButton.OK, image);
                    ((TextBox)sender).Text = _SavedIP;
                    return;
                }
                // When hardware uses the old IP, the user chooses between sending the change and
                // moving that hardware to the new address, or restoring the old text.
                if (IsIPInUse(_SavedIP))
                {
                    if (MessageBox.Show(Converters.UITextLookupConverter.GetText("DeviceIPs_IPChange"), Converters.UITextLookupConverter.GetText("DeviceIPs_InUse"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
						// UpdateDevice reloads the list and replaces SelectedItem.
						// ChangeHardwareIPs therefore takes both addresses from _SavedIP and the
						// text box, not from the selection. The hardware moves only when the server
						// took the new IP.
						if (UpdateDevice((Device)lvDevices.SelectedItem))
                            ChangeHardwareIPs(_SavedIP, ((TextBox)sender).Text);
                    }
                    else
                    {
                        ((TextBox)sender).Text = _SavedIP;
                    }
                    return;
                }
				// No hardware uses the old IP, so the device is simply sent to the server.
				UpdateDevice((Device)lvDevices.SelectedItem);
            }
        }

        /// <summary>
        /// Same as TextIP_GotFocus but records the MAC text.
        /// </summary>
        private void TextMAC_GotFocus(object sender, RoutedEventArgs e)
        {
            _SavedMAC = ((TextBox)sender).Text.Trim();
            DependencyObject dep = (DependencyObject)e.OriginalSource;

            while ((dep != null) && !(dep is ListViewItem))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }

            if (dep == null)
                return;
            int index = lvDevices.ItemContainerGenerator.IndexFromContainer(dep);
            lvDevices.SelectedIndex = index;
        }

        /// <summary>
        /// Same sequence as the IP handler, without the hardware check, because hardware is matched
        /// only by IP.
        /// </summary>
        private void TextMac_LostFocus(object sender, RoutedEventArgs e)
        {
            string msg = "";
            if (((TextBox)sender).Text.Trim().Length == 0)
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("DeviceIPs_MAC_Required"), Converters.UITextLookupConverter.GetText("DeviceIPs_Device_MAC"), MessageBoxButton.OK);
                return;
            }
            string newVal = ((TextBox)sender).Text;
            // IsValidMAC returns an empty string on failure, so both checks here reject any input
            // matching neither MAC pattern.
            string validMAC = IsValidMAC(newVal);
            if (validMAC == null || validMAC.Length == 0)
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("DeviceIPs_Invalid_MAC"), Converters.UITextLookupConverter.GetText("DeviceIPs_Device_MAC"), MessageBoxButton.OK);
                ((TextBox)sender).Text = _SavedMAC;
                return;
            }
            if (_SavedMAC != newVal)
            {
                // Compares trimmed MAC text against every other row by ID; the case of the letters
                // is kept in this comparison.
                foreach (Device device in _ALLDevices)
                {
                    if (device.MAC.Trim() == newVal.Trim())
                        if (device.ID != ((Device)lvDevices.SelectedItem).ID)
                            msg =Converters.UITextLookupConverter.GetText("DeviceIPs_MAC_Not_Unique");
                }

                if (msg.Length > 0)
                {
                    MessageBoxImage image = MessageBoxImage.Exclamation;
                    MessageBox.Show(msg, Converters.UITextLookupConverter.GetText("DeviceIPs_Device_MAC"), MessageBoxButton.OK, image);
                    ((TextBox)sender).Text = _SavedMAC;
                    return;
                }
                
				UpdateDevice((Device)lvDevices.SelectedItem);
            }
        }

        /// <summary>
        /// Same as TextIP_GotFocus but records the combo box index.
        /// </summary>
        private void radcmbDeviceType_GotFocus(object sender, RoutedEventArgs e)
        {
            _SavedDeviceTypeIndex = ((RadComboBox)sender).SelectedIndex;
            DependencyObject dep = (DependencyObject)e.OriginalSource;

            while ((dep != null) && !(dep is ListViewItem))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }

            if (dep == null)
                return;
            int index = lvDevices.ItemContainerGenerator.IndexFromContainer(dep);
            lvDevices.SelectedIndex = index;
        }

        private void radcmbDeviceType_LostFocus(object sender, RoutedEventArgs e)
        {
            // Acts only when a row is selected and the chosen type index differs from the one
            // captured on focus.
            if (lvDevices.SelectedIndex > -1 && _SavedDeviceTypeIndex != ((RadComboBox)sender).SelectedIndex)
            {
                if (IsIPInUse(((Device)lvDevices.SelectedItem).IP))
                {
                    if (MessageBox.Show(Converters.UITextLookupConverter.GetText("DeviceIPs_TypeChange"), Converters.UITextLookupConverter.GetText("DeviceIPs_InUse"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Hardware attached to this IP is detached (IP set to "") once the
                        // server took the update. The selection is read here, before UpdateDevice
                        // refreshes the list.
                        Device changed = (Device)lvDevices.SelectedItem;
						if (UpdateDevice(changed))
                            ChangeHardwareIPs(changed.IP, "");
                    }
                    else
                    {
                        ((RadComboBox)sender).SelectedIndex = _SavedDeviceTypeIndex;
                    }
                    return;
                }
				// No hardware uses this device's IP, so the new type is sent without a prompt.
				UpdateDevice((Device)lvDevices.SelectedItem);
            }
        }

        /// <summary>
        /// Prompts only when the checkbox now differs from _SavedDHCPEnabled: going from false to
        /// true asks the enable question, from true to false the disable question. Example: saved
        /// false, user ticks, answers Yes, server accepts, saved becomes true; answering No sets
        /// DHCPEnabled back to false.
        /// </summary>
        private void DHCPEnabled_Checked(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBoxResult.None;
            if (DHCPEnabled && _SavedDHCPEnabled == false)
            {
                result = MessageBox.Show(Converters.UITextLookupConverter.GetText("DeviceIPs_DHCP_ON"), Converters.UITextLookupConverter.GetText("DeviceIPs_DHCP_Enable_Message"), MessageBoxButton.YesNo);
            }
            else if (DHCPEnabled == false && _SavedDHCPEnabled==true)
            {
                result = MessageBox.Show(Converters.UITextLookupConverter.GetText("DeviceIPs_DHCP_OFF"), Converters.UITextLookupConverter.GetText("DeviceIPs_DHCP_Disable_Message"), MessageBoxButton.YesNo);
            }

            if (result == MessageBoxResult.Yes)
            {
                if (_MainData.Connected)
                {
                    // _SavedDHCPEnabled moves only after the server accepts the change. When the
                    // server refuses it, or none is connected, the checkbox goes back.
                    if (PRILALIOSocketClient.EnableDHCP(_MainData.ConnectedServer, _LOG, DHCPEnabled) == false)
                        DHCPEnabled = _SavedDHCPEnabled;
                    else
                        _SavedDHCPEnabled = DHCPEnabled;
                }
                else
                    DHCPEnabled = _SavedDHCPEnabled;
            }
            else
            {
                // Covers No and also the case with no prompt (result None), where the value
                // already equals the saved one and the assignment raises nothing.
                DHCPEnabled = _SavedDHCPEnabled;
            }
        }

        /// <summary>
        /// Gives the IP box keyboard focus as soon as it is created.
        /// </summary>
        private void txtIP_Loaded(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).Focus();
        }

        /// <summary>
        /// Builds a blank device with type None, makes it the only row of the add list and selects
        /// it, then swaps to the add panel.
        /// </summary>
        private void radButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            Device newDevice = new Device("", "", DeviceTypeEnum.None);               // defaults to type = DeviceTypeEnum.None
            _newDevices.Clear();
            _newDevices.Add(newDevice);
            lvNewDevice.ItemsSource = _newDevices;
            lvNewDevice.SelectedIndex = _newDevices.Count - 1;
            lvNewDevice.Visibility = Visibility.Visible;
            pnlMain.Visibility = Visibility.Collapsed;
            pnlNew.Visibility = Visibility.Visible;
        }

        private void radButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex -1 means no row is chosen, so a message is shown and nothing else
            // happens.
            if (lvDevices.SelectedIndex == -1)
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("DeviceIPs_Select_Device_Message"), Converters.UITextLookupConverter.GetText("DeviceIPs_Delete_Device"), MessageBoxButton.OK);
                return;
            }
            // The prompt differs when hardware uses the device's IP, warning that it is assigned.
            bool inUse = IsIPInUse(((Device)lvDevices.SelectedItem).IP);
            MessageBoxResult result = MessageBoxResult.None;
            if (inUse)
            {
                result = MessageBox.Show(Converters.UITextLookupConverter.GetText("DeviceIPs_Device_Assigned_Delete_Message1") + _ALLDevices[lvDevices.SelectedIndex].IP + Converters.UITextLookupConverter.GetText("DeviceIPs_Device_Assigned_Delete_Message2"), Converters.UITextLookupConverter.GetText("DeviceIPs_Delete_Device"), MessageBoxButton.YesNo);
            }
            else
            {
                result = MessageBox.Show(Converters.UITextLookupConverter.GetText("DeviceIPs_Device_Delete_Message") + _ALLDevices[lvDevices.SelectedIndex].IP, Converters.UITextLookupConverter.GetText("DeviceIPs_Delete_Device"), MessageBoxButton.YesNo);
            }

            if (result == MessageBoxResult.Yes)
            {
                // Hardware is detached only once the server has removed the device.
                int index = lvDevices.SelectedIndex;
                // Index is the row chosen before the prompt. The server removal is attempted only
                // when connected. On success the hardware pointing at the IP is cleared, the
                // removal is logged and the list reloaded; on failure or when disconnected only a
                // log entry is written.
                if (index >= 0)
                {
                    bool result2 = false;
                    if (_MainData.Connected)
                    {
                        result2 = PRILALIOSocketClient.RemoveDevice(_MainData.ConnectedServer, _LOG, _ALLDevices[index]);
                        if (result2)
                        {
                            ChangeHardwareIPs(_ALLDevices[index].IP, "");
                            _LOG.addInfoLogEvent("DeviceIPs_Device_Delete_Successful", " IP: " + _ALLDevices[index].IP);

                            this.Refresh_Click(this, new RoutedEventArgs());
                        }
                        else
                        { _LOG.addInfoLogEvent("DeviceIPs_Device_Delete_Failed", " IP: " + _ALLDevices[index].IP); }
                    }
                    else if (_MainData.Connected == false)
                    {
                        _LOG.addWarningLogEvent("DeviceIPs_Device_Delete_Failed_Server_Disconnected", " IP: " + _ALLDevices[index].IP);
                    }
                }
                // Clears the selection after a confirmed delete, whether or not the server removed
                // the device.
                lvDevices.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Validates the single new device. IP and MAC problems are collected into one message, and
        /// nothing is sent while any problem remains.
        /// </summary>
        private void radButtonSave_Click(object sender, RoutedEventArgs e)
        {
            string msg = "";
            // Only one IP problem is kept because each branch assigns msg, while MAC problems
            // below are appended after "\r\n". Example: a valid, unique IP with an empty MAC gives
            // a message starting with a line break followed by the MAC-required text.
            if (_newDevices[0].IP.Length < 1)
            {
                msg = Converters.UITextLookupConverter.GetText("DeviceIPs_IP_Required");
            }
            else
            {
                IPAddress address;
                int octetCount = _newDevices[0].IP.Split('.').Length;
                if (!IPAddress.TryParse(_newDevices[0].IP.ToString(), out address) || octetCount != 4)
                {
                    msg = Converters.UITextLookupConverter.GetText("DeviceIPs_Invalid_IP");
                }
                else
                {
                    // Unlike the inline edit, every existing row counts here, since the new device
                    // is not yet in _ALLDevices.
                    foreach (Device device in _ALLDevices)
                    {
                        if (device.IP.Trim() == _newDevices[0].IP.Trim())
                        {
                            msg = Converters.UITextLookupConverter.GetText("DeviceIPs_IP_Not_Unique");
                        }
                    }
                }
            }

            // A null MAC is treated the same as an empty one.
            if (_newDevices[0].MAC == null || _newDevices[0].MAC.Length == 0)
            {
                msg = msg + "\r\n" + Converters.UITextLookupConverter.GetText("DeviceIPs_MAC_Required");
            }
            else
            {
                string validMAC = IsValidMAC(_newDevices[0].MAC.ToString());
                if (validMAC == null || validMAC.Length == 0)
                {
                    msg = msg + "\r\n" + Converters.UITextLookupConverter.GetText("DeviceIPs_MAC_Invalid");
                }
                else
                {
                    foreach (Device device in _ALLDevices)
                    {
                        // Upper-cased on both sides, so "aa-bb-cc-dd-ee-ff" clashes with
                        // "AA-BB-CC-DD-EE-FF".
                        if (device.MAC.Trim().ToUpper() == _newDevices[0].MAC.Trim().ToUpper())
                        {
                            msg = msg + "\r\n" + Converters.UITextLookupConverter.GetText("DeviceIPs_MAC_Not_Unique"); ;
                        }
                    }
                }
            }

            if (msg.Length > 0)
            {
                MessageBoxImage image = MessageBoxImage.Exclamation;
                MessageBox.Show(msg, Converters.UITextLookupConverter.GetText("DeviceIPs_Device_IP"), MessageBoxButton.OK, image);
                return;
            }


            // The device is sent only while connected; either way the add panel closes and the
            // list is reloaded from the server, so a device that was not added does not appear.
            if (_MainData.Connected)
            {
                bool result = false;
                result = PRILALIOSocketClient.AddDevice(_MainData.ConnectedServer, _LOG, _newDevices[0]);
                if (!result)
                { 
                    _LOG.addWarningLogEvent("DeviceIPs_Error_Add_Device_Failed", " IP: " + _newDevices[0].IP);
                }
                else
                {

                    _LOG.addInfoLogEvent("Log_DeviceIPs_Add_Device_To_Server", " IP: " + _newDevices[0].IP);
                }
            }
            lvNewDevice.Visibility = Visibility.Collapsed;
            pnlMain.Visibility = Visibility.Visible;
            pnlNew.Visibility = Visibility.Collapsed;
			
            this.Refresh_Click(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Discards the unsaved row and returns to the main list without contacting the server.
        /// </summary>
        private void radButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            _newDevices.Clear();
            lvNewDevice.Visibility = Visibility.Collapsed;
            pnlMain.Visibility = Visibility.Visible;
            pnlNew.Visibility = Visibility.Collapsed;
        }
		
		/// <summary>
		/// Sends the device to the server when connected, closes the add form and reloads the list.
		/// Callers must read lvDevices.SelectedItem before calling this, because the reload
		/// replaces it. Returns whether the server took the update.
		/// </summary>
		private bool UpdateDevice(Device updatedDevice)
        {
            // Stays false when not connected, so callers skip the hardware changes in that case.
            bool result = false;
            if (_MainData.Connected)
            {
                result = Networking.PRILALIOSocketClient.UpdateDevice(_MainData.ConnectedServer, _LOG, updatedDevice);
                if (!result)
                {
                    _LOG.addWarningLogEvent("DeviceIPs_Error_Update_Device_Failed", " IP: " + updatedDevice.IP);
                }
                else
                {

                    _LOG.addInfoLogEvent("Log_DeviceIPs_Update_Device_To_Server", " IP: " + updatedDevice.IP);
                }
            }
            // Forces the main panel view, so every update leaves the add panel closed.
            lvNewDevice.Visibility = Visibility.Collapsed;
            pnlMain.Visibility = Visibility.Visible;
            pnlNew.Visibility = Visibility.Collapsed;
			
            // Reloads even after a failed update, so rows show the server's values again instead
            // of the rejected edit.
            this.Refresh_Click(this, new RoutedEventArgs());
            return result;
        }

        /// <summary>
        /// Returns true when any DSP, CT16S, paging station, amplifier or GPZ in _PRILALIO has exactly
        /// this IP string. The comparison is ordinal and untrimmed.
        /// </summary>
        private bool IsIPInUse(string IP)
        {
            // All five collections are scanned without stopping early; a match in any of them sets
            // the result.
            bool result = false;
            foreach (PDXDSP dsp in _PRILALIO.PDXDSPs)
            {
                if (dsp.IP == IP)
                    result = true;
            }

            foreach (CT16S ct16s in _PRILALIO.CT16Ss)
            {
                if (ct16s.IP == IP)
                    result = true;
            }

            foreach (PagingStation paging in _PRILALIO.PagingStations)
            {
                if (paging.IP == IP)
                    result = true;
            }

            foreach (Amplifier amp in _PRILALIO.Amplifiers)
            {
                if (amp.IP == IP)
                    result = true;
            }

            foreach (GPZ gpz in _PRILALIO.GPZs)
            {
                if (gpz.IP == IP)
                    result = true;
            }

            return result;
        }

        /// <summary>
        /// Sets every hardware item whose IP equals oldIP exactly to newIP across all five
        /// collections. Passing "" as newIP detaches those items from the device.
        /// </summary>
        private void ChangeHardwareIPs(string oldIP, string newIP)
        {
            foreach (PDXDSP dsp in _PRILALIO.PDXDSPs)
            {
                if (dsp.IP == oldIP)
                    dsp.IP = newIP;
            }

            foreach (CT16S ct16s in _PRILALIO.CT16Ss)
            {
                if (ct16s.IP == oldIP)
                    ct16s.IP = newIP;
            }

            foreach (PagingStation paging in _PRILALIO.PagingStations)
            {
                if (paging.IP == oldIP)
                    paging.IP = newIP;
            }

            foreach (Amplifier amp in _PRILALIO.Amplifiers)
            {
                if (amp.IP == oldIP)
                    amp.IP = newIP;
            }

            foreach (GPZ gpz in _PRILALIO.GPZs)
            {
                if (gpz.IP == oldIP)
                    gpz.IP = newIP;
            }
        }

        /// <summary>
        /// Returns the input, trimmed, when the whole of it is a dash-separated or plain 12-digit
        /// MAC, or an empty string when it is neither.
        /// </summary>
        private static string IsValidMAC(string macAddress)
        {
            // Both patterns are anchored at both ends, so a match is always the whole trimmed
            // input, and Groups[0].Value is an empty string when there is no match.
            string valid = "";

            // Dash-separated form, such as "00-1A-2B-3C-4D-5E": 6 pairs of hex digits and 5
            // dashes, 17 characters.
            Regex macPattern = new Regex(@"^([0-9a-fA-F][0-9a-fA-F]-){5}([0-9a-fA-F][0-9a-fA-F])$", RegexOptions.IgnoreCase);
            Match match = macPattern.Match(macAddress.Trim());
            valid = match.Groups[0].Value;
            if (valid.Length == 17)
                return valid;

            // Plain form, such as "001A2B3C4D5E", 12 characters. Colon-separated text matches
            // neither pattern and falls through.
            macPattern = new Regex(@"^([0-9a-fA-F][0-9a-fA-F]){5}([0-9a-fA-F][0-9a-fA-F])$", RegexOptions.IgnoreCase);
            match = macPattern.Match(macAddress.Trim());
            valid = match.Groups[0].Value;
            if (valid.Length == 12)
                return valid;

            // Reached only when neither pattern matched, so valid is empty here.
            return valid;
        }


    }
}
