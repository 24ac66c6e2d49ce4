/*
 * Opens docked log viewer panes for a local event log and for a log fetched from a connected
 * server, and handles debug mode and purging for both. Each menu handler sets the shared
 * MainData.LogMode, then searches the main pane group for a pane carrying its tag, focusing a
 * match or else building a new EventLogUI pane. Server handlers first make sure a server log
 * object exists by running the refresh handler. Refresh fetches entries through the socket client
 * and swaps them into the existing server log object, so panes already holding that object keep
 * working. Refresh and both purges raise PurgeLogEvent so subscribers can reload, and two value
 * converters map a bool or a security level to a Visibility.
 */
#region Using Statements

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Globalization;
using PRILALIO.Networking;
using PRILALIO.Extensions;
using Telerik.Windows.Controls;
using PRILALIO;
using PRILALIO.Converters;

#endregion
namespace PRILALIO.SystemControl.Controls
{
    /// <summary>
    /// Interaction logic for EventLogTree.xaml
    /// </summary>
    public partial class EventLogTree : UserControl
    {
        #region "Declarations"
        //Log filtered by local event types
        private EventLog _LOG;
        /// <summary>
        /// Null until the first refresh. Once set, the object itself is kept and only its Events
        /// list is replaced, so panes built with it see later refreshes.
        /// </summary>
        private EventLog _SERVERLOG;
        /// <summary>
        /// Pane group that receives every opened log pane. It is scanned by Tag so that each menu
        /// item opens at most one pane.
        /// </summary>
        private Telerik.Windows.Controls.RadPaneGroup _MainPane;

        /// <summary>
        /// Shared with every EventLogUI and bound as this control's DataContext. LogMode is
        /// switched between "LOCAL" and "SERVER" on each menu click.
        /// </summary>
        private MainData _MainData;
        #endregion

        #region "Public Events and Delegates"
        /// <summary>
        /// Signature of PurgeLogEvent, which is raised after a purge and after a refresh that
        /// returned a log.
        /// </summary>
        public delegate void PurgeLogDelegate(object sender, System.EventArgs e);
        public event PurgeLogDelegate PurgeLogEvent;
        #endregion

        #region "Constructors"
        /// <summary>
        /// Leaves all fields unset. Only the three-argument constructor supplies the log, pane
        /// group and shared data that the handlers read.
        /// </summary>
        public EventLogTree()
        {
            //Needed for Telerik Tooltip
            StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();

            InitializeComponent();
        }

        public EventLogTree(EventLog log, Telerik.Windows.Controls.RadPaneGroup mainpane, MainData mainData)
        {
            //Needed for Telerik Tooltip
            StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();

            // Must run before the checkbox is read below, because chkClient_DebugMode is created
            // by InitializeComponent.
            InitializeComponent();
            _LOG = log;
            _MainPane = mainpane;
            _MainData = mainData;
            _MainData.LogMode = "LOCAL";

            // Binding against the shared MainData lets the server debug checkbox reflect
            // DebugModeServer when it is assigned below.
            this.DataContext = _MainData;

            // Any exception from the server query is swallowed. The client checkbox has already
            // been set by then, and DebugModeServer keeps its previous value.
            try
            {
                this.chkClient_DebugMode.IsChecked = _LOG.LogDebug;

                if (this._MainData.Connected)
                {
                    bool? debugstate = PRILALIOSocketClient.GetDebugState(this._MainData.ConnectedServer, this._LOG);

                    //Set Checkbox for DebugMode using MainData object.  'Turn On/Off' handled elsewhere...
                    this._MainData.DebugModeServer = debugstate.IsTrue();
                }
            }
            catch
            {
                //to catch disconnect exception condition.
            }
        }
        #endregion

        #region "Methods"
        #region "Client Menu Item Events"
        /// <summary>
        /// Pattern shared by every menu handler: set LogMode, focus an existing pane whose Tag
        /// matches the text key, or else create one with that key as header lookup, Tag and
        /// serialization tag.
        /// </summary>
        private void Event_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool exists = false;
            this._MainData.LogMode = "LOCAL";

            // The loop does not break, so every pane with a matching tag gets Focus called and the
            // last one ends up focused.
            foreach (RadPane pane in _MainPane.Items)
            {
                if (pane.Tag != null && pane.Tag.ToString() == "Menu_Event_Log")
                {
                    exists = true;
                    pane.Focus();
                }
            }

