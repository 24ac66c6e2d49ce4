using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Text;
using System.Net;
using System.Threading;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Deployment;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Net.NetworkInformation;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Shapes;
using System.ComponentModel;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Deployment.Application;
using Microsoft.Win32;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

using PRILALIO.Converters;
using PRILALIO.Extensions;
using PRILALIO.Networking;
using PRILALIO.Windows;
using PRILALIO.SystemControl.Windows;
using PRILALIO.SystemControl.Controls;
using IOPath = System.IO.Path;

namespace PRILALIO.SystemControl
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : INotifyPropertyChanged
    {
        ///make it a INotifyPropertyChanged class
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property; the null check skips the raise when
        /// nothing has subscribed yet, for example before bindings attach.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

        }
        /// PROPERTIES //////////////////////////////////////
        #region Properties exposed to XAML

        /// <summary>
        /// Get or set the current laguage code.
        /// </summary>
        public string CurrentLanguageCode
        {
            // Set by cboLanguages_SelectionChanged from the selected item's key.
            // UpdateLanguageData reads it to pick the embedded language file and Menu_Help_Click
            // reads it to build the help file name; while it is null, UpdateLanguageData returns
            // false and the help handler's ToUpper call throws inside its own try.
            get;
            set;
        }

        #endregion Properties exposed to XAML

        //PrivateVariable////////////////////////////////////
        #region Constants
        //registry global
        #region registry

        const string subKey = "SOFTWARE\\IDX100";
        /// <summary>
        /// Folder name that the constructor joins to the executable's directory to form
        /// _LibraryPath; the folder is created there if it does not exist.
        /// </summary>
        const string LIBRARYFOLDER = "Library";
        

        /// <summary>
        /// Root used by WriteRegKey and ReadRegKey, which both work under subKey in
        /// HKEY_LOCAL_MACHINE. ReadRegKeyInt does not use this field; it opens the hive itself so
        /// that it can try the default view and then the 32-bit view.
        /// </summary>
        Microsoft.Win32.RegistryKey baseRegistryKey = Registry.LocalMachine;

        /// <summary>
        /// Looked up in the executable's directory by the constructor, not in the current working
        /// directory.
        /// </summary>
        const string LOGFILE = "PRILALIO.LOG";
        #endregion
        #endregion Constants

        #region Member variables

        /// <summary>
        /// The design currently open, or null when none is loaded. It is replaced by New, Open,
        /// Open From Network, the _temp.idx recovery and a command-line file, and cleared by Close
        /// or a cancelled wizard. Panes receive this reference when they are built, which is why
        /// New, Open and Open From Network also call CloseAllPanes.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        /// <summary>
        /// Event log loaded or created in the constructor, handed to most dialogs and panes, and
        /// written out by CloseApplication.
        /// </summary>
        private EventLog _LOG;
        /// <summary>
        /// Listener for server broadcasts. It is created in Window_Loaded, created again by
        /// WatchdogLoop or NetworkAvailabilityChanged whenever it is null, and disposed by
        /// CloseApplication.
        /// </summary>
        private UDPListener _UDPListener;
        /// <summary>
        /// Time of the last broadcast that carried the server prefix. It starts at
        /// DateTime.MinValue, so the watchdog's first pass treats the servers as timed out unless a
        /// broadcast has already arrived.
        /// </summary>
        private DateTime _LastBroadcast;
        /// <summary>
        /// Background thread running WatchdogLoop; CloseApplication gives it 100 ms to end and then
        /// aborts it.
        /// </summary>
        private Thread _WatchdogThread;

        /// <summary>
        /// Servers heard by broadcast, keyed by the address text from the message. Entries are
        /// added by the UDP handler and cleared by the watchdog, both under a lock on this list.
        /// Because it is a SortedList, Values[0] and Keys[0] are the lowest key in string order,
        /// not the first server heard.
        /// </summary>
        private SortedList<String, Server> _Servers = new SortedList<string, Server>();
        /// <summary>
        /// Thread running ServerLoadingThread. It is created on the first open from or save to a
        /// server and then kept, since StartServerLoadingThread does nothing while this field is
        /// set.
        /// </summary>
        private Thread _ServerLoading;
        /// <summary>
        /// View model set as DataContext. Its flags (FileLoaded, Connected, Synced, IsFailover,
        /// IsEN54 and others) drive the UI, and the same instance is passed to the dialogs and
        /// panes.
        /// </summary>
        private MainData _Data;

        /// <summary>
        /// _ApplicationPath is the executable's directory and _LibraryPath is its library
        /// subfolder; both are set in the constructor and stay empty if that step fails before they
        /// are assigned.
        /// </summary>
        public string _LibraryPath = "";
        public string _ApplicationPath = "";

        /// <summary>
        /// Tag of the pane last requested from a menu. The diagram handlers also use it as the tag,
        /// the header text key and the serialization tag of the pane they build.
        /// </summary>
        string _CurrentTag = "";

        /// <summary>
        /// Static reference to the event log pane most recently built by Menu_EventLog_Click;
        /// CloseAllPanes does not reset it.
        /// </summary>
        public static EventLogTree _el;
        /// <summary>
        /// Device monitors kept so CloseAllPanes can dispose them. Each field holds only the latest
        /// monitor of its kind, so opening a second paging station pane replaces m_PSMonitor.
        /// </summary>
        NetworkMonitor m_PSMonitor;
        NetworkMonitor m_FailoverMonitor;
        NetworkMonitor m_BobMonitor;

        /// <summary>
        /// Set by CloseApplication; ServerLoadingThread checks it at the top of each pass and stops
        /// looping once it is true.
        /// </summary>
        private bool _Closing;
        /// <summary>
        /// Set by Menu_Exit_Click after the user confirms, so Window_Closing does not ask a second
        /// time.
        /// </summary>
        private bool _WindowClosed;
        /// <summary>
        /// Last loading state that ServerLoadingThread saw. EnableNetworkMenuItems also checks it,
        /// so it never enables Save To Server while the server is loading.
        /// </summary>
        private bool _Loading;

        #endregion Member variables

        ///PROGRAM////////////////////////////////////////////
        #region Constructor

        #endregion Constructor

        /// METHODS ///////////////////////////////////////////
        #region "DLLImport"

        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        private static extern int SendARP(Int32 DestIP, Int32 SrcIP, Byte[] pMacAddr, ref UInt32 PhyAddrLen);
        #endregion "DLLImport"


        #region Application Methods

        /// <summary>
        /// Every step runs inside one try, so a failure at any point, InitializeComponent included,
        /// skips all later setup and only writes a console message; fields assigned later, such as
        /// _Data, then stay null.
        /// </summary>
        public MainWindow()
        {
            try
            {
                // The theme is set before InitializeComponent so that the Telerik controls created
                // from the XAML pick it up.
                Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();

                InitializeComponent();

                // An existing log file is reopened with openBinaryFile. If the result is not an
                // EventLog, the as-cast yields null and a fresh log is made. A reloaded log keeps
                // the MaxEvents it was saved with, while a new log is given 100000.
                if (File.Exists(IOPath.Combine(IOPath.GetDirectoryName(Assembly.GetExecutingAssembly().Location), LOGFILE)) == true)
                {
                    _LOG = PRILALIO.Base.PRILALIOBase.openBinaryFile(IOPath.Combine(IOPath.GetDirectoryName(Assembly.GetExecutingAssembly().Location), LOGFILE)) as EventLog;
                    if (_LOG == null)
                    {
                        _LOG = new EventLog();

                        _LOG.addInfoLogEvent("Log_User_File_Created");
                        _LOG.MaxEvents = 100000;
                    }
                    else
                        _LOG.addInfoLogEvent("Log_User_File_Loaded");
                }
                else
                {
                    _LOG = new EventLog();
                    _LOG.MaxEvents = 100000;
                    _LOG.addInfoLogEvent("Log_User_File_Created");
                }

                // Debug logging is switched off on every start, whatever the saved log held;
                // _Data.DebugMode copies this value further down.
                _LOG.LogDebug = false;

                // Languages are registered before LoadLanguageList loads their names, and the
                // combo box is filled before SelectedIndex is set below. Setting SelectedIndex
                // raises cboLanguages_SelectionChanged, which loads the language dictionary.
                RegisterLanguages();
                LoadLanguageList();

                // ReadRegKey returns null when the key or value is missing; TryParse then fails
                // and leaves index at 0, so the first language is selected. A stored "1" selects
                // the second entry.
                Int32 index = 0;
                int.TryParse(ReadRegKey("LanguageIndex"), out index);

                cboLanguages.SelectedIndex = index;
                _LOG.addDebugLogEvent("Log_Lanuages_Loaded_Message");


                // Failures while creating the library folder are swallowed so the window still
                // opens; the path fields keep whatever was assigned before the failure.
                try
                {
                    _ApplicationPath = IOPath.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    _LibraryPath = IOPath.Combine(_ApplicationPath, LIBRARYFOLDER);
                    

                    if (Directory.Exists(_LibraryPath) == false)
                    {
                        Directory.CreateDirectory(_LibraryPath);
                        
                        _LOG.addDebugLogEvent("Log_Created_Library_Folder");
                    }
                    else
                    {
                        _LOG.addDebugLogEvent("Log_Library_Folder_Exists");
                    }
                }
                catch
                {
                    
                }
                

                // _Data has to exist before it becomes the DataContext and before any handler
                // runs, since nearly every handler reads it.
                _Data = new MainData();
                this.DataContext = _Data;

                _Data.DebugMode = _LOG.LogDebug;
                _LOG.addDebugLogEvent("Log_UI_Data_Loaded");

                GlobalVar.IsValidate = true;

                // ReadRegKeyInt returns 0 when the value is absent in both registry views, so only
                // a stored value of 1 turns EN54 on and any other number leaves it off.
                int IsEN54Allowed = ReadRegKeyInt("EN54Allowed");
                if (IsEN54Allowed == 1)
                {
                    _Data.IsEN54Allowed = true;
                }
                else
                {
                    _Data.IsEN54Allowed = false;
                }
            }
            catch
            {
                Console.WriteLine("Error creating MainWindow");
            }
        }


        /// <summary>
        /// Shared shutdown routine. With closeapp true it ends by calling Close, which raises
        /// Window_Closing, and that handler calls this method again with false. The second run
        /// repeats the same steps, but the thread fields are already null by then.
        /// </summary>
        private void CloseApplication(bool closeapp)
        {
            try
            {
                // _temp.idx is resolved against the current directory. Deleting it here means the
                // next start does not offer to recover it in Window_Loaded.
                if (File.Exists("_temp.idx") == true)
                {
                    try
                    {
                        File.Delete("_temp.idx");
                    }
                    catch
                    {
                    }
                }
                #region Close All Panes...
                CloseAllPanes();


                #endregion
                // _Closing ends ServerLoadingThread's loop at its next check. That loop sleeps a
                // second per pass, so the 100 ms join below can still time out and fall back to
                // Abort.
                _Closing = true;
                

                if (_UDPListener != null)
                {
                    try
                    {
                        _UDPListener.Dispose();
                    }
                    catch
                    {
                    }
                }


                try
                {
                    // Each thread gets up to 100 ms to end on its own. Thread.Abort then raises
                    // ThreadAbortException inside the thread's loop, and the loop's catch turns it
                    // into a break. WatchdogLoop has no exit flag, so it ends only here or when
                    // the process exits.
                    if (_WatchdogThread != null)
                    {
                        if (!_WatchdogThread.Join(100))
                        {
                            _WatchdogThread.Abort();
                        }
                        _WatchdogThread = null;
                    }
                }
                catch
                {
                }

                try
                {
                    if (_ServerLoading != null)
                    {
                        if (!_ServerLoading.Join(100))
                        {
                            _ServerLoading.Abort();
                        }
                        _ServerLoading = null;
                    }
                }
                catch
                {
                }
              

                // The log is saved last. It is still saved when the thread cleanup above fails,
                // because each of those steps has its own catch.
                _LOG.SaveLogFile();



                // Window_Closing passes false, because the window is already closing when it calls
                // this method.
                if (closeapp == true)
                {
                    this.Close();
                }
                
            }
            catch
            {
            }
        }
        #endregion Application Methods

        #region file Methods
        /// <summary>
        /// This function is responsible for saving the XML file to the disk as to the 
        /// specified file.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private bool SavePRILALIOFile(string file)
        {
            // saveBinaryFile signals failure by returning false. The user then sees a localized
            // error box and the caller gets false, which Menu_Close_Click uses to keep the design
            // open.
            if (_PRILALIO.saveBinaryFile(file) == false)
            {
                MessageBox.Show(UITextLookupConverter.GetText("Wizard_FileSaveError"), UITextLookupConverter.GetText("Wizard_FileSaveErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Clear all IP address from the PRILALIOObject.
        /// </summary>
        private void ClearIPs()
        {
            // Blanks the IP of every PDXDSP, CT16S, paging station, amplifier and GPZ in the
            // loaded design. Only Menu_Open_Click calls it, right after a file is read from disk,
            // so designs from a server, from _temp.idx or from the command line keep their
            // addresses.
            foreach (PDXDSP dsp in _PRILALIO.PDXDSPs)
            {
                dsp.IP = System.String.Empty;
            }

            foreach (CT16S ct in _PRILALIO.CT16Ss)
            {
                ct.IP = System.String.Empty;
            }

            foreach (PagingStation ps in _PRILALIO.PagingStations)
            {
                ps.IP = System.String.Empty;
            }

            foreach (Amplifier amp in _PRILALIO.Amplifiers)
            {
                amp.IP = System.String.Empty;
            }

            foreach (GPZ gpz in _PRILALIO.GPZs)
            {
                gpz.IP = System.String.Empty;
            }
        }
        #endregion file Methods
        #region System Status Helpers
        /// <summary>
        /// Empties the three pane groups and disposes the device monitors. Each Dispose has its own
        /// catch, so one failure does not skip the others, and a field is set to null only when its
        /// Dispose succeeded.
        /// </summary>
        private void CloseAllPanes()
        {
            try
            {
                MainPaneGroup.Items.Clear();
                LeftSideBarPaneGroup.Items.Clear();
                BottomSideBarPaneGroup.Items.Clear();

                if (m_BobMonitor != null)
                {
                    try
                    {
                        m_BobMonitor.Dispose();
                        m_BobMonitor = null;
                    }
                    catch {/*swallow close errors*/}
                }

                if (m_FailoverMonitor != null)
                {
                    try
                    {
                        m_FailoverMonitor.Dispose();
                        m_FailoverMonitor = null;
                    }
                    catch {/*swallow close errors*/}
                }

                if (m_PSMonitor != null)
                {
                    try
                    {
                        m_PSMonitor.Dispose();
                        m_PSMonitor = null;
                    }
                    catch {/*swallow close errors*/}
                }
            }
            catch { }
        }
        
        /// <summary>
        /// Called from WatchdogLoop and from the UDP message handler, so each menu change is posted
        /// to the UI thread with BeginInvoke. Save To Server is touched only while a file is loaded
        /// and the server is not loading, so a loading server keeps the disabled state that
        /// ServerStartedLoading set.
        /// </summary>
        private void EnableNetworkMenuItems(bool enable)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                Menu_OpenFromServer.IsEnabled = enable;
                 
            }));
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                Menu_Login.IsEnabled = enable;
            }));

            if (_Data.FileLoaded == true && _Loading == false)
            {
                Menu_SaveToServer.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    Menu_SaveToServer.IsEnabled = enable;
                }));
            }
        }
        /// <summary>
        /// Write to the registry
        /// </summary>
        /// <paramref name="KeyName"/>The key to save the data to.</param>
        /// <paramref name="Value"/>String data to write to the registry.</param>
        /// <returns>Returns false if any exception occurs.</returns>
        private bool WriteRegKey(string KeyName, Object Value)
        {
            // Writing under HKEY_LOCAL_MACHINE can be refused to users without administrator
            // rights, and any exception is turned into false. The name is upper-cased and the
            // value stored as text, so WriteRegKey("LanguageIndex", 2) writes the string "2" under
            // LANGUAGEINDEX.
            try
            {
                // Setting
                RegistryKey rk = baseRegistryKey;
                // I have to use CreateSubKey 
                // (create or open it if already exits), 
                // 'cause OpenSubKey open a subKey as read-only
                RegistryKey sk1 = rk.CreateSubKey(subKey);
                // Save the value
                sk1.SetValue(KeyName.ToUpper(), Value.ToString());

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the data from the specified registry key.
        /// </summary>
        /// <paramref name="KeyName"/>The key read the data from</param>
        /// <returns>Returns null if any exception occurs.</returns>
        private string ReadRegKey(string KeyName)
        {
            // Opening the registry key
            RegistryKey rk = baseRegistryKey;
            // Open a subKey as read-only
            RegistryKey sk1 = rk.OpenSubKey(subKey);
            // If the RegistrySubKey doesn't exist -> (null)
            if (sk1 == null)
            {
                return null;
            }
            else
            {
                // The cast to string throws for values that are not strings, such as a DWORD, and
                // the catch turns that into null. Upper-casing matches the names WriteRegKey
                // writes; registry value names are not case-sensitive anyway.
                try
                {
                    // If the RegistryKey exists I get its value
                    // or null is returned.
                    return (string)sk1.GetValue(KeyName.ToUpper());
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads the data from the specified registry key.
        /// </summary>
        /// <paramref name="KeyName"/>The key read the data from</param>
        /// <returns>Returns 0 if the value does not exist.</returns>
        private Int32 ReadRegKeyInt(string KeyName)
        {
            // Looks in the default registry view first and then in the 32-bit view. A value
            // written by a 32-bit installer under WOW6432Node is therefore still found by a 64-bit
            // process. A value missing from both views gives 0.
            RegistryKey rk = null;
            RegistryKey sk1 = null;
            Object obj = null;

            // Opening the registry key
            rk = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Default);
            // Open a subKey as read-only
            sk1 = rk.OpenSubKey(subKey);
            
            if (sk1 != null)
            {
                obj = sk1.GetValue(KeyName.ToUpper());
            }

            // If the RegistrySubKey doesn't exist -> (null)
            if (obj == null)
            {
                rk = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                // Open a subKey as read-only
                sk1 = rk.OpenSubKey(subKey);
                if (sk1 != null)
                {
                    obj = sk1.GetValue(KeyName.ToUpper());
                }
            }

            if(obj == null)
            {
                return 0;
            }
            
            // The value must be a REG_DWORD. The unboxing cast throws InvalidCastException for any
            // other kind, such as the strings WriteRegKey stores, and nothing in this method
            // catches it.
            return (Int32)obj;
        }

        /// <summary>
        /// The GetMacAddress method takes a remote machine's IP address and makes an SendARP
        /// Win32 API call to get the remote machine's MAC address. 
        /// If there is no response, it returns null.
        /// </summary>

        private string GetMACAddressFromARP(string hostNameOrAddress)
        {
            // Resolves the name and uses only the first address. SendARP receives that address as
            // an Int32 and 0 as the source address. A non-zero return means no reply, which gives
            // null. If the first address is IPv6, its Address property throws, and the caller's
            // try catches that.
            IPHostEntry hostEntry = Dns.GetHostEntry(hostNameOrAddress);
            if (hostEntry.AddressList.Length == 0)
                return null;
            byte[] macAddr = new byte[6];
            uint macAddrLen = (uint)macAddr.Length;

            if (SendARP((int)hostEntry.AddressList[0].Address, 0, macAddr, ref macAddrLen) != 0)
                return null;

            StringBuilder macAddressString = new StringBuilder();
            // Every one of the six buffer bytes becomes two lower-case hex digits, joined by
            // colons. Bytes 0A FF 01 02 03 04 give "0a:ff:01:02:03:04".
            for (int counter = 0; counter < macAddr.Length; counter++)
            {
                if (macAddressString.Length > 0)
                    macAddressString.Append(":");
                macAddressString.AppendFormat("{0:x2}", macAddr[counter]);
            }

            return macAddressString.ToString();
        }

        private static bool IsHostAccessible(string hostNameOrAddress)
        {
            // Sends one ping with a 1000 ms timeout and returns true only for IPStatus.Success.
            // Ping.Send throws instead of returning a status for some errors, such as a name that
            // cannot be resolved.
            Ping ping = new Ping();
            PingReply reply = ping.Send(hostNameOrAddress, 1000 /* timeout */);
            return (reply.Status == IPStatus.Success);
        }
        private void StartServerLoadingThread()
        {
            try
            {
                // The null check makes this a one-time start: while the thread exists, later calls
                // do nothing, so repeated opens and saves never create a second poller. As a
                // background thread it does not keep the process alive.
                if (_ServerLoading == null)
                {
                    _ServerLoading = new Thread(new ThreadStart(ServerLoadingThread));
                    _ServerLoading.IsBackground = true;
                    _ServerLoading.Name = "Server Loading Thread";
                    _ServerLoading.Start();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Polls once a second and acts only when the server's loading state changes. A change from
        /// false to true calls ServerStartedLoading and a change from true to false calls
        /// ServerFinishedLoading. Readings false, true, true, false give one start at the second
        /// poll and one finish at the fourth.
        /// </summary>
        private void ServerLoadingThread()
        {
            //fire every second
            while (_Closing == false)
            {
                try
                {
                    // _Data.ConnectedServer is read again on each pass, so the poller follows
                    // whichever server is connected at that moment.
                    bool loading = PRILALIOSocketClient.ServerLoaded(_Data.ConnectedServer, _LOG);
                    if (_Loading == true && loading == false)
                    {
                        ServerFinishedLoading();
                    }
                    if (_Loading == false)
                    {
                        if (loading == true)
                            ServerStartedLoading();
                    }
                    // _Loading is updated only after both checks, so each check compares the new
                    // reading with the previous one.
                    _Loading = loading;
                    Thread.Sleep(1000);
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch (ThreadInterruptedException)
                {
                    break;
                }
                catch { }
            }
        }

        /// <summary>
        /// Runs on the polling thread, so each UI change is posted to its control's dispatcher. It
        /// hides the loading text and ellipse and enables Save To Server again.
        /// </summary>
        private void ServerFinishedLoading()
        {
            try
            {
                txtServerLoading.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    txtServerLoading.Visibility = Visibility.Hidden;
                }));
                elServerLoading.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    elServerLoading.Visibility = Visibility.Hidden;
                }));

                Menu_SaveToServer.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    Menu_SaveToServer.IsEnabled = true;
                }));
            }
            catch { }
        }

        /// <summary>
        /// Counterpart of ServerFinishedLoading: shows the loading indicator and disables Save To
        /// Server until the server reports that loading has finished.
        /// </summary>
        private void ServerStartedLoading()
        {
            try
            {
                txtServerLoading.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    txtServerLoading.Visibility = Visibility.Visible;
                }));
                elServerLoading.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    elServerLoading.Visibility = Visibility.Visible;
                }));

                Menu_SaveToServer.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    Menu_SaveToServer.IsEnabled = false;
                }));
            }
            catch { }
        }

        #endregion System Status Helpers
        #region Menu Handlers

        /// <summary>
        /// Asks before discarding an open design. The UI flags are reset and the panes closed
        /// before the wizard opens, so no pane keeps a reference to the old design.
        /// </summary>
        private void Menu_New_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            //if existing open prompt for close
            if (_PRILALIO != null)
            {
                MessageBoxResult result = MessageBox.Show(UITextLookupConverter.GetText("Dialog_DesginFileLoaded"), UITextLookupConverter.GetText("Dialog_DesginFileLoadedTitle"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }
            _PRILALIO = null;//close off the exisiting one
            //start with new one...
            _PRILALIO = new PRILALIOObject();
            //we default to 1 channel for automatic process.
            _PRILALIO.Channels = 1;
            _Data.FileLoaded = false;
            _Data.LoadedFilePath = string.Empty;
            _Data.Synced = false;
            CloseAllPanes();

            StartWizard();        
        }

        /// <summary>
        /// Shows the wizard modally over the shared _Data and the current design. On OK the UI
        /// flags are taken from the design, and IsFailover is set when it has at least one CT16S.
        /// On cancel the design is dropped and FileLoaded is cleared.
        /// </summary>
        private void StartWizard()
        {
            Wizard dd = new Wizard(_LOG, this._Data, this._PRILALIO);
            dd.Focus();
            bool? result1 = dd.ShowDialog();
            if (result1.IsTrue() == true)
            {
                //failover?
                _Data.FileLoaded = true;
                _Data.IsEN54 = _PRILALIO.IsEN54;
                if (_PRILALIO.CT16Ss.Count > 0)
                {
                    _Data.IsFailover = true;
                }
                if (_PRILALIO.PagingStations != null)
                {
                    _Data.PagingStations = _PRILALIO.PagingStations.Count;
                }
                _LOG.addInfoLogEvent("Log_New_File_Loaded");
            }
            else
            {
                _Data.FileLoaded = false;
                _PRILALIO = null;
                _LOG.addWarningLogEvent("Log_Wizard_Data_Not_Saved");
            }
        }
        /// <summary>
        /// _WindowClosed is set before CloseApplication(true) calls Close, so Window_Closing sees
        /// the exit as already confirmed and does not prompt again.
        /// </summary>
        private void Menu_Exit_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(UITextLookupConverter.GetText("Dialog_Exit_PRILALIO"), UITextLookupConverter.GetText("Dialog_Exit_PRILALIO_Title"), MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.No)
            {
                return;
            }
            _WindowClosed = true;
            _LOG.addInfoLogEvent("Log_System_Exit");
            CloseApplication(true);
        }



        /// <summary>
        /// Asks the connected server whether it is licensed and passes the answer to the About
        /// dialog; the query runs on the UI thread before the dialog opens.
        /// </summary>
        private void Menu_About_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            About about = new About();
            bool isLicensed = PRILALIOSocketClient.Licensed(_Data.ConnectedServer, _LOG);
            if (isLicensed == true)
            {
                about.IsLicensed = true;
            }
            else
            {
                about.IsLicensed = false;
            }
            about.ShowDialog();
        }
        /// <summary>
        /// Flags and panes are reset before the load. If openBinaryFile throws, the catch logs the
        /// error and the old design stays in _PRILALIO while FileLoaded is false. If the file is
        /// not a PRILALIOObject, ClearIPs throws on the null design and the result is the same,
        /// except that _PRILALIO is now null.
        /// </summary>
        private void Menu_Open_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            try
            {
                //if existing open prompt for close
                if (_PRILALIO != null)
                {

                    MessageBoxResult result = MessageBox.Show(UITextLookupConverter.GetText("Dialog_DesginFileOpened"), UITextLookupConverter.GetText("Dialog_DesginFileOpenedTitle"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.No)
                    {
                        return;
                    }
                }
                //get the design file...
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Filter = UITextLookupConverter.GetText("Application_OpenFileType");
                // The dialog starts in the user's Documents folder (SpecialFolder.Personal).
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                if (dlg.ShowDialog().IsTrue() == true)
                {
                    _Data.FileLoaded = false;
                    _Data.LoadedFilePath = string.Empty;
                    _Data.Synced = false;
                    CloseAllPanes();
                    //load it
                    _PRILALIO = PRILALIO.Base.PRILALIOBase.openBinaryFile(dlg.FileName) as PRILALIOObject;

                    // Blanks the device IPs before any flag is set, so a design opened from disk
                    // carries no device addresses.
                    ClearIPs();

                    //if we have failover then we set the flag.
                    if (_PRILALIO.CT16Ss.Count > 0)
                    {
                        _Data.IsFailover = true;
                    }
                    if (_PRILALIO.PagingStations != null)
                    {
                        _Data.PagingStations = _PRILALIO.PagingStations.Count;
                    }
                    _Data.FileLoaded = true;
                    _Data.LoadedFilePath = dlg.FileName;
                    // A design opened while connected to a server is marked dirty, in line with
                    // Synced being false; WatchdogLoop shows the dirty marker only while Connected
                    // is true.
                    if (_Data.Connected == true)
                    {
                        _PRILALIO.IsDirty = true;
                    }

                    _Data.IsEN54 = _PRILALIO.IsEN54;
                    _LOG.addInfoLogEvent("Log_New_PRILALIO_File_Opened");
                }
            }
            catch (Exception eep)
            {
                _LOG.addErrorLogEvent("Log_Error_Opening_PRILALIO_File", eep.ToString(), "Menu_Open_Click");
            }
        }

        /// <summary>
        /// Validation runs first. On failure, DisplayError.Display runs on a new background thread
        /// and this handler returns at once without saving. When no path has been set yet, the Save
        /// As flow is used instead.
        /// </summary>
        private void Menu_Save_Click(object sender, RadRoutedEventArgs e)
        {
            Validation valid = _PRILALIO.Validate();
            if (valid.IsValid == false)
            {
                // Inserting at index 0 makes the save-failed text the first line of the error
                // display.
                valid.Errors.Insert(0, "System_Save_failed");
                Controls.SystemTree.DisplayError de = new PRILALIO.SystemControl.Controls.SystemTree.DisplayError(valid);
                ThreadStart threadStart = new ThreadStart(de.Display);
                new Thread(threadStart)
                {
                    IsBackground = true
                }.Start();
                return;
            }

            if (string.IsNullOrEmpty(_Data.LoadedFilePath) == true)
            {
                Menu_SaveAs_Click(this, new RadRoutedEventArgs());
                return;
            }
            if (SavePRILALIOFile(_Data.LoadedFilePath) == true)
            {
                _LOG.addInfoLogEvent("Log_PRILALIO_File_Saved");
            }
        }

        /// <summary>
        /// Uses the same validation as Save. After a successful write, the chosen path becomes
        /// LoadedFilePath, so later Save calls write there. If saveBinaryFile returns false,
        /// LoadedFilePath is unchanged and no message is shown.
        /// </summary>
        private void Menu_SaveAs_Click(object sender, RadRoutedEventArgs e)
        {
            Validation valid = _PRILALIO.Validate();
            if (valid.IsValid == false)
            {
                valid.Errors.Insert(0, "System_Save_failed");
                Controls.SystemTree.DisplayError de = new PRILALIO.SystemControl.Controls.SystemTree.DisplayError(valid);
                ThreadStart threadStart = new ThreadStart(de.Display);
                new Thread(threadStart)
                {
                    IsBackground = true
                }.Start();
                return;
            }

            //get the file name...
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = UITextLookupConverter.GetText("Application_OpenFileType");
            if (dlg.ShowDialog().IsTrue() == true)
            {
                if (_PRILALIO.saveBinaryFile(dlg.FileName) == true)
                {
                    _LOG.addInfoLogEvent("Log_PRILALIO_File_Saved_As_New_File", dlg.FileName);
                    //set the loaded path to this new file..
                    _Data.LoadedFilePath = dlg.FileName;
                }
            }
        }

        /// <summary>
        /// Unsaved changes are offered for saving unless the security level is Limited. No discards
        /// them, Cancel keeps the design open, and Yes saves. A failed save to the current path
        /// stops the close, while the Save As route goes on to close whatever its outcome.
        /// </summary>
        private void Menu_Close_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            //check if we are in edit mode
            if (_PRILALIO.IsDirty == true && _Data.SecurityLevel != SecurityLevels.Limited)
            {
                MessageBoxResult mc = MessageBox.Show(UITextLookupConverter.GetText("Wizard_File_Data_Not_Saved"), UITextLookupConverter.GetText("Wizard_File_Data_Changed_Title"), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
                switch (mc)
                {
                    case MessageBoxResult.No:
                        break;
                    case MessageBoxResult.Cancel:
                        return;
                    case MessageBoxResult.Yes:
                        if (string.IsNullOrEmpty(_Data.LoadedFilePath) == true)
                        {
                            Menu_SaveAs_Click(sender, e);
                        }
                        else
                        {
                            if (SavePRILALIOFile(_Data.LoadedFilePath) == false)
                                return;
                        }
                        break;
                    default:
                        break;
                }

            }

            // Closing also sets Connected to false, so the next broadcast shows a yellow status,
            // and the watchdog hides the dirty marker.
            _PRILALIO = null;
            _Data.FileLoaded = false;
            _Data.LoadedFilePath = string.Empty;
            _Data.Connected = false;
            _Data.Synced = false;
            CloseAllPanes();
            _LOG.addInfoLogEvent("Log_System_Closed");
        }

        /// <summary>
        /// The OpenFromNetwork dialog receives the shared server list and _Data, and on OK it
        /// exposes the fetched design. That design is treated as matching the server: it is marked
        /// clean and Synced, and the loading poller is started. If the dialog's design is null,
        /// reading CT16Ss throws, and the empty catch leaves FileLoaded false with the panes
        /// closed.
        /// </summary>
        private void Menu_OpenFromNetwork_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            if (_PRILALIO != null)
            {
                MessageBoxResult result = MessageBox.Show(UITextLookupConverter.GetText("Dialog_DesginFileLoaded"), UITextLookupConverter.GetText("Dialog_DesginFileLoadedTitle"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }

            try
            {
                OpenFromNetwork ofn = new OpenFromNetwork(_Servers, _Data, _LOG);
                bool? result = ofn.ShowDialog();
                if (result.IsTrue() == true)
                {
                    _Data.IsLicensed = PRILALIOSocketClient.Licensed(_Data.ConnectedServer, _LOG);
                    _Data.FileLoaded = false;
                    _Data.LoadedFilePath = string.Empty;
                    CloseAllPanes();

                    _PRILALIO = ofn.PRILALIO;

                    if (_PRILALIO.CT16Ss.Count > 0)
                    {
                        _Data.IsFailover = true;
                    }
                    if (_PRILALIO.PagingStations != null)
                    {
                        _Data.PagingStations = _PRILALIO.PagingStations.Count;
                    }
                    _Data.FileLoaded = true;
                    _Data.IsEN54 = _PRILALIO.IsEN54;
                    _PRILALIO.IsDirty = false;
                    _Data.Synced = true;
                    _LOG.addInfoLogEvent("Log_System_Open_From_Network");

                    // Started only after a successful network open; StartServerLoadingThread does
                    // nothing when the poller already exists.
                    StartServerLoadingThread();
                }
            }
            catch { }
        }

        /// <summary>
        /// After validation and a Yes/No confirmation, the PDXDSP, CT16S and paging station IPs are
        /// checked for null or the text "None"; amplifiers and GPZs are not checked. Any such
        /// address raises an extra prompt, and answering No there skips the upload.
        /// </summary>
        private void Menu_SaveToNetwork_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            try
            {
                Validation valid = _PRILALIO.Validate();
                if (valid.IsValid == false)
                {
                    valid.Errors.Insert(0, "System_Save_failed");
                    Controls.SystemTree.DisplayError de = new PRILALIO.SystemControl.Controls.SystemTree.DisplayError(valid);
                    ThreadStart threadStart = new ThreadStart(de.Display);
                    new Thread(threadStart)
                    {
                        IsBackground = true
                    }.Start();
                    return;
                }

                MessageBoxResult result = MessageBox.Show(UITextLookupConverter.GetText("Dialog_SaveToNetworkOverridesSystem"), UITextLookupConverter.GetText("Dialog_SaveToNetworkOverridesSystemTitle"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.No)
                {
                    return;
                }

                // One flag covers all three lists, so a single unassigned address in any of them
                // triggers the prompt.
                Boolean ipNull = false;
                foreach (PDXDSP dsp in _PRILALIO.PDXDSPs)
                {
                    if (dsp.IP == null || dsp.IP == "None")
                    {
                        ipNull = true;
                    }
                }
                foreach (CT16S ct in _PRILALIO.CT16Ss)
                {
                    if (ct.IP == null || ct.IP == "None")
                    {
                        ipNull = true;
                    }
                }
                foreach (PagingStation ps in _PRILALIO.PagingStations)
                {
                    if (ps.IP == null || ps.IP == "None")
                    {
                        ipNull = true;
                    }
                }

                if (ipNull == true)
                {
                    MessageBoxResult returnResult = MessageBox.Show(UITextLookupConverter.GetText("Dialog_Unassigned_IP_Detected"), UITextLookupConverter.GetText("Dialog_Unassigned_IP_Detected_Title"), MessageBoxButton.YesNo, MessageBoxImage.Information);
                    if (returnResult == MessageBoxResult.Yes)
                    {
                        // Both branches show the same dialog. On OK the design is marked clean and
                        // Synced, and licensing is read again whatever the dialog returned.
                        SaveToNetwork dfn = new SaveToNetwork(_Servers, _Data, _LOG);
                        dfn.PRILALIO = _PRILALIO;
                        dfn.ShowDialog();
                        if(dfn.DialogResult == true)
                        {
                            _PRILALIO.IsDirty = false;
                            _LOG.addInfoLogEvent("Log_System_Saved_To_Network");
                            _Data.Synced = true;
                        }
                        _Data.IsLicensed = PRILALIOSocketClient.Licensed(_Data.ConnectedServer, _LOG);
                    }
                }
                else
                {
                    SaveToNetwork dfn = new SaveToNetwork(_Servers, _Data, _LOG);
                    dfn.PRILALIO = _PRILALIO;
                    dfn.ShowDialog();

                    if (dfn.DialogResult == true)
                    {
                        _PRILALIO.IsDirty = false;
                        _LOG.addInfoLogEvent("Log_System_Saved_To_Network");
                        _Data.Synced = true;
                    }
                    _Data.IsLicensed = PRILALIOSocketClient.Licensed(_Data.ConnectedServer, _LOG);
                }
                

                // Reached even when the upload was declined at the unassigned-address prompt or
                // cancelled in the dialog; the early returns above skip it.
                StartServerLoadingThread();
            }
            catch (Exception ex3)
            {
                _LOG.addErrorLogEvent(ex3.ToString(), ex3.StackTrace, "Menu_SaveToNetwork_Click");
            }
            
        }

        /// <summary>
        /// Looks for a pane with this Tag in LeftSideBarPaneGroup and focuses it, or else builds a
        /// SystemTree over the current design. Unlike the other pane handlers, it does not focus
        /// the newly added pane. The tree's PSVisibleChangedBubbleUp event is wired so
        /// paging-station changes reach this window.
        /// </summary>
        private void Menu_System_Tree_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool paneOpen = false;
            _CurrentTag = "Menu_System_Tree";
            foreach (RadPane pane in LeftSideBarPaneGroup.Items)
            {
                if (pane.Tag != null)
                {
                    if (pane.Tag.ToString() == "Menu_System_Tree")
                    {
                        paneOpen = true;
                        pane.Focus();
                    }

                }
            }

            if (paneOpen == false)
            {
                RadPane sytemtreepane = new RadPane();
                SystemTree st = new SystemTree(_PRILALIO, _Data, MainPaneGroup, _LOG);
                st.PSVisibleChangedBubbleUp += new SystemTree.PSVisibleChangedBubbleUpDelegate(st_PSVisibleChangedBubbleUp);
                sytemtreepane.Content = st;
                sytemtreepane.Header = UITextLookupConverter.GetText("Menu_System_Tree");
                sytemtreepane.Tag = "Menu_System_Tree";
                // SetSerializationTag gives RadDocking a fixed name for the pane, which it uses
                // when it saves or loads a layout.
                RadDocking.SetSerializationTag(sytemtreepane, "Menu_System_Tree_Pane");
                
                LeftSideBarPaneGroup.Items.Add(sytemtreepane);
            }
        }

        /// <summary>
        /// Refreshes the paging-station count from the design and turns the main menu's ClickToOpen
        /// back on after Menu_Device_Status_PS_SubmenuOpened turned it off.
        /// </summary>
        void st_PSVisibleChangedBubbleUp(object sender, EventArgs e)
        {
            MainMenu.ClickToOpen = true;
            _Data.PagingStations = _PRILALIO.PagingStations.Count;
        }

        /// <summary>
        /// Same pane pattern in MainPaneGroup, building a SystemTest over the design, _LOG and
        /// _Data.
        /// </summary>
        private void Menu_SystemTest_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool paneOpen = false;
            _CurrentTag = "Menu_System_Test_Pane";
            foreach (RadPane pane in MainPaneGroup.Items)
            {
                if (pane.Tag != null)
                {
                    if (pane.Tag.ToString() == "Menu_System_Test_Pane")
                    {
                        paneOpen = true;
                        pane.Focus();
                    }

                }
            }

            if (paneOpen == false)
            {
                
                RadPane sytemtreepane = new RadPane();
                SystemTest st = new SystemTest(_PRILALIO, _LOG, _Data);
                sytemtreepane.Content = st;
                sytemtreepane.Header = UITextLookupConverter.GetText("Menu_System_Test");
                sytemtreepane.Tag = "Menu_System_Test_Pane";

                RadDocking.SetSerializationTag(sytemtreepane, "Menu_System_Test_Pane");
                
                MainPaneGroup.Items.Add(sytemtreepane);
                // Finds the new pane again by its Tag and focuses it.
                foreach (RadPane pane in MainPaneGroup.Items)
                {
                    if (pane.Tag != null)
                    {
                        if (pane.Tag.ToString() == "Menu_System_Test_Pane")
                        {
                            pane.Focus();
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Builds the event log pane in the left side bar and stores it in the static _el; this
        /// handler does not need a loaded design.
        /// </summary>
        private void Menu_EventLog_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool paneOpen = false;
            _CurrentTag = "Menu_Event_Log_Pane";
            foreach (RadPane pane in LeftSideBarPaneGroup.Items)
            {
                if (pane.Tag != null)
                {
                    if (pane.Tag.ToString() == "Menu_Event_Log_Pane")
                    {
                        paneOpen = true;
                        pane.Focus();
                    }

                }
            }

            if (paneOpen == false)
            {
                RadPane sytemtreepane = new RadPane();
                _el = new EventLogTree(_LOG, MainPaneGroup, _Data);
                sytemtreepane.Content = _el;
                sytemtreepane.Header = UITextLookupConverter.GetText("Menu_Event_Menu");
                sytemtreepane.Tag = "Menu_Event_Log_Pane";
                RadDocking.SetSerializationTag(sytemtreepane, "Menu_Event_Log_Pane");
                
                LeftSideBarPaneGroup.Items.Add(sytemtreepane);
                foreach (RadPane pane in LeftSideBarPaneGroup.Items)
                {
                    if (pane.Tag != null)
                    {
                        if (pane.Tag.ToString() == "Menu_Event_Log_Pane")
                        {
                            pane.Focus();
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Builds the users pane in the main group. Unlike the volume and EQ handlers, it does not
        /// check _PRILALIO for null before building UsersUI.
        /// </summary>
        private void Menu_Users_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool paneOpen = false;
            _CurrentTag = "Menu_Users";
            foreach (RadPane pane in MainPaneGroup.Items)
            {
                if (pane.Tag != null)
                {
                    if (pane.Tag.ToString() == "Menu_Users")
                    {
                        paneOpen = true;
                        pane.Focus();
                    }
                }
            }

            if (paneOpen == false)
            {
                RadPane sytemtreepane = new RadPane();
                UsersUI st = new UsersUI(_LOG, _PRILALIO, this._Data);
                sytemtreepane.Content = st;
                sytemtreepane.Header = UITextLookupConverter.GetText("Menu_Users");
                sytemtreepane.Tag = "Menu_Users";
                RadDocking.SetSerializationTag(sytemtreepane, "Menu_Users");
                
                MainPaneGroup.Items.Add(sytemtreepane);
                foreach (RadPane pane in MainPaneGroup.Items)
                {
                    if (pane.Tag != null)
                    {
                        if (pane.Tag.ToString() == "Menu_Users")
                        {
                            pane.Focus();
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Needs a loaded design: when _PRILALIO is null, a warning is shown and no pane is built.
        /// </summary>
        private void Menu_System_Volume_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool paneOpen = false;
            _CurrentTag = "Menu_System_Volume";
            foreach (RadPane pane in MainPaneGroup.Items)
            {
                if (pane.Tag != null)
                {
                    if (pane.Tag.ToString() == "Menu_System_Volume")
                    {
                        paneOpen = true;
                        pane.Focus();
                    }

                }
            }
            if (paneOpen == false)
            {
                if (_PRILALIO != null)
                {
                    RadPane sytemtreepane = new RadPane();
                    SystemVolumeControls st = new SystemVolumeControls(_LOG, _PRILALIO, _Data);
                    sytemtreepane.Content = st;
                    sytemtreepane.Header = UITextLookupConverter.GetText("Menu_System_Volume");
                    sytemtreepane.Tag = "Menu_System_Volume";
                    RadDocking.SetSerializationTag(sytemtreepane, "Menu_System_Volume");
                    
                    MainPaneGroup.Items.Add(sytemtreepane);
                    foreach (RadPane pane in MainPaneGroup.Items)
                    {
                        if (pane.Tag != null)
                        {
                            if (pane.Tag.ToString() == "Menu_System_Volume")
                            {
                                pane.Focus();
                            }

                        }
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(UITextLookupConverter.GetText("Menu_System_Volume_Null_PRILALIO"), UITextLookupConverter.GetText("Menu_System_Volume_Null_PRILALIO_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Works like the volume handler but builds SystemControls, and it reuses the volume pane's
        /// warning text keys.
        /// </summary>
        private void Menu_System_EQ_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool paneOpen = false;
            _CurrentTag = "Menu_System_EQ";
            foreach (RadPane pane in MainPaneGroup.Items)
            {
                if (pane.Tag != null)
                {
                    if (pane.Tag.ToString() == "Menu_System_EQ")
                    {
                        paneOpen = true;
                        pane.Focus();
                    }

                }
            }
            if (paneOpen == false)
            {
                if (_PRILALIO != null)
                {
                    RadPane sytemtreepane = new RadPane();
                    Controls.SystemControls st = new SystemControls(_LOG, _PRILALIO, _Data);
                    sytemtreepane.Content = st;
                    sytemtreepane.Header = UITextLookupConverter.GetText("Menu_System_EQ");
                    sytemtreepane.Tag = "Menu_System_EQ";
                    RadDocking.SetSerializationTag(sytemtreepane, "Menu_System_EQ");
                    
                    MainPaneGroup.Items.Add(sytemtreepane);
                    foreach (RadPane pane in MainPaneGroup.Items)
                    {
                        if (pane.Tag != null)
                        {
                            if (pane.Tag.ToString() == "Menu_System_EQ")
                            {
                                pane.Focus();
                            }

                        }
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(UITextLookupConverter.GetText("Menu_System_Volume_Null_PRILALIO"), UITextLookupConverter.GetText("Menu_System_Volume_Null_PRILALIO_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
        /// <summary>
        /// Login targets _Servers.Values[0], the lowest key in string order, which need not be the
        /// connected server. Keys compare character by character, so an address ending in "10"
        /// sorts before one that ends in "9" at the same position. When no server has been heard,
        /// the user is told so.
        /// </summary>
        private void Menu_Login_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            try
            {
                if (_Servers.Count > 0)
                {
                    Login login = new Login(_Servers.Values[0], _Data, _LOG);
                    bool? result = login.ShowDialog();
                    if (result.IsTrue() == true)
                    {
                        _LOG.addInfoLogEvent("Log_User_Login", _Data.UserName);
                    }
                    else
                        if (result.IsFalse() == true)
                        {
                            //ignore...
                        }
                }
                else
                {
                    MessageBox.Show(UITextLookupConverter.GetText("Dialog_No_Servers_Detected"), UITextLookupConverter.GetText("Dialog_No_Servers_DetectedTitle"), MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                _LOG.addErrorLogEvent("Log_Error_Logging_In", ex.ToString(), "Menu_Login_Click");
            }
        }

        private void Menu_Help_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            try
            {
                // Builds the help path from the executable's directory, the help subfolder and the
                // upper-cased language code. Process.Start hands the .chm file to its associated
                // viewer, and any error, such as a missing file, is ignored.
                string chm_name = "help\\IDX100-" + CurrentLanguageCode.ToUpper() + ".chm";
                String configFile = IOPath.Combine(IOPath.GetDirectoryName(Assembly.GetExecutingAssembly().Location), chm_name);
                Process.Start(configFile);
            }
            catch { }
        }

        /// <summary>
        /// The License dialog is told the current licensed state, and the state is read again after
        /// the dialog closes, so _Data reflects any change made in it.
        /// </summary>
        private void Menu_License_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            PRILALIO.SystemControl.Windows.License lic = new PRILALIO.SystemControl.Windows.License(_LOG, _PRILALIO,_Data);
            bool isLicensed = PRILALIOSocketClient.Licensed(_Data.ConnectedServer, _LOG);
            if (isLicensed == true)
            {
                lic.IsLicensed = true;
            }
            else
            {
                lic.IsLicensed = false;
            }
            lic.ShowDialog();
            _Data.IsLicensed = PRILALIOSocketClient.Licensed(_Data.ConnectedServer, _LOG);
        }

        /// <summary>
        /// Marks the design dirty only when the dialog returns OK.
        /// </summary>
        private void Menu_UpdateChannels_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            AddChannels_Failover addChannels = new AddChannels_Failover(_PRILALIO, _LOG);
            addChannels.Focus();
            bool? result = addChannels.ShowDialog();
            if (result.IsTrue() == true)
            {
                _PRILALIO.IsDirty = true;
            }
        }


        #region App Menu's View/Diagram Panels
        /// <summary>
        /// Shows a diagram image from an embedded PNG in a main pane, using _CurrentTag as the tag,
        /// the header text key and the serialization tag. A missing resource makes
        /// GetManifestResourceStream return null and produces a plain message box; any other
        /// exception is swallowed.
        /// </summary>
        private void Menu_System_Diagram_32_w_1to1_Click(object sender, RadRoutedEventArgs e)
        {
            try
            {
                bool paneOpen = false;
                _CurrentTag = "Menu_System_Diagram_32_w_1to1";

                foreach (RadPane pane in MainPaneGroup.Items)
                {
                    if (pane.Tag != null)
                    {
                        if (pane.Tag.ToString() == _CurrentTag)
                        {
                            paneOpen = true;
                            pane.Focus();
                        }
                    }
                }

                if (paneOpen == false)
                {
                    // Load Resource Stream For Image:
                    Image img = new Image();
                    Stream ImgStream = this.GetType().Assembly.GetManifestResourceStream("PRILALIO.SystemControl.Images.32ZONE_w_1to1.png");
                    if (ImgStream != null)
                    {
                        PngBitmapDecoder PngBmpDecode = new PngBitmapDecoder(ImgStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                        // A PNG holds a single frame, and that frame is the image shown.
                        ImageSource ImgSource = PngBmpDecode.Frames[0];
                        img.Source = ImgSource;
                        
                        RadPane systemDiagram32wt1 = new RadPane();
                        systemDiagram32wt1.Content = img;
                        systemDiagram32wt1.Header = UITextLookupConverter.GetText(_CurrentTag);
                        systemDiagram32wt1.Tag = _CurrentTag;
                        RadDocking.SetSerializationTag(systemDiagram32wt1, _CurrentTag);
                        
                        MainPaneGroup.Items.Add(systemDiagram32wt1);
                        foreach (RadPane pane in MainPaneGroup.Items)
                        {
                            if (pane.Tag != null)
                            {
                                if (pane.Tag.ToString() == _CurrentTag)
                                {
                                    pane.Focus();        // Bring the Tab into focus.
                                }

                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("The file was not found!");
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same as the 1-to-1 diagram handler, with the 8-to-1 image and tag.
        /// </summary>
        private void Menu_System_Diagram_32_w_8to1_Click(object sender, RadRoutedEventArgs e)
        {
            try
            {
                bool paneOpen = false;
                _CurrentTag = "Menu_System_Diagram_32_w_8to1";
                                
                foreach (RadPane pane in MainPaneGroup.Items)
                {
                    if (pane.Tag != null)
                    {
                        if (pane.Tag.ToString() == _CurrentTag)
                        {
                            paneOpen = true;
                            pane.Focus();
                        }
                    }
                }

                if (paneOpen == false)
                {
                    // Load Resource Stream For Image:
                    Image img = new Image();
                    Stream ImgStream = this.GetType().Assembly.GetManifestResourceStream("PRILALIO.SystemControl.Images.32ZONE_w_8to1.png");
                    if (ImgStream != null)
                    {
                        PngBitmapDecoder PngBmpDecode = new PngBitmapDecoder(ImgStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                        ImageSource ImgSource = PngBmpDecode.Frames[0];
                        img.Source = ImgSource;

                        RadPane systemDiagram32w8tl = new RadPane();
                        systemDiagram32w8tl.Content = img;
                        systemDiagram32w8tl.Header = UITextLookupConverter.GetText(_CurrentTag);
                        systemDiagram32w8tl.Tag = _CurrentTag;
                        RadDocking.SetSerializationTag(systemDiagram32w8tl, _CurrentTag);
                        
                        MainPaneGroup.Items.Add(systemDiagram32w8tl);
                        foreach (RadPane pane in MainPaneGroup.Items)
                        {
                            if (pane.Tag != null)
                            {
                                if (pane.Tag.ToString() == _CurrentTag)
                                {
                                    pane.Focus();        // Bring the Tab into focus.
                                }

                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("The file was not found!");
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion App Menu's View/Diagram Panels


        #region DDT Connection

        /// <summary>
        /// Builds a NetworkMonitor for BOB devices, passing PDXBOBCount, and keeps it in
        /// m_BobMonitor so CloseAllPanes can dispose it; without a loaded design, a warning is
        /// shown instead.
        /// </summary>
        private void Menu_Device_Status_Channels_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool paneOpen = false;
            _CurrentTag = "Menu_Device_Status_Channels";
            foreach (RadPane pane in MainPaneGroup.Items)
            {
                if (pane.Tag != null)
                {
                    if (pane.Tag.ToString() == "Menu_Device_Status_Channels")
                    {
                        paneOpen = true;
                        pane.Focus();
                    }

                }
            }
            if (paneOpen == false)
            {
                if (_PRILALIO != null)
                {
                    RadPane sytemtreepane = new RadPane();
                    m_BobMonitor = new NetworkMonitor(_LOG, _PRILALIO, _Data, DeviceTypeEnum.BOB, _PRILALIO.PDXBOBCount);
                    sytemtreepane.Content = m_BobMonitor;
                    sytemtreepane.Header = UITextLookupConverter.GetText("Menu_Channels");
                    sytemtreepane.Tag = "Menu_Device_Status_Channels";
                    RadDocking.SetSerializationTag(sytemtreepane, "Menu_Device_Status_Channels");
                    
                    MainPaneGroup.Items.Add(sytemtreepane);
                    foreach (RadPane pane in MainPaneGroup.Items)
                    {
                        if (pane.Tag != null)
                        {
                            if (pane.Tag.ToString() == "Menu_Device_Status_Channels")
                            {
                                pane.Focus();
                            }

                        }
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(UITextLookupConverter.GetText("Menu_System_Volume_Null_PRILALIO"), UITextLookupConverter.GetText("Menu_System_Volume_Null_PRILALIO_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
        #endregion DDT Connection

        #region Menu Device Status Failover Check
        /// <summary>
        /// Same as the channels handler, for CT16S units with CT16SCount, and keeps the monitor in
        /// m_FailoverMonitor.
        /// </summary>
        private void Menu_Device_Status_Failover_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool paneOpen = false;
            _CurrentTag = "Menu_Device_Status_Failover";
            foreach (RadPane pane in MainPaneGroup.Items)
            {
                if (pane.Tag != null)
                {
                    if (pane.Tag.ToString() == "Menu_Device_Status_Failover")
                    {
                        paneOpen = true;
                        pane.Focus();
                    }

                }
            }
            if (paneOpen == false)
            {
                if (_PRILALIO != null)
                {
                    RadPane sytemtreepane = new RadPane();
                    m_FailoverMonitor = new NetworkMonitor(_LOG, _PRILALIO, _Data, DeviceTypeEnum.CT16S, _PRILALIO.CT16SCount);
                    sytemtreepane.Content = m_FailoverMonitor;
                    sytemtreepane.Header = UITextLookupConverter.GetText("Menu_Failover_Units");
                    sytemtreepane.Tag = "Menu_Device_Status_Failover";
                    RadDocking.SetSerializationTag(sytemtreepane, "Menu_Device_Status_Failover");
                    
                    MainPaneGroup.Items.Add(sytemtreepane);
                    foreach (RadPane pane in MainPaneGroup.Items)
                    {
                        if (pane.Tag != null)
                        {
                            if (pane.Tag.ToString() == "Menu_Device_Status_Failover")
                            {
                                pane.Focus();
                            }

                        }
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(UITextLookupConverter.GetText("Menu_System_Volume_Null_PRILALIO"), UITextLookupConverter.GetText("Menu_System_Volume_Null_PRILALIO_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
        #endregion Menu Device Status Failover Check
        #endregion Menu Handlers

        #region RouteEvents

        /// <summary>
        /// To Allow the test panes to open dynalmically
        /// </summary>

        private void menuView_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            // Rebuilds the paging-station submenu each time the View menu is clicked, so it lists
            // the stations of the current design. The old items are cleared first so that entries
            // are not duplicated; each new item carries the station name in Header and Tag and
            // routes to menuPS_Click.
            RadMenuItem top = (RadMenuItem)sender;
            foreach (RadMenuItem item in top.Items)
            {
                if (item.Name == "Menu_Device_Status")
                {
                    foreach (RadMenuItem subItem in item.Items)
                    {
                        if (subItem.Name == "Menu_Device_Status_PS")
                        {
                            subItem.Items.Clear();
                            if (_PRILALIO != null)
                            {
                                if (_PRILALIO.PagingStations != null)
                                {
                                    foreach (PagingStation ps in _PRILALIO.PagingStations)
                                    {
                                        RadMenuItem subItem3 = new RadMenuItem();
                                        subItem3.Header = ps.Name;
                                        subItem3.StaysOpenOnClick = false;
                                        subItem3.Tag = ps.Name;
                                        subItem3.Click += new Telerik.Windows.RadRoutedEventHandler(menuPS_Click);
                                        subItem.Items.Add(subItem3);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The station name from the item's Tag is also the pane tag, so only one pane per name can
        /// be open. The index used is that of the last station whose name matches, or 0 when none
        /// does; for stations A, B, A, a click on A uses index 2.
        /// </summary>
        void menuPS_Click(object sender, RoutedEventArgs e)
        {
            String psName = ((RadMenuItem)sender).Tag.ToString();
            bool paneOpen = false;

            foreach (RadPane pane in MainPaneGroup.Items)
            {
                if (pane.Tag != null)
                {
                    if (pane.Tag.ToString() == psName)
                    {
                        paneOpen = true;
                        pane.Focus();
                    }
                }
            }

            if (paneOpen == false)
            {
                if (_PRILALIO != null)
                {
                    int ps = 0;

                    for (int i = 0; i < _PRILALIO.PagingStations.Count; i++)
                    {
                        if (_PRILALIO.PagingStations[i].Name == psName)
                        {
                            ps = i;
                        }
                    }
                    RadPane sytemtreepane = new RadPane();
                    // For paging stations the last argument is the station index, while the BOB
                    // and CT16S monitors receive a device count.
                    m_PSMonitor = new NetworkMonitor(_LOG, _PRILALIO, _Data, DeviceTypeEnum.PagingStation, ps);
                    sytemtreepane.Content = m_PSMonitor;
                    sytemtreepane.Header = psName;
                    sytemtreepane.Tag = psName;
                    RadDocking.SetSerializationTag(sytemtreepane, psName);
                    
                    MainPaneGroup.Items.Add(sytemtreepane);
                    foreach (RadPane pane in MainPaneGroup.Items)
                    {
                        if (pane.Tag != null)
                        {
                            if (pane.Tag.ToString() == psName)
                            {
                                pane.Focus();
                            }

                        }
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(UITextLookupConverter.GetText("Menu_System_Volume_Null_PRILALIO"), UITextLookupConverter.GetText("Menu_System_Volume_Null_PRILALIO_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        #endregion RouteEvents
        #region Window Events
        /// <summary>
        /// Main Window event handler.
        /// Creates the UDP listener event handler, 
        /// and kicks of the networking window thread.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once the window has loaded. The UDP listener and watchdog start first so
            // servers are discovered in the background. Network and firewall warnings follow, and
            // then a design is loaded from a leftover _temp.idx or from an .idx argument.
            try
            {

                // A failure here only reaches the console; the field then stays null and
                // WatchdogLoop creates the listener on its next pass.
                _UDPListener = new UDPListener(Constants.ServerUDPBroadcastPort);
                _UDPListener.MessageReceived += new EventHandler<MessageReceivedEventArgs>(_UDPListener_MessageReceived);
                _UDPListener.Start();
                _LOG.addDebugLogEvent("Log_UDP_Listener_Started");
                
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error Creating UDP Broadcast Listenter : " + ex.ToString());
            }
              
            // Runs as a background thread, so it does not hold the process open; it has no stop
            // flag and is ended by the abort in CloseApplication.
            _WatchdogThread = new Thread(new ThreadStart(WatchdogLoop));
            _WatchdogThread.Name = "Watchdog";
            _WatchdogThread.IsBackground = true;
            _WatchdogThread.Start();
            _LOG.addDebugLogEvent("Log_Network_Watchdog_Started");

            //when network availability change we will event trigger.

            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(AddressChangedCallback);

            // NetworkChange raises these events on threads other than the UI thread.
            // AddressChangedCallback only prints adapter states, while NetworkAvailabilityChanged
            // starts or stops the listener.
            NetworkChange.NetworkAvailabilityChanged += NetworkAvailabilityChanged;

            _LOG.addDebugLogEvent("Log_Network_Events_Attached");


            // The network and firewall checks only warn; the window keeps running whatever they
            // return.
            bool NetworkStatus = NetworkUtilities.IsNetworkEnabled();
            if (NetworkStatus == false)
            {
                _LOG.addInfoLogEvent("Log_Network_Cable_Unplugged");
                System.Windows.MessageBox.Show(UITextLookupConverter.GetText("Dialog_NetworkUnplugged"), UITextLookupConverter.GetText("Dialog_NetworkUnpluggedTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            bool FirewallStatus = NetworkUtilities.IsWindowsFirewallOn();
            if (FirewallStatus == true)
            {
                _LOG.addInfoLogEvent("Log_Network_Firewall_On");
                System.Windows.MessageBox.Show(UITextLookupConverter.GetText("Dialog_FirewallOn"), UITextLookupConverter.GetText("Dialog_FirewallOnTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // When _temp.idx exists in the current directory, the user can reopen it in the
            // wizard, or it is deleted; command-line arguments are not looked at in that case.
            if (File.Exists("_temp.idx") == true)
            {
                MessageBoxResult result = MessageBox.Show(UITextLookupConverter.GetText("Dialog_Temp_File_Open"), UITextLookupConverter.GetText("Dialog_Temp_File_Open_Title"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    try
                    {
                        //load it
                        _PRILALIO = PRILALIO.Base.PRILALIOBase.openBinaryFile("_temp.idx") as PRILALIOObject;
                        // The recovered design goes straight into the wizard, and cancelling there
                        // drops it again.
                        StartWizard();
                    }
                    catch (Exception e2)
                    {
                        _LOG.addErrorLogEvent("Log_Error_Opening_PRILALIO_File", e2.ToString(), "Window_Loaded");
                    }
                }
                else
                {
                    try
                    {
                        File.Delete("_temp.idx");
                        _LOG.addInfoLogEvent("Log_Temp_File_Deleted");
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                string[] arguments = null;
                // A ClickOnce activation, for example through a file association, delivers its
                // arguments in ActivationData. Otherwise the normal command line is used, whose
                // first element is the executable path, which the .idx test passes over.
                if (AppDomain.CurrentDomain.SetupInformation.ActivationArguments != null && AppDomain.CurrentDomain.SetupInformation.ActivationArguments.ActivationData != null)
                {
                    arguments = AppDomain.CurrentDomain.SetupInformation.ActivationArguments.ActivationData;
                }
                else
                {
                    arguments = Environment.GetCommandLineArgs();
                }

                if (arguments != null && arguments.Length > 0)
                {
                    try
                    {
                        string file = "";
                        // Only the first argument ending in .idx, in any letter case, is used.
                        // With none, file stays empty, File.Exists returns false and nothing is
                        // loaded.
                        foreach (string s in arguments)
                        {
                            if (s.ToLower().EndsWith(".idx"))
                            {
                                file = s;
                                break;
                            }
                        }

                        if (File.Exists(file) == true)
                        {
                            // Unlike Menu_Open_Click, this path keeps the device IPs and opens the
                            // system tree pane straight away.
                            _PRILALIO = PRILALIO.Base.PRILALIOBase.openBinaryFile(file) as PRILALIOObject;

                            if (_PRILALIO.CT16Ss.Count > 0)
                            {
                                _Data.IsFailover = true;
                            }
                            if (_PRILALIO.PagingStations != null)
                            {
                                _Data.PagingStations = _PRILALIO.PagingStations.Count;
                            }
                            _Data.FileLoaded = true;
                            _Data.IsEN54 = _PRILALIO.IsEN54;
                            _Data.LoadedFilePath = file;

                            Menu_System_Tree_Click(this, new RadRoutedEventArgs());
                        }
                    }
                    catch (Exception e3)
                    {
                        _LOG.addErrorLogEvent("Log_Error_Opening_PRILALIO_File", e3.ToString(), "Window_Loaded");
                    }
                }
            }
            // Called on every load, but it acts only on the first run of a ClickOnce deployment.
            SetAddRemoveProgramsIcon();
        }

        /// <summary>
        /// On the first run of a network-deployed copy, points the DisplayIcon of the matching
        /// per-user uninstall entry at an .ico beside the executable. The Uninstall subkeys are
        /// scanned for a fixed DisplayName and the scan stops at the first match; a missing icon
        /// file returns early, and registry errors are ignored.
        /// </summary>
        private static void SetAddRemoveProgramsIcon()
        {
            if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed && System.Deployment.Application.ApplicationDeployment.CurrentDeployment.IsFirstRun)
            {
                try
                {
                    string iconPath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "IDX_Icon.ico");
                    if (File.Exists(iconPath) == false)
                    {
                        return;
                    }

                    RegistryKey myUninstallKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall");
                    string[] mySubKeyNames = myUninstallKey.GetSubKeyNames();

                    for (int i = 0; i < mySubKeyNames.Length; i++)
                    {
                        RegistryKey myKey = myUninstallKey.OpenSubKey(mySubKeyNames[i], true);
                        object myValue = myKey.GetValue("DisplayName");
                        if (myValue != null && myValue.ToString() == "IDX100 Designer")
                        {
                            myKey.SetValue("DisplayIcon", iconPath);
                            break;
                        }
                    }
                }
                catch (Exception )
                {
                    
                }
            }
        }
        /// <summary>
        /// Asks for confirmation unless the exit was already confirmed,
        /// then closes the thread objects and saves the log.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Setting e.Cancel is what stops WPF from closing the window when the user answers No.
            // Otherwise CloseApplication(false) cleans up without calling Close again.
            if (this._WindowClosed == false)
            {
                MessageBoxResult result = MessageBox.Show(UITextLookupConverter.GetText("Dialog_Exit_PRILALIO"), UITextLookupConverter.GetText("Dialog_Exit_PRILALIO_Title"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            this.CloseApplication(false);
        }
        /// <summary>
        /// Turns off the main menu's ClickToOpen while the paging-station submenu is open;
        /// st_PSVisibleChangedBubbleUp turns it back on.
        /// </summary>
        private void Menu_Device_Status_PS_SubmenuOpened(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            MainMenu.ClickToOpen = false;
        }

        #endregion
        #region Language Methods
        /// <summary>
        /// Include the supported languages only needed for UI access via this application.
        /// </summary>
        private void RegisterLanguages()
        {
            // Each code registered here needs an embedded language file for UpdateLanguageData to
            // load; "en" maps to LangEN.xml.
            foreach (string code in new string[] { "en", "ch" })
            {
                PRILALIO.Language.UILanguageDefn.RegisterSupportedLanguage(code);
            }
        }

        /// <summary>
        /// Load the language list data into the combo box from the embedded resource file.
        /// </summary>
        private void LoadLanguageList()
        {
            // Reads the embedded names file, hands its root element to UILanguageDefn and binds
            // the combo box to the resulting names. Any failure, including a missing resource that
            // yields a null stream, closes the application through CloseApplication(true).
            try
            {
                string resFile = "PRILALIO.SystemControl.LanguageData.LanguageNames.xml";

                Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resFile);
                XmlDocument doc = new XmlDocument();
                doc.Load(s);
                PRILALIO.Language.UILanguageDefn.LoadLanguageNames(doc.DocumentElement);
                cboLanguages.ItemsSource = PRILALIO.Language.UILanguageDefn.AllSupportedLanguageNames;
            }
            catch
            {
                MessageBox.Show("Error loading language data.\nThe application will now close.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                this.CloseApplication(true);
            }
        }

        /// <summary>
        /// Update the language dictionary from the resource file.
        /// </summary>
        /// <returns>Return if the data was successfully updated or not.</returns>
        public bool UpdateLanguageData()
        {
            // Builds the resource name from the upper-cased code, so "ch" loads
            // PRILALIO.SystemControl.LanguageData.LangCH.xml, then installs a new UILanguageDefn
            // as LanguageHelper's current definition. It returns false only for an empty code;
            // after a load failure it shows an error, closes the application and still returns
            // true.
            try
            {
                string code = this.CurrentLanguageCode;
                if (string.IsNullOrEmpty(code))
                {
                    return false;
                }

                string resFile = string.Format("PRILALIO.SystemControl.LanguageData.Lang{0}.xml", code.ToUpper());
                Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resFile);
                XmlDocument doc = new XmlDocument();
                doc.Load(s);

                PRILALIO.Language.UILanguageDefn langDefn = new PRILALIO.Language.UILanguageDefn();
                langDefn.LoadLanguageData(doc.DocumentElement);
                PRILALIO.Language.LanguageHelper.Current.LanguageDefn = langDefn;
            }
            catch
            {
                MessageBox.Show("Error loading language data.\nThe application will now close.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                this.CloseApplication(true);
            }
            return true;

        }

        /// <summary>
        /// Items are KeyValuePair&lt;string, string&gt; entries whose Key is the language code. The
        /// code is applied at once and the selected index is written to the registry for the
        /// constructor to read on the next start; a failed write is ignored. The constructor's own
        /// SelectedIndex assignment also runs this handler and writes the same index back.
        /// </summary>
        private void cboLanguages_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var language = (KeyValuePair<string, string>)e.AddedItems[0];
                this.CurrentLanguageCode = language.Key;

                //need to update the data...
                this.UpdateLanguageData();
                WriteRegKey("LanguageIndex", cboLanguages.SelectedIndex.ToString());
            }

        }
        #endregion Language Methods

        #region watchdog
        /// <summary>
        /// UDP Broadcast listening thread to monitor our system objects.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _UDPListener_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            // Only messages that start with the server prefix are handled, and each of them
            // refreshes _LastBroadcast. A message with exactly two space-separated parts is read
            // as the prefix plus an address. That address is added unless it is already a key, or
            // a server with the same resolved host name is already listed.
            try
            {
                if (e.Message.StartsWith("PRILALIOServer") == true)
                {
                    _LastBroadcast = DateTime.Now;
                    string[] temp = e.Message.Split(' ');
                    if (temp.Length == 2)
                    {
                        if (_Servers.ContainsKey(temp[1]) == false)
                        {
                            // There is no existing records of this server
                            IPHostEntry IpEntry;
                            try
                            {
                                // The reverse lookup supplies the host name used for the duplicate
                                // check; when it fails, the address text itself becomes the name.
                                IpEntry = Dns.GetHostEntry(temp[1]);
                            }
                            catch
                            {
                                IpEntry = new IPHostEntry();
                                IpEntry.HostName = temp[1];
                            }
                            if (string.IsNullOrEmpty(IpEntry.HostName) == false)
                            {
                                // Checking names as well as keys means a host that announces
                                // itself from two addresses is listed once.
                                if (_Servers.Values.Where(n => n.Name == IpEntry.HostName).Count() == 0)
                                {
                                    Server s = new Server(Constants.ServerTCPPort);
                                    s.Name = IpEntry.HostName;
                                    s.IP = temp[1];
                                    try
                                    {
                                        // The MAC lookup is best effort: a failure leaves MAC
                                        // unset, and the server is added anyway.
                                        s.MAC = GetMACAddressFromARP(s.IP);
                                    }
                                    catch { }
                                    // Add takes the same lock that WatchdogLoop takes for Clear.
                                    lock (_Servers)
                                    {
                                        _Servers.Add(s.IP, s);
                                    }
                                }
                            }
                        }
                    }

                    // Status colours: red when no server is listed, green while connected with the
                    // connected server's name, and yellow when servers are heard but none is
                    // connected, showing the first listed server. The network menus are disabled
                    // only in the red case.
                    if (_Servers.Count == 0)
                    {
                        elServerStatus.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                        {
                            elServerStatus.Fill = new SolidColorBrush(Colors.Red);
                        }));

                        EnableNetworkMenuItems(false);
                    }
                    else
                    {
                        if (_Data.Connected == true)
                        {
                            elServerStatus.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                elServerStatus.Fill = new SolidColorBrush(Colors.Green);
                            }));
                            txtServerAddress.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                txtServerAddress.Text = "( " + _Data.ConnectedServer.Name + " )";
                            }));
                            EnableNetworkMenuItems(true);
                        }
                        else
                        {
                            elServerStatus.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                elServerStatus.Fill = new SolidColorBrush(Colors.Yellow);
                            }));
                            txtServerAddress.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                txtServerAddress.Text = "( " + _Servers[_Servers.Keys[0]].Name + " )";
                            }));
                            EnableNetworkMenuItems(true);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                _LOG.addErrorLogEvent("Log_UDP_Message_Recieved_Error", ex.ToString(), "UDPListener_MessageReceived");
            }
        }

        /// <summary>
        /// Function for turning red the UDP broadcast ellipse on timeout.
        /// This happens when no broadcast packets have arrived in the last minute.
        /// </summary>
        private void WatchdogLoop()
        {
            // Each pass keeps the listener running, checks for a one-minute broadcast timeout and
            // then spends about 60 seconds refreshing the dirty marker. The timeout is therefore
            // tested about once a minute, so a server that stops broadcasting is dropped between
            // one and two minutes after its last message.
            while (true)
            {
                try
                {
                    
                    // Creates the listener when it is null and calls Start whenever it reports
                    // that it is not started.
                    if (_UDPListener == null)
                    {
                        _UDPListener = new UDPListener(Constants.ServerUDPBroadcastPort);
                        _UDPListener.MessageReceived += new EventHandler<MessageReceivedEventArgs>(_UDPListener_MessageReceived);
                        _UDPListener.Start();
                    }
                    else
                    {
                        if (_UDPListener.isStarted == false)
                        {
                            _UDPListener.Start();
                        }
                    }
                    // On timeout the server list is emptied under lock, the status turns red with
                    // the default status text, and the network menus are disabled; a later
                    // broadcast fills the list again.
                    if (DateTime.Now > _LastBroadcast.AddMinutes(1))
                    {
                        lock (_Servers)
                        {
                            _Servers.Clear();
                        }
                        elServerStatus.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                        {
                            elServerStatus.Fill = new SolidColorBrush(Colors.Red);
                        }));
                        txtServerAddress.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                        {
                            txtServerAddress.Text = UITextLookupConverter.GetText("Application_ServerStatus");
                        }));
                        EnableNetworkMenuItems(false);
                    }
                    // 1200 sleeps of 50 ms make one pass last roughly 60 seconds, and the marker
                    // is refreshed after each sleep, so it follows IsDirty within about 50 ms.
                    for (Int32 i = 0; i < 60000; i += 50)
                    {
                        System.Threading.Thread.Sleep(50);
                        // The marker shows only while a design is loaded, the window is connected
                        // and the design is dirty; every other case collapses it.
                        if (_PRILALIO != null && _Data.Connected == true)
                        {
                            if (_PRILALIO.IsDirty == true)
                            {
                                dirty.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                                {
                                    dirty.Visibility = Visibility.Visible;
                                }));
                            }
                            else
                            {
                                dirty.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                                {
                                    dirty.Visibility = Visibility.Collapsed;
                                }));
                            }
                        }
                        else
                        {
                            dirty.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                dirty.Visibility = Visibility.Collapsed;
                            }));
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch (ThreadInterruptedException)
                {
                    break;
                }
                catch { }
                
            }
        }

        #endregion watchdog

        #region network
        /// <summary>
        /// Monitor network change.
        /// When network availability changes this event is triggered.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // When the network comes back, the listener is created if needed and started. When the
            // network goes away, the listener is stopped but kept, and WatchdogLoop may start it
            // again on its next pass if isStarted reports false.
            try
            {
                if (e.IsAvailable)
                {
                    Console.WriteLine("Network Available");
                    if (_UDPListener == null)
                    {
                        _UDPListener = new UDPListener(Constants.ServerUDPBroadcastPort);
                        _UDPListener.MessageReceived += new EventHandler<MessageReceivedEventArgs>(_UDPListener_MessageReceived);
                    }

                    _UDPListener.Start();

                }
                else
                {
                    Console.WriteLine("Network Unavailable");
                    if (_UDPListener != null)
                    {
                        _UDPListener.Stop();
                    }

                }
            }

            catch (Exception ex)
            {
                _LOG.addErrorLogEvent("Network_Error", ex.ToString(), "NetworkAvailabilityChanged");
            }
        }
        /// <summary>
        /// Static handler that only writes each adapter's name and operational status to the
        /// console; an adapter whose query fails is skipped so the rest still print.
        /// </summary>
        static void AddressChangedCallback(object sender, EventArgs e)
        {
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface adapter in adapters)
            {
                try
                {
                    Console.WriteLine("   {0} is {1}",
                        adapter.Name,
                        adapter.OperationalStatus);
                }
                catch {}
            }

        }

        #endregion network
    }
}
