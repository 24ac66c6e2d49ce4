/*
 * Shows the project's configured hardware in five list views (DSPs, CT16S units, paging stations,
 * amplifiers and GPZs) and lets the user assign each row an IP address picked from devices
 * reported by the connected server. Refresh_Click fetches the server's device list into
 * _AllDevices and copies it into _AvailableDevices. It then removes every address already assigned
 * in the project, so the picker offers only unassigned ones. The Edit handlers open a selection
 * dialog over that shared pool; on a change they move the new address out of the pool and the old
 * one back in before writing the row. The Locate handlers check the row's address and ask the
 * server (or, for CT16S, the unit's own web page) to identify the device, logging the outcome; all
 * of them need _PRILALIO, _LOG and _MainData, which only the three-argument constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Net;
using System.Net.Sockets;

namespace PRILALIO.Controls.HardwareIPs
{
    /// <summary>
    /// Interaction logic for HardwareIP control
    /// </summary>
    public partial class HardwareIPsControl : UserControl
    {
        /// <summary>
        /// Every device the server returned on the last refresh; AddDevicetoAvailable looks
        /// addresses up here when an address is released back into the pool.
        /// </summary>
        private ObservableCollection<Device> _AllDevices;
        /// <summary>
        /// Pool of selectable devices, minus those whose addresses are already assigned in the
        /// project; this same instance is handed to every HardwareIPSelection dialog, so changes
        /// made here show up in the next dialog opened.
        /// </summary>
        private ObservableCollection<Device> _AvailableDevices;
        #region Members

        /// <summary>
        /// Project whose PDXDSPs, CT16Ss, PagingStations, Amplifiers and GPZs collections are both
        /// the rows shown and the target of edits; also used as the DataContext.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        /// <summary>
        /// Log written by every Locate handler and by Refresh_Click; left null by the parameterless
        /// constructor.
        /// </summary>
        private EventLog _LOG;
        /// <summary>
        /// Supplies ConnectedServer, which every server call in this control passes on; left null
        /// by the parameterless constructor, so Refresh_Click cannot run on a control built that
        /// way.
        /// </summary>
        private SystemControl.MainData _MainData;

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public HardwareIPsControl()
        {
            // Both collections exist before any handler runs, so the pool can be cleared and
            // filled without null checks on the normal path.
            _AvailableDevices = new ObservableCollection<PRILALIO.Device>();
            _AllDevices = new ObservableCollection<Device>();
            // The theme is assigned before InitializeComponent so that Telerik controls created
            // from the XAML are built under it; StyleManager.ApplicationTheme is application-wide,
            // not per control.
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            this.InitializeComponent();
        }

        /// <summary>
        /// Constructor used to set up the control with the project data
        /// </summary>
        /// <param name="prilalio">The PRILALIOObject holding all the DSP Configuration Objects</param>
        /// <param name="log">The event log instance used for project logging</param>
        /// <param name="mainData">The main data holding the connected server</param>
        public HardwareIPsControl(PRILALIOObject prilalio, EventLog log, SystemControl.MainData mainData)
        {
            _AvailableDevices = new ObservableCollection<PRILALIO.Device>();
            _AllDevices = new ObservableCollection<Device>();
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            // Must precede Refresh_Click, because it creates the list views and labels that the
            // refresh fills or hides.
            this.InitializeComponent();
            _PRILALIO = prilalio;
            _LOG = log;
            _MainData = mainData;
            // Gives the XAML bindings the project object as their source.
            this.DataContext = _PRILALIO;
            // First fetch of the device list; UserControl_Loaded calls Refresh_Click again when
            // the control loads, and the pool is cleared at the start of each refresh so entries
            // do not pile up.
            Refresh_Click(this, new RoutedEventArgs());
        }

        #endregion

        #region Access

        /// <summary>
        /// Locate the device at the IP Address of the selected row
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void btnLocateDSPIP_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Walks from the clicked element (a button inside the row template) up the visual
                // tree to the ListViewItem that holds it, because the button itself carries no row
                // index.
                DependencyObject obj = (DependencyObject)e.OriginalSource;
                while (obj != null && !(obj is ListViewItem))
                {
                    obj = VisualTreeHelper.GetParent(obj);
                }
                // A click that is not inside any row has no device to act on.
                if (obj == null)
                {
                    return;
                }
                // The row position equals the position in PDXDSPs because Refresh_Click binds that
                // collection as the list view's ItemsSource; an out-of-range index makes the
                // indexer throw, which the catch below logs.
                int index = lvPDXDSPIPs.ItemContainerGenerator.IndexFromContainer(obj);
                String ip = _PRILALIO.PDXDSPs[index].IP;
                IPAddress ipAddr;

                int IpPeriodTest = ip.Split('.').Length;
                if (!IPAddress.TryParse(ip, out ipAddr) || IpPeriodTest != 4)
                {
                    MessageBox.Show(Converters.UITextLookupConverter.GetText("HardwareIPs_Invalid_IP"), Converters.UITextLookupConverter.GetText("HardwareIPs_Hardware_IP"), MessageBoxButton.OK);
                }
                else
                {
                    // The server is asked to identify the device at this address; a false result
                    // only shows a message, nothing in the project changes.
                    bool res = Networking.PRILALIOSocketClient.VerifyHiQNetDeviceIP(_MainData.ConnectedServer, _LOG, ip);
                    if (!res)
                    {
                        MessageBox.Show(Converters.UITextLookupConverter.GetText("HardwareIPs_Locate_DSP_IP_Failed"), Converters.UITextLookupConverter.GetText("HardwareIPs_Hardware_IP"), MessageBoxButton.OK);
                    }
                }
                // Reached for both invalid and valid addresses and whether or not the server call
                // succeeded; only an exception skips it.
                _LOG.addInfoLogEvent("Log_Locate_DSP_IP");
            }
            catch (Exception ex)
            {
                // Any exception, from a bad row index to a network error, is logged here and not
                // rethrown, so a failed locate never reaches the UI thread's handler.
                _LOG.addErrorLogEvent("Log_Error_Locate_DSP_Error", ex.ToString(), "btnVerifyDSPIP_Click");
            }
        }

        /// <summary>
        /// Locate the paging station at the IP Address of the selected row
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void btnLocatePSIP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same row lookup as btnLocateDSPIP_Click, against lvPSIPs and PagingStations.
                DependencyObject obj = (DependencyObject)e.OriginalSource;
                while (obj != null && !(obj is ListViewItem))
                {
                    obj = VisualTreeHelper.GetParent(obj);
                }
                if (obj == null)
                {
                    return;
                }
                int index = lvPSIPs.ItemContainerGenerator.IndexFromContainer(obj);
                String ip = _PRILALIO.PagingStations[index].IP;
                IPAddress ipAddr;

                int IpPeriodTest = ip.Split('.').Length;
                // Logged before validation, so an attempt is recorded even when the address is
                // rejected.
                _LOG.addInfoLogEvent("Log_Locate_Paging_Station_IP");
                if (!IPAddress.TryParse(ip, out ipAddr) || IpPeriodTest != 4)
                {
                    MessageBox.Show(Converters.UITextLookupConverter.GetText("HardwareIPs_Invalid_IP"), Converters.UITextLookupConverter.GetText("HardwareIPs_Hardware_IP"), MessageBoxButton.OK);
                }
                else
                {
                    // Paging stations go through VerifyPagingStationIP, whereas DSPs, amplifiers
                    // and GPZs use VerifyHiQNetDeviceIP.
                    bool res = Networking.PRILALIOSocketClient.VerifyPagingStationIP(_MainData.ConnectedServer, _LOG, ip);
                    _LOG.addInfoLogEvent("Log_Locate_Paging_Station_IP");
                    if (!res)
                    {
                        MessageBox.Show(Converters.UITextLookupConverter.GetText("HardwareIPs_Locate_Paging_Station_IP_Failed"), Converters.UITextLookupConverter.GetText("HardwareIPs_Hardware_IP"), MessageBoxButton.OK);
                        // MessageBox.Show is modal, so this failure entry is written only after
                        // the user closes the message.
                        _LOG.addInfoLogEvent("Log_Locate_Paging_Station_IP_Failed");
                    }
                    
                }
            }
            catch (Exception ex)
            {
                _LOG.addErrorLogEvent("Log_Error_Locate_Paging_Station_Error", ex.ToString(), "btnVerifyPSIP_Click");
            }
        }

        /// <summary>
        /// Locate the CT16S at the IP Address of the selected row by toggling
        /// its channels and log the result
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void btnLocateCT16SIP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same row lookup as the other Locate handlers, against lvCT16IPs and CT16Ss.
                DependencyObject obj = (DependencyObject)e.OriginalSource;
                while (obj != null && !(obj is ListViewItem))
                {
                    obj = VisualTreeHelper.GetParent(obj);
                }
                if (obj == null)
                {
                    return;
                }
                int index = lvCT16IPs.ItemContainerGenerator.IndexFromContainer(obj);
                String ip = _PRILALIO.CT16Ss[index].IP;
                IPAddress ipAddr;

                int IpPeriodTest = ip.Split('.').Length;
                if (!IPAddress.TryParse(ip, out ipAddr) || IpPeriodTest != 4)
                {
                    MessageBox.Show(Converters.UITextLookupConverter.GetText("HardwareIPs_Invalid_IP"), Converters.UITextLookupConverter.GetText("HardwareIPs_Hardware_IP"), MessageBoxButton.OK);
                }
                else
                {
                    // Holds the body returned by each HTTP request; TestResult gathers one line
                    // per notable channel outcome and stays empty if nothing is noted.
                    string Result;
                    string TestResult = "";

                    // The using block disposes the WebClient after all three channels have been
                    // tried or an exception leaves the loop.
                    using (System.Net.WebClient wc = new System.Net.WebClient())
                    {
                        // Overwritten on each pass of the loop below before it is used.
                        string url2 = "http://" + ip;

                        // Channels 1, 2 and 3 are tried in turn, each by an HTTP GET to the unit
                        // itself rather than through the connected server.
                        for (int i = 1; i < 4; i++)
                        {
                            url2 = "http://" + ip + "/setvalue.htm?togglechannel=" + i;
                            Result = wc.DownloadString(url2);
                            // The body must match exactly, trailing CRLF included; any other text,
                            // even with different whitespace, is recorded as a failure for that
                            // channel and the second request is skipped.
                            if (Result != "<result>OK</result>\r\n")
                            {
                                TestResult += "CT16S Channel " + i + " test failed" + Environment.NewLine;
                            }
                            else
                            {
                                // After a first OK the same request is sent again, with a 100 ms
                                // pause before it and another after it.
                                System.Threading.Thread.Sleep(100);
                                Result = wc.DownloadString(url2);
                                if (Result != "<result>OK</result>\r\n")
                                {
                                    // A line is added only when the second reply differs from the
                                    // OK body. Example: channel 1 answers something else first,
                                    // channels 2 and 3 answer OK twice; TestResult is then the
                                    // single line "CT16S Channel 1 test failed".
                                    TestResult += "CT16S Channel " + i + " test succeeded" + Environment.NewLine;
                                }
                                System.Threading.Thread.Sleep(100);
                            }

                        }
                    }
                    // The outcome goes only to the log; unlike the other Locate handlers no
                    // message box is shown. A WebException from DownloadString ends the loop
                    // early, so later channels are not tried and this line is skipped.
                    _LOG.addInfoLogEvent("Log_Locate_CT16S_IP", TestResult);
                }
            }
            catch (Exception ex)
            {
                _LOG.addErrorLogEvent("Log_Error_Locate_CT16S_IP_Error", ex.ToString(), "btnVerifyCT16SIP_Click");
            }
        }

        /// <summary>
        /// Locate the amplifier at the IP Address of the selected row
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void btnLocateAmplifierIP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same row lookup as the other Locate handlers, against lvAmplifierIPs and
                // Amplifiers.
                DependencyObject obj = (DependencyObject)e.OriginalSource;
                while (obj != null && !(obj is ListViewItem))
                {
                    obj = VisualTreeHelper.GetParent(obj);
                }
                if (obj == null)
                {
                    return;
                }
                int index = lvAmplifierIPs.ItemContainerGenerator.IndexFromContainer(obj);
                String ip = _PRILALIO.Amplifiers[index].IP;
                IPAddress ipAddr;

                int IpPeriodTest = ip.Split('.').Length;
                // Logged before validation, so even a rejected address leaves a record.
                _LOG.addInfoLogEvent("Log_Locate_Amplifier_IP");
                if (!IPAddress.TryParse(ip, out ipAddr) || IpPeriodTest != 4)
                {
                    MessageBox.Show(Converters.UITextLookupConverter.GetText("HardwareIPs_Invalid_IP"), Converters.UITextLookupConverter.GetText("HardwareIPs_Hardware_IP"), MessageBoxButton.OK);
                }
                else
                {
                    // Amplifiers use the same server call as DSPs and GPZs.
                    bool res = Networking.PRILALIOSocketClient.VerifyHiQNetDeviceIP(_MainData.ConnectedServer, _LOG, ip);
                    _LOG.addInfoLogEvent("Log_Locate_Amplifier_IP");
                    if (!res)
                    {
                        MessageBox.Show(Converters.UITextLookupConverter.GetText("HardwareIPs_Locate_Amplifier_IP_Failed"), Converters.UITextLookupConverter.GetText("HardwareIPs_Hardware_IP"), MessageBoxButton.OK);
                        // Written after the modal message box is dismissed.
                        _LOG.addInfoLogEvent("Log_Locate_Amplifier_IP_Failed");
                    }
                }
            }
            catch (Exception ex)
            {
                _LOG.addErrorLogEvent("Log_Error_Locate_Amplifier_Error", ex.ToString(), "btnVerifyAmplifierIP_Click");
            }
        }

        /// <summary>
        /// Locate the GPZ at the IP Address of the selected row
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void btnLocateGPZIP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same row lookup as the other Locate handlers, against lvGPZIPs and GPZs.
                DependencyObject obj = (DependencyObject)e.OriginalSource;
                while (obj != null && !(obj is ListViewItem))
                {
                    obj = VisualTreeHelper.GetParent(obj);
                }
                if (obj == null)
                {
                    return;
                }
                int index = lvGPZIPs.ItemContainerGenerator.IndexFromContainer(obj);
                String ip = _PRILALIO.GPZs[index].IP;
                IPAddress ipAddr;

                int IpPeriodTest = ip.Split('.').Length;
                if (!IPAddress.TryParse(ip, out ipAddr) || IpPeriodTest != 4)
                {
                    MessageBox.Show(Converters.UITextLookupConverter.GetText("HardwareIPs_Invalid_IP"), Converters.UITextLookupConverter.GetText("HardwareIPs_Hardware_IP"), MessageBoxButton.OK);
                }
                else
                {
                    bool res = Networking.PRILALIOSocketClient.VerifyHiQNetDeviceIP(_MainData.ConnectedServer, _LOG, ip);
                    if (!res)
                    {
                        MessageBox.Show(Converters.UITextLookupConverter.GetText("HardwareIPs_Locate_GPZ_IP_Failed"), Converters.UITextLookupConverter.GetText("HardwareIPs_Hardware_IP"), MessageBoxButton.OK);
                    }
                }
                // As in the DSP handler, logged after the check regardless of its outcome.
                _LOG.addInfoLogEvent("Log_Locate_GPZ_IP");
            }
            catch (Exception ex)
            {
                _LOG.addErrorLogEvent("Log_Error_Locate_GPZ_Error", ex.ToString(), "btnLocateGPZIP_Click");
            }
        }

        /// <summary>
        /// Edit the IP Address of a specified DSP by selecting its row and clicking the
        /// Edit button, this will open a popup window to change the IP Address
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void EditDSPIP_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the Locate handlers there is no try/catch here, so an exception in the lookup
            // or the dialog propagates to the caller.
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            while (obj != null && !(obj is ListViewItem))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            if (obj == null)
            {
                return;
            }
            // Row index matches the PDXDSPs position because that collection is the list view's
            // ItemsSource.
            int index = lvPDXDSPIPs.ItemContainerGenerator.IndexFromContainer(obj);
            String oldIP = _PRILALIO.PDXDSPs[index].IP;
            // The dialog gets the shared pool, the row's current address and the device type, so
            // it can offer suitable unassigned devices.
            SystemControl.Windows.HardwareIPSelection deviceIP = new SystemControl.Windows.HardwareIPSelection(_AvailableDevices, oldIP, DeviceTypeEnum.DSP, _LOG);
            // ShowDialog blocks until the dialog closes, so the result below is final.
            deviceIP.ShowDialog();
            // DialogResult is a nullable bool; comparing with true ignores both a cancel (false)
            // and a close without a result (null).
            if (deviceIP.DialogResult == true)
            {
                // The new address is read from the combo box's text, not from a selected item.
                string targetIP = deviceIP.cmbDevices.Text;
                // An unchanged address leaves the pool and the row as they are.
                if (oldIP != deviceIP.cmbDevices.Text)
                {
                    if (!String.IsNullOrEmpty(targetIP))
                    {
                        RemoveDeviceFromAvailable(targetIP);
                    }
                    if (!String.IsNullOrEmpty(oldIP))
                    {
                        AddDevicetoAvailable(oldIP);
                    }
                    // The project is written last, after the pool already reflects the new
                    // assignment.
                    _PRILALIO.PDXDSPs[index].IP = targetIP;
                }
            }
        }

        /// <summary>
        /// Edit the IP Address of a specified CT16S by selecting its row and clicking the
        /// Edit button, this will open a popup window to change the IP Address
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void EditCT16sIP_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as EditDSPIP_Click, applied to lvCT16IPs and CT16Ss with the CT16S device
            // type.
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            while (obj != null && !(obj is ListViewItem))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            if (obj == null)
            {
                return;
            }
            int index = lvCT16IPs.ItemContainerGenerator.IndexFromContainer(obj);
            String oldIP = _PRILALIO.CT16Ss[index].IP;
            SystemControl.Windows.HardwareIPSelection deviceIP = new SystemControl.Windows.HardwareIPSelection(_AvailableDevices, oldIP, DeviceTypeEnum.CT16S, _LOG);
            deviceIP.ShowDialog();
            if (deviceIP.DialogResult == true)
            {
                string targetIP = deviceIP.cmbDevices.Text;
                if (oldIP != deviceIP.cmbDevices.Text)
                {
                    if (!String.IsNullOrEmpty(targetIP))
                    {
                        RemoveDeviceFromAvailable(targetIP);
                    }
                    if (!String.IsNullOrEmpty(oldIP))
                    {
                        AddDevicetoAvailable(oldIP);
                    }
                    _PRILALIO.CT16Ss[index].IP = targetIP;
                }
            }
        }

        /// <summary>
        /// Edit the IP Address of a specified Paging Station by selecting its row and clicking the
        /// Edit button, this will open a popup window to change the IP Address
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void EditPSIP_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as EditDSPIP_Click, applied to lvPSIPs and PagingStations with the
            // PagingStation device type.
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            while (obj != null && !(obj is ListViewItem))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            if (obj == null)
            {
                return;
            }
            int index = lvPSIPs.ItemContainerGenerator.IndexFromContainer(obj);
            String oldIP = _PRILALIO.PagingStations[index].IP;
            SystemControl.Windows.HardwareIPSelection deviceIP = new SystemControl.Windows.HardwareIPSelection(_AvailableDevices, oldIP, DeviceTypeEnum.PagingStation, _LOG);
            deviceIP.ShowDialog();
            if (deviceIP.DialogResult == true)
            {
                string targetIP = deviceIP.cmbDevices.Text;
                if (oldIP != deviceIP.cmbDevices.Text)
                {
                    if (!String.IsNullOrEmpty(targetIP))
                    {
                        RemoveDeviceFromAvailable(targetIP);
                    }
                    if (!String.IsNullOrEmpty(oldIP))
                    {
                        AddDevicetoAvailable(oldIP);
                    }
                    _PRILALIO.PagingStations[index].IP = targetIP;
                }
            }
        }

        /// <summary>
        /// Edit the IP Address of a specified Amplifier by selecting its row and clicking the
        /// Edit button, this will open a popup window to change the IP Address
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void EditAmpIP_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as EditDSPIP_Click, applied to lvAmplifierIPs and Amplifiers with the
            // Amplifier device type.
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            while (obj != null && !(obj is ListViewItem))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            if (obj == null)
            {
                return;
            }
            int index = lvAmplifierIPs.ItemContainerGenerator.IndexFromContainer(obj);
            String oldIP = _PRILALIO.Amplifiers[index].IP;
            SystemControl.Windows.HardwareIPSelection deviceIP = new SystemControl.Windows.HardwareIPSelection(_AvailableDevices, oldIP, DeviceTypeEnum.Amplifier, _LOG);
            deviceIP.ShowDialog();
            if (deviceIP.DialogResult == true)
            {
                string targetIP = deviceIP.cmbDevices.Text;
                if (oldIP != deviceIP.cmbDevices.Text)
                {
                    if (!String.IsNullOrEmpty(targetIP))
                    {
                        RemoveDeviceFromAvailable(targetIP);
                    }
                    if (!String.IsNullOrEmpty(oldIP))
                    {
                        AddDevicetoAvailable(oldIP);
                    }
                    _PRILALIO.Amplifiers[index].IP = targetIP;
                }
            }
        }
        
        /// <summary>
        /// Edit the IP Address of a specified GPZ by selecting its row and clicking the
        /// Edit button, this will open a popup window to change the IP Address
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void EditGPZIP_Click(Object sender, RoutedEventArgs e)
        {
            // Same steps as EditDSPIP_Click, applied to lvGPZIPs and GPZs with the GPZ device
            // type.
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            while (obj != null && !(obj is ListViewItem))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            if (obj == null)
            {
                return;
            }
            int index = lvGPZIPs.ItemContainerGenerator.IndexFromContainer(obj);
            String oldIP = _PRILALIO.GPZs[index].IP;
            SystemControl.Windows.HardwareIPSelection deviceIP = new SystemControl.Windows.HardwareIPSelection(_AvailableDevices, oldIP, DeviceTypeEnum.GPZ, _LOG);
            deviceIP.ShowDialog();
            if (deviceIP.DialogResult == true)
            {
                string targetIP = deviceIP.cmbDevices.Text;
                if (oldIP != deviceIP.cmbDevices.Text)
                {
                    if (!String.IsNullOrEmpty(targetIP))
                    {
                        RemoveDeviceFromAvailable(targetIP);
                    }

                    if (!String.IsNullOrEmpty(oldIP))
                    {
                        AddDevicetoAvailable(oldIP);
                    }
                    _PRILALIO.GPZs[index].IP = targetIP;
                }
            }
        }

        /// <summary>
        /// Refresh the Hardwre IPs in the System Config Editor
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
        	// Clearing instead of replacing keeps the same pool instance that the dialogs are
        	// given.
        	if (_AvailableDevices != null)
        	{
        		_AvailableDevices.Clear();
        	}
            // The full list is replaced wholesale by the server's answer; the pool is then rebuilt
            // from it.
            _AllDevices = Networking.PRILALIOSocketClient.GetDevices(_MainData.ConnectedServer, _LOG);

            if (_AllDevices != null)
            {
                // The pool starts as a copy of every reported device; assigned addresses are
                // removed per type below.
                foreach (PRILALIO.Device device in _AllDevices)
                {
                    _AvailableDevices.Add(device);
                }
                string devicelogstring = "";
                // One line per device from its ToString, written as a debug entry.
                foreach (PRILALIO.Device device in _AllDevices)
                {
                    devicelogstring += device.ToString()+Environment.NewLine;
                }
                _LOG.addDebugLogEvent("Log_DHCP_Get_Device_Type", devicelogstring);
            }
            else
            {
                // When the server returns nothing, a new empty list replaces the old one;
                // _AllDevices is set to an empty list, so a later edit returns no old address.
                _AvailableDevices = new ObservableCollection<PRILALIO.Device>();
                _AllDevices = new ObservableCollection<Device>();
            }

            // For each device type present, the pool first gets an entry built from two empty
            // strings and that type; then every device whose address is already used by a
            // configured DSP is taken out.
            if (_PRILALIO.PDXDSPCount > 0)
            {
                _AvailableDevices.Add(new PRILALIO.Device("", "", DeviceTypeEnum.DSP));
                foreach (PRILALIO.PDXDSP dsp in _PRILALIO.PDXDSPs)
                {
                    PRILALIO.Device selectedDevice = null;
                    string DeviceIP = dsp.IP;
                    // Rows with no address are skipped, so they remove nothing from the pool.
                    if (!String.IsNullOrEmpty(DeviceIP))
                    {
                        // The match is only recorded here and removed after the loop, because
                        // removing from an ObservableCollection while enumerating it throws
                        // InvalidOperationException; if several devices share the address, the
                        // last match is the one removed.
                        foreach (PRILALIO.Device avaliableDevice in _AvailableDevices)
                        {
                            if (avaliableDevice.IP == DeviceIP)
                            {
                                selectedDevice = avaliableDevice;
                            }
                        }
                        if (selectedDevice != null)
                        {
                            _AvailableDevices.Remove(selectedDevice);
                        }
                    }
                }
                // Numbers rows from 1: with PDXDSPCount of 3, DSPIndex becomes 1, 2, 3.
                // PDXDSPCount is the loop bound, so it must not exceed the size of PDXDSPs.
                for (int i = 0; i < _PRILALIO.PDXDSPCount; i++ )
                {
                    _PRILALIO.PDXDSPs[i].DSPIndex = i + 1;
                }
                // Binding the project collection directly is what lets the handlers map a row
                // position straight to a collection index.
                lvPDXDSPIPs.ItemsSource = _PRILALIO.PDXDSPs;
            }
            else
            {
                // With no DSPs configured, the list and its heading are hidden.
                lvPDXDSPIPs.Visibility = Visibility.Collapsed;
                lblDSPs.Visibility = Visibility.Collapsed;
            }
            // Same pattern as the DSP block, using CT16SCount and numbering CT16SIndex.
            if (_PRILALIO.CT16SCount > 0)
            {
                _AvailableDevices.Add(new PRILALIO.Device("", "", DeviceTypeEnum.CT16S));
                foreach (PRILALIO.CT16S CT16S in _PRILALIO.CT16Ss)
                {
                    PRILALIO.Device selectedDevice = null;
                    string DeviceIP = CT16S.IP;
                    if (!String.IsNullOrEmpty(DeviceIP))
                    {
                        foreach (PRILALIO.Device avaliableDevice in _AvailableDevices)
                        {
                            if (avaliableDevice.IP == DeviceIP)
                            {
                                selectedDevice = avaliableDevice;
                            }
                        }
                        if (selectedDevice != null)
                        {
                            _AvailableDevices.Remove(selectedDevice);
                        }
                    }
                }

                for (int i = 0; i < _PRILALIO.CT16SCount; i++)
                {
                    _PRILALIO.CT16Ss[i].CT16SIndex = i + 1;
                }
                lvCT16IPs.ItemsSource = _PRILALIO.CT16Ss;
            }
            else
            {
                lvCT16IPs.Visibility = Visibility.Collapsed;
                lblCT16S.Visibility = Visibility.Collapsed;
                // The CT8S heading is hidden together with the CT16S heading when there are no
                // CT16S units.
                lblCT8S.Visibility = Visibility.Collapsed;
            }
            // Paging stations are counted through the collection itself; rows are numbered through
            // PSIndex.
            if (_PRILALIO.PagingStations.Count > 0)
            {
                _AvailableDevices.Add(new PRILALIO.Device("", "", DeviceTypeEnum.PagingStation));
                foreach (PRILALIO.PagingStation PS in _PRILALIO.PagingStations)
                {
                    PRILALIO.Device selectedDevice = null;
                    string DeviceIP = PS.IP;
                    if (!String.IsNullOrEmpty(DeviceIP))
                    {
                        foreach (PRILALIO.Device avaliableDevice in _AvailableDevices)
                        {
                            if (avaliableDevice.IP == DeviceIP)
                            {
                                selectedDevice = avaliableDevice;
                            }
                        }
                        if (selectedDevice != null)
                        {
                            _AvailableDevices.Remove(selectedDevice);
                        }
                    }
                }
                for (int i = 0; i < _PRILALIO.PagingStations.Count; i++)
                {
                    _PRILALIO.PagingStations[i].PSIndex = i + 1;
                }
                lvPSIPs.ItemsSource = _PRILALIO.PagingStations;
            }
            else
            {
                lvPSIPs.Visibility = Visibility.Collapsed;
                lblPagingStation.Visibility = Visibility.Collapsed;
            }
            // Same pool filtering for amplifiers; unlike the three blocks above, no index property
            // is numbered.
            if (_PRILALIO.Amplifiers.Count > 0)
            {
                _AvailableDevices.Add(new PRILALIO.Device("", "", DeviceTypeEnum.Amplifier));
                foreach (PRILALIO.Amplifier amp in _PRILALIO.Amplifiers)
                {
                    PRILALIO.Device selectedDevice = null;
                    string DeviceIP = amp.IP;
                    if (!String.IsNullOrEmpty(DeviceIP))
                    {
                        foreach (PRILALIO.Device avaliableDevice in _AvailableDevices)
                        {
                            if (avaliableDevice.IP == DeviceIP)
                            {
                                selectedDevice = avaliableDevice;
                            }
                        }
                        if (selectedDevice != null)
                        {
                            _AvailableDevices.Remove(selectedDevice);
                        }
                    }
                }
                lvAmplifierIPs.ItemsSource = _PRILALIO.Amplifiers;
            }
            else
            {
                lvAmplifierIPs.Visibility = Visibility.Collapsed;
                lblAmplifiers.Visibility = Visibility.Collapsed;
            }
            // Same pool filtering for GPZs, also without row numbering.
            if (_PRILALIO.GPZs.Count > 0)
            {
                _AvailableDevices.Add(new PRILALIO.Device("", "", DeviceTypeEnum.GPZ));
                foreach (PRILALIO.GPZ GPZ in _PRILALIO.GPZs)
                {
                    PRILALIO.Device selectedDevice = null;
                    string DeviceIP = GPZ.IP;
                    if (!String.IsNullOrEmpty(DeviceIP))
                    {
                        foreach (PRILALIO.Device avaliableDevice in _AvailableDevices)
                        {
                            if (avaliableDevice.IP == DeviceIP)
                            {
                                selectedDevice = avaliableDevice;
                            }
                        }
                        if (selectedDevice != null)
                        {
                            _AvailableDevices.Remove(selectedDevice);
                        }
                    }
                }
                lvGPZIPs.ItemsSource = _PRILALIO.GPZs;
            }
            else
            {
                lvGPZIPs.Visibility = Visibility.Collapsed;
                lblGPZs.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Window is loaded
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event args</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs a second refresh on load; it needs _MainData and _PRILALIO, so it cannot
            // complete on a control built with the parameterless constructor.
            Refresh_Click(this, new RoutedEventArgs());
        }

        #endregion

        #region Remove device from available drop down that is set to a hardware device
        /// <summary>
        /// Remove a specified device that is set as a hardware device IP from all other combo box entries
        /// </summary>
        /// <param name="ip">The IP Address of the device to remove</param>
        private void RemoveDeviceFromAvailable(string ip)
        {
            for (int i = 0; i < this._AvailableDevices.Count; i++)
            {
                if (this._AvailableDevices[i].IP == ip)
                {
                    this._AvailableDevices.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Returns an address to the pool by copying the matching device from _AllDevices to the
        /// end of the pool; an address the server never reported is not restored, since nothing in
        /// _AllDevices matches it.
        /// </summary>
        private void AddDevicetoAvailable(string ip)
        {
            for (int i = 0; i < this._AllDevices.Count; i++)
            {
                if (this._AllDevices[i].IP == ip)
                {
                    this._AvailableDevices.Add(this._AllDevices[i]);
                }
            }
        }

        #endregion

        #region Key Press Events

        /// <summary>
        /// Moves the keyboard focus to the next field when the Return key is released
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event args</param>
        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Reacts on key release in the preview phase, so pressing Return in a field moves on
            // as if Tab were pressed.
            if (e.Key == Key.Return)
            {
                nextTabKey();
            }
        }

        /// <summary>
        /// Controls the next tab key that moves to the next R/W field on the screen
        /// </summary>
        private void nextTabKey()
        {
            // A Next traversal request follows the same tab order that the Tab key uses.
            System.Windows.Input.TraversalRequest tRequest = new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next);
            // If nothing has focus, or the focused element is not a UIElement, the cast yields
            // null and focus stays where it is.
            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
            if (keyboardFocus != null)
                keyboardFocus.MoveFocus(tRequest);
        }


        #endregion
    }
}