            if (!exists)
            {
                RadPane eventLog = new RadPane();
                // Local handlers pass _LOG as both the first and the last argument, whereas the
                // server handlers pass _SERVERLOG as the last.
                EventLogUI ui = new EventLogUI(this._LOG, UITextLookupConverter.GetText("Menu_Event_Log"), EventTypes.Information,
                    this._MainData, this._LOG);
                eventLog.Content = ui;
                eventLog.Header = UITextLookupConverter.GetText("Menu_Event_Log");
                eventLog.Tag = "Menu_Event_Log";
                // Keeping the serialization tag equal to Tag gives the pane a stable identity when
                // RadDocking saves or restores the layout.
                RadDocking.SetSerializationTag(eventLog, "Menu_Event_Log");

                _MainPane.Items.Add(eventLog);
            }
        }

        private void Warning_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool exists = false;
            this._MainData.LogMode = "LOCAL";

            foreach (RadPane pane in _MainPane.Items)
            {
                if (pane.Tag != null && pane.Tag.ToString() == "Menu_Warning_Log")
                {
                    exists = true;
                    pane.Focus();
                }
            }

            if (!exists)
            {
                RadPane eventLog = new RadPane();
                EventLogUI ui = new EventLogUI(this._LOG, UITextLookupConverter.GetText("Menu_Warning_Log"), EventTypes.Warning,
                    this._MainData, this._LOG);
                eventLog.Content = ui;
                eventLog.Header = UITextLookupConverter.GetText("Menu_Warning_Log");
                eventLog.Tag = "Menu_Warning_Log";
                RadDocking.SetSerializationTag(eventLog, "Menu_Warning_Log");

                _MainPane.Items.Add(eventLog);
            }
        }

        private void Error_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool exists = false;
            this._MainData.LogMode = "LOCAL";

            foreach (RadPane pane in _MainPane.Items)
            {
                if (pane.Tag != null && pane.Tag.ToString() == "Menu_Error_Log")
                {
                    exists = true;
                    pane.Focus();
                }
            }

            if (!exists)
            {
                RadPane eventLog = new RadPane();
                EventLogUI ui = new EventLogUI(this._LOG, UITextLookupConverter.GetText("Menu_Error_Log"), EventTypes.Error,
                    this._MainData, this._LOG);
                eventLog.Content = ui;
                eventLog.Header = UITextLookupConverter.GetText("Menu_Error_Log");
                eventLog.Tag = "Menu_Error_Log";
                RadDocking.SetSerializationTag(eventLog, "Menu_Error_Log");

                _MainPane.Items.Add(eventLog);
            }
        }

        private void AllLogs_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool exists = false;
            this._MainData.LogMode = "LOCAL";

            foreach (RadPane pane in _MainPane.Items)
            {
                if (pane.Tag != null && pane.Tag.ToString() == "Menu_All_Logs")
                {
                    exists = true;
                    pane.Focus();
                }
            }

            if (!exists)
            {
                RadPane eventLog = new RadPane();
                // A null event type is passed here, unlike the other local handlers, each of which
                // passes one specific EventTypes value.
                EventLogUI ui = new EventLogUI(this._LOG, UITextLookupConverter.GetText("Menu_All_Logs"), null,
                    this._MainData, this._LOG);
                eventLog.Content = ui;
                eventLog.Header = UITextLookupConverter.GetText("Menu_All_Logs");
                eventLog.Tag = "Menu_All_Logs";
                RadDocking.SetSerializationTag(eventLog, "Menu_All_Logs");

                _MainPane.Items.Add(eventLog);
            }
        }

        private void Debug_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool exists = false;
            this._MainData.LogMode = "LOCAL";

            foreach (RadPane pane in _MainPane.Items)
            {
                if (pane.Tag != null && pane.Tag.ToString() == "Menu_Debug")
                {
                    exists = true;
                    pane.Focus();
                }
            }

            if (!exists)
            {
                RadPane eventLog = new RadPane();
                EventLogUI ui = new EventLogUI(this._LOG, UITextLookupConverter.GetText("Menu_Debug"), EventTypes.Debug,
                    this._MainData, this._LOG);
                eventLog.Content = ui;
                eventLog.Header = UITextLookupConverter.GetText("Menu_Debug");
                eventLog.Tag = "Menu_Debug";
                RadDocking.SetSerializationTag(eventLog, "Menu_Debug");

                _MainPane.Items.Add(eventLog);
            }
        }
        #endregion

        #region "Server Menu Event Click"
        private void AllLogsServer_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool exists = false;
            this._MainData.LogMode = "SERVER";
            // Runs before the pane scan so that a fetched log or an empty placeholder is normally
            // in _SERVERLOG before it is handed to a new pane.
            this.DoesServerLogExist();

            foreach (RadPane pane in _MainPane.Items)
            {
                if (pane.Tag != null && pane.Tag.ToString() == "Menu_All_Logs_Server")
                {
                    exists = true;
                    pane.Focus();
                }
            }

            if (!exists)
            {
                RadPane eventLog = new RadPane();
                // The first argument is still the local _LOG, while the server log goes last.
                EventLogUI ui = new EventLogUI(this._LOG, UITextLookupConverter.GetText("Menu_All_Logs_Server"), null,
                    this._MainData, this._SERVERLOG);
                eventLog.Content = ui;
                eventLog.Header = UITextLookupConverter.GetText("Menu_All_Logs_Server");
                eventLog.Tag = "Menu_All_Logs_Server";
                RadDocking.SetSerializationTag(eventLog, "Menu_All_Logs_Server");

                _MainPane.Items.Add(eventLog);
            }
        }

        /// <summary>
        /// Fetches only when no server log is held yet. Later server menu clicks reuse the existing
        /// object without refetching, so only the refresh button updates it afterwards.
        /// </summary>
        private void DoesServerLogExist()
        {
            if (this._SERVERLOG == null)
            {
                // Calls the refresh click handler directly. Exceptions from the fetch are not
                // caught in that handler, so they reach the calling menu handler.
                this.btnRefresh_Click(this, new RoutedEventArgs());
            }
        }

        private void EventServer_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool exists = false;
            this._MainData.LogMode = "SERVER";
            this.DoesServerLogExist();

            foreach (RadPane pane in _MainPane.Items)
            {
                if (pane.Tag != null && pane.Tag.ToString() == "Menu_Event_Log_Server")
                {
                    exists = true;
                    pane.Focus();
                }
            }

            if (!exists)
            {
                RadPane eventLog = new RadPane();
                EventLogUI ui = new EventLogUI(this._LOG, UITextLookupConverter.GetText("Menu_Event_Log_Server"), EventTypes.Information,
                    this._MainData, this._SERVERLOG);
                eventLog.Content = ui;
                eventLog.Header = UITextLookupConverter.GetText("Menu_Event_Log_Server");
                eventLog.Tag = "Menu_Event_Log_Server";
                RadDocking.SetSerializationTag(eventLog, "Menu_Event_Log_Server");

                _MainPane.Items.Add(eventLog);
            }
        }

        private void WarningServer_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool exists = false;
            this._MainData.LogMode = "SERVER";
            this.DoesServerLogExist();

            foreach (RadPane pane in _MainPane.Items)
            {
                if (pane.Tag != null && pane.Tag.ToString() == "Menu_Warning_Log_Server")
                {
                    exists = true;
                    pane.Focus();
                }
            }

            if (!exists)
            {
                RadPane eventLog = new RadPane();
                EventLogUI ui = new EventLogUI(this._LOG, UITextLookupConverter.GetText("Menu_Warning_Log_Server"), EventTypes.Warning,
                    this._MainData, this._SERVERLOG);
                eventLog.Content = ui;
                eventLog.Header = UITextLookupConverter.GetText("Menu_Warning_Log_Server");
                eventLog.Tag = "Menu_Warning_Log_Server";
                RadDocking.SetSerializationTag(eventLog, "Menu_Warning_Log_Server");

                _MainPane.Items.Add(eventLog);
            }
        }

        private void ErrorServer_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool exists = false;
            this._MainData.LogMode = "SERVER";
            this.DoesServerLogExist();

            foreach (RadPane pane in _MainPane.Items)
            {
                if (pane.Tag != null && pane.Tag.ToString() == "Menu_Error_Log_Server")
                {
                    exists = true;
                    pane.Focus();
                }
            }

            if (!exists)
            {
                RadPane eventLog = new RadPane();
                EventLogUI ui = new EventLogUI(this._LOG, UITextLookupConverter.GetText("Menu_Error_Log_Server"), EventTypes.Error,
                    this._MainData, this._SERVERLOG);
                eventLog.Content = ui;
                eventLog.Header = UITextLookupConverter.GetText("Menu_Error_Log_Server");
                eventLog.Tag = "Menu_Error_Log_Server";
                RadDocking.SetSerializationTag(eventLog, "Menu_Error_Log_Server");

                _MainPane.Items.Add(eventLog);
            }
        }

        private void DebugServer_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool exists = false;
            this._MainData.LogMode = "SERVER";
            this.DoesServerLogExist();

            foreach (RadPane pane in _MainPane.Items)
            {
                if (pane.Tag != null && pane.Tag.ToString() == "Menu_Debug_Server")
                {
                    exists = true;
                    pane.Focus();
                }
            }

            if (!exists)
            {
                RadPane eventLog = new RadPane();
                EventLogUI ui = new EventLogUI(this._LOG, UITextLookupConverter.GetText("Menu_Debug_Server"), EventTypes.Debug,
                    this._MainData, this._SERVERLOG);
                eventLog.Content = ui;
                eventLog.Header = UITextLookupConverter.GetText("Menu_Debug_Server");
                eventLog.Tag = "Menu_Debug_Server";
                RadDocking.SetSerializationTag(eventLog, "Menu_Debug_Server");

                _MainPane.Items.Add(eventLog);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Fetches the server's entries using the connected server from MainData, with _LOG passed
        /// along to the socket client.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows the wait cursor for the blocking socket call. The finally block clears it
                // even when the fetch throws.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                EventLog serverLog = PRILALIOSocketClient.GetLogEntries(this._MainData.ConnectedServer, this._LOG);
                // A null reply records a warning; when there is no server log yet, the empty
                // placeholder becomes _SERVERLOG, so that the panes and later fetches share it.
                if (serverLog == null)
                {
                    serverLog = new EventLog();
                    // A placeholder is stored only when nothing is held yet, so an existing server
                    // log keeps its old entries after a failed fetch.
                    if (this._SERVERLOG == null)
                    {
                        this._SERVERLOG = serverLog;
                    }
                    _LOG.addWarningLogEvent("Log_Server_Log_Unavailable");
                }
                else   //update existing _SERVERLOG
                {
                    //preserve my reference used for accessing events (so derived components/mainpane child, for example, remain intact)
                    //just update my events list...
                    if (this._SERVERLOG == null)
                    {
                        this._SERVERLOG = serverLog;
                    }
                    else
                    {
                        // Replaces only the list, so panes created earlier with _SERVERLOG see the
                        // new entries through the same object.
                        this._SERVERLOG.Events = serverLog.Events;
                    }
                    // This is reached only when entries came back. The null-reply branch raises no
                    // event.
                    if (this.PurgeLogEvent != null)   //cheating - using this to refresh a grid, really shouldn't be for purge log only but rather a refresh log
                    {
                        PurgeLogEvent(this, new EventArgs());
                    }
                }

            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Reads the server's current debug state first, so a request is sent only when the
        /// checkbox and the server disagree. For example, checked with the server off sends
        /// TurnDebuggingOn, while checked with the server already on sends nothing.
        /// </summary>
        private void ckbServerDebug_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool? debugstate = PRILALIOSocketClient.GetDebugState(this._MainData.ConnectedServer, this._LOG);

                // If the server returns a null state, debugstate.Value throws
                // InvalidOperationException. That lands in the catch below and is recorded as
                // Log_Debug_Set_Error.
                if ((((CheckBox)sender).IsChecked == true) && (!debugstate.Value))
                {
                    PRILALIOSocketClient.TurnDebuggingOn(this._MainData.ConnectedServer, this._LOG);
                }
                else if ((((CheckBox)sender).IsChecked != true) && (debugstate.Value))
                {
                    PRILALIOSocketClient.TurnDebuggingOff(this._MainData.ConnectedServer, this._LOG);
                }
            }
            catch (Exception ex)
            {
                this._LOG.addErrorLogEvent("Log_Debug_Set_Error", ex.ToString(), "ckbServerDebug");
            }
        }

        /// <summary>
        /// Does nothing until a server log has been fetched. Otherwise it asks the server to purge,
        /// then clears the local copy.
        /// </summary>
        private void btnPurge_Click(object sender, RoutedEventArgs e)
        {
            if (this._SERVERLOG != null)
            {
                PRILALIOSocketClient.PurgeLogEntries(this._MainData.ConnectedServer, this._LOG);
                // Clearing the shared object's list empties every open server pane that holds it,
                // and subscribers are then told to reload.
                this._SERVERLOG.Events.Clear();
                if (this.PurgeLogEvent != null)
                {
                    PurgeLogEvent(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Clears only the local log's list. Nothing is sent to the server.
        /// </summary>
        private void btnPurgeClient_Click(object sender, RoutedEventArgs e)
        {
            if (this._LOG != null)
            {
                this._LOG.Events.Clear();
                if (this.PurgeLogEvent != null)
                {
                    PurgeLogEvent(this, new EventArgs());
                }
            }

        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // An unchecked or indeterminate checkbox both give false.
            this._LOG.LogDebug = chkClient_DebugMode.IsChecked == true;
        }

    }

    /// <summary>
    /// True maps to Visible and false to Collapsed, so hidden elements take no layout space. The
    /// cast throws for a null or non-bool value, and ConvertBack returns null, so the converter
    /// suits one-way bindings only.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool flag = (bool)value;

            if (flag == true)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Only SecurityLevels.Admin gives Visible, and every other level gives Collapsed. The value
    /// must be a SecurityLevels or the cast throws, and ConvertBack returns null.
    /// </summary>
    [ValueConversion(typeof(SecurityLevels), typeof(Visibility))]
    public class SecurityLevelVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SecurityLevels securityLevel = (SecurityLevels)value;

            if (securityLevel == SecurityLevels.Admin)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
