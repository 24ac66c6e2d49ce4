/*
 * User control that shows a grid of log events, either all of them or only those of one EventTypes
 * value, taken from the EventLog given for viewing and sorted newest first by TimeStamp. The
 * hosting RadPane's Tag picks the filter and decides whether the log comes from the connected
 * server or stays local. Becoming visible re-reads the filter, and Refresh fetches server entries
 * through the socket client before rebuilding. The control also listens for the shared log's purge
 * notice to rebuild its list, detaching while unloaded. Two one-way converters turn message keys
 * and event types into display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Microsoft.Win32;
using System.ComponentModel;
using PRILALIO.Converters;
using PRILALIO.Networking;

namespace PRILALIO.SystemControl.Controls
{
    /// <summary>
    /// Interaction logic for EventLogUI.xaml
    /// </summary>
    public partial class EventLogUI : UserControl
    {
        /// <summary>
        /// Client log sent with the server request; when it is null, a visibility change does not
        /// re-read the pane Tag.
        /// </summary>
        private EventLog _LOG;
        /// <summary>
        /// Log whose Events the grid shows; a successful server refresh replaces its Events.
        /// </summary>
        private EventLog _LogForView;
        private string _Title;
        /// <summary>
        /// Null means no filter, so every event is shown.
        /// </summary>
        private EventTypes? _EventTypes;
        private MainData _MainData;
        private List<LogEvent> _Events = new List<LogEvent>();
        /// <summary>
        /// True while the purge handler is detached, so Loaded and Unloaded each change the
        /// subscription only once, in turn.
        /// </summary>
        private bool _PurgeDetached;

        public EventLogUI()
        {
            InitializeComponent();
        }

        public EventLogUI(EventLog ClientEventLog, string title, EventTypes? type, MainData mainData,EventLog LogForView)
        {
            _Events = new List<LogEvent>();
            InitializeComponent();
            _Title = title;
            this.EventLog_Title.Text = title;
            _LOG = ClientEventLog;
            _LogForView = LogForView;
            _EventTypes = type;
            _MainData = mainData;
            // With LogForView null the grid is bound to the empty list created above.
            if (_LogForView != null )
            {
                if (_EventTypes != null)
                {
                    // The filter copies matching events into a new list, e.g. with type Warning
                    // and events of types Information, Warning, Warning it keeps the two warnings;
                    // later changes to the log reach the grid only when the list is rebuilt.
                    _Events = _LogForView.Events.Where(l => ((EventTypes)l.EventType == _EventTypes) && (_EventTypes != null)).ToList<LogEvent>();
                }
                else
                {
                    _Events = _LogForView.Events.ToList<LogEvent>();
                }
            }
            gridLogs.ItemsSource = _Events;
            // Sorting by TimeStamp descending puts the newest event in the first row.
            gridLogs.SortDescriptors.Add(new Telerik.Windows.Data.SortDescriptor { Member = "TimeStamp", SortDirection = System.ComponentModel.ListSortDirection.Descending });
            // This subscribes to the shared event log's purge notice so the grid is rebuilt once
            // events are removed. It is dropped while the control is unloaded and taken again when it is loaded.
            MainWindow._el.PurgeLogEvent += new EventLogTree.PurgeLogDelegate(PurgeEvents);
            this.Unloaded += EventLogUI_Unloaded;
            // Copying from the grid includes the column headers along with the cell values.
            gridLogs.ClipboardCopyMode = GridViewClipboardCopyMode.Cells | GridViewClipboardCopyMode.Header;
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The five server Tags listed select server mode; any other Tag means local mode,
                // where only the list from _LogForView is rebuilt.
                if ((((Telerik.Windows.Controls.RadPane)this.Parent).Tag.ToString() == "Menu_All_Logs_Server") ||
                    (((Telerik.Windows.Controls.RadPane)this.Parent).Tag.ToString() == "Menu_Event_Log_Server") ||
                    (((Telerik.Windows.Controls.RadPane)this.Parent).Tag.ToString() == "Menu_Warning_Log_Server") ||
                    (((Telerik.Windows.Controls.RadPane)this.Parent).Tag.ToString() == "Menu_Error_Log_Server") ||
                    (((Telerik.Windows.Controls.RadPane)this.Parent).Tag.ToString() == "Menu_Debug_Server"))
                {
                    _MainData.LogMode = "SERVER";
                }
                else
                {
                    _MainData.LogMode = "LOCAL";
                }

                if (_MainData.LogMode.Equals("SERVER"))
                {
                    // The wait cursor is set only for the server call, and the finally block
                    // clears the override in either mode.
                    Mouse.OverrideCursor = Cursors.Wait;
                    // On success the server's events replace the viewed log's events; a null reply
                    // instead adds a warning entry to the viewed log, which then appears in the
                    // rebuilt list.
                    EventLog LOG = PRILALIOSocketClient.GetLogEntries(_MainData.ConnectedServer, _LOG);
                    if (LOG != null)
                    {
                        _LogForView.Events = LOG.Events;
                    }
                    else
                    {
                        _LogForView.addWarningLogEvent("Log_Server_Log_Unavailable");
                    }
                }
                // The list is rebuilt from _LogForView in both modes, so a local refresh just
                // re-reads the current events.
                if (_EventTypes != null)
                {
                    _Events = _LogForView.Events.Where(l => ((EventTypes)l.EventType == _EventTypes) && (_EventTypes != null)).ToList<LogEvent>();
                }
                else
                {
                    _Events = _LogForView.Events.ToList<LogEvent>();
                }
                gridLogs.ItemsSource = _Events;
                gridLogs.SortDescriptors.Add(new Telerik.Windows.Data.SortDescriptor { Member = "TimeStamp", SortDirection = System.ComponentModel.ListSortDirection.Descending });
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Called through the shared log's PurgeLogEvent; it rebuilds the grid from _LogForView
        /// with the current filter, the same way the constructor does.
        /// </summary>
        public void PurgeEvents(object sender, EventArgs e)
        {
            if (_EventTypes != null)
            {
                _Events = _LogForView.Events.Where(l => ((EventTypes)l.EventType == _EventTypes) && (_EventTypes != null)).ToList<LogEvent>();
            }
            else
            {
                _Events = _LogForView.Events.ToList<LogEvent>();
            }
            gridLogs.ItemsSource = _Events;
            gridLogs.SortDescriptors.Add(new Telerik.Windows.Data.SortDescriptor { Member = "TimeStamp", SortDirection = System.ComponentModel.ListSortDirection.Descending });
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var extension = "csv";
                // The dialog lists CSV files first and all files second, and csv is added when the
                // user types no extension.
                var dlg = new SaveFileDialog
                              {
                                  DefaultExt = extension,
                                  Filter =
                                      string.Format("{1} files (*.{0})|*.{0}|All files (*.*)|*.*", extension, "CSV"),
                                  FilterIndex = 1
                              };

                if (dlg.ShowDialog() == true)
                {
                    using (var stream = dlg.OpenFile())
                    {
                        // Column 1 is hidden only while the export runs and is made visible again
                        // in finally, even if Export throws.
                        this.gridLogs.Columns[1].IsVisible = false;
                        try
                        {
                            gridLogs.Export(stream, new GridViewExportOptions
                            {
                                Format = ExportFormat.Csv,
                                ShowColumnHeaders = true,
                                ShowColumnFooters = true,
                                ShowGroupFooters = false
                            });
                        }
                        finally
                        {
                            this.gridLogs.Columns[1].IsVisible = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while opening the stream or exporting are shown in a message box
                // instead of propagating.
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any exception here, such as a Parent that is not a RadPane, is swallowed, so a
            // visibility change never raises an error.
            try
            {
                // Without a client log the filter is not re-read, and the grid is only rebound to
                // the existing list.
                if (_LOG != null)
                {
                    if ((((Telerik.Windows.Controls.RadPane)this.Parent).Tag.ToString() == "Menu_All_Logs_Server") ||
                        (((Telerik.Windows.Controls.RadPane)this.Parent).Tag.ToString() == "Menu_Event_Log_Server") ||
                        (((Telerik.Windows.Controls.RadPane)this.Parent).Tag.ToString() == "Menu_Warning_Log_Server") ||
                        (((Telerik.Windows.Controls.RadPane)this.Parent).Tag.ToString() == "Menu_Error_Log_Server") ||
                        (((Telerik.Windows.Controls.RadPane)this.Parent).Tag.ToString() == "Menu_Debug_Server"))
                    {
                        _MainData.LogMode = "SERVER";
                    }
                    else
                    {
                        _MainData.LogMode = "LOCAL";
                    }
                    // The server and local Tags for the same view map to the same filter, e.g.
                    // Menu_Error_Log_Server and Menu_Error_Log both select Error; an unlisted Tag
                    // keeps the previous filter.
                    switch (((Telerik.Windows.Controls.RadPane)this.Parent).Tag.ToString())
                    {
                        case "Menu_All_Logs_Server":
                        case "Menu_All_Logs":
                            _EventTypes = null;
                            break;
                        case "Menu_Event_Log_Server":
                        case "Menu_Event_Log":
                            _EventTypes = EventTypes.Information;
                            break;
                        case "Menu_Warning_Log_Server":
                        case "Menu_Warning_Log":
                            _EventTypes = EventTypes.Warning;
                            break;
                        case "Menu_Error_Log_Server":
                        case "Menu_Error_Log":
                            _EventTypes = EventTypes.Error;
                            break;
                        case "Menu_Debug_Server":
                        case "Menu_Debug":
                            _EventTypes = EventTypes.Debug;
                            break;
                    }

                    if (_EventTypes != null)
                    {
                        _Events = _LogForView.Events.Where(l => ((EventTypes)l.EventType == _EventTypes) && (_EventTypes != null)).ToList<LogEvent>();
                    }
                    else
                    {
                        _Events = _LogForView.Events.ToList<LogEvent>();
                    }
                }
                // This runs on both showing and hiding, since IsVisibleChanged fires for either.
                gridLogs.ItemsSource = _Events;
                gridLogs.SortDescriptors.Add(new Telerik.Windows.Data.SortDescriptor { Member = "TimeStamp", SortDirection = System.ComponentModel.ListSortDirection.Descending });
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reattaches the purge handler only after Unloaded detached it, so on first load the
        /// single subscription made in the constructor stays as it is.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_PurgeDetached)
            {
                _PurgeDetached = false;
                MainWindow._el.PurgeLogEvent += new EventLogTree.PurgeLogDelegate(PurgeEvents);
            }
        }

        /// <summary>
        /// While unloaded, the shared log no longer calls into this control; removal works because
        /// a new delegate for the same method and target compares equal to the one added.
        /// </summary>
        private void EventLogUI_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!_PurgeDetached)
            {
                MainWindow._el.PurgeLogEvent -= new EventLogTree.PurgeLogDelegate(PurgeEvents);
                _PurgeDetached = true;
            }
        }
    }

    //Converts string to the User Message
    [ValueConversion(typeof(string), typeof(string))]
    public class TranslateMessage : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Treats the bound value as a text key and returns its looked-up display text; the value
        /// must be a string or null for the cast to succeed.
        /// </summary>
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            string integer = (string)value;
            return UITextLookupConverter.GetText(integer);
        }

        /// <summary>
        /// Conversion is one-way; writing back always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

    public class TranslateMessageEventTypes : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Any event type other than the four listed falls back to the Information text.
            EventTypes _type = (EventTypes)value;
            switch (_type)
            {
                case PRILALIO.EventTypes.Information:
                    return UITextLookupConverter.GetText("Information");
                case PRILALIO.EventTypes.Debug:
                    return UITextLookupConverter.GetText("Debug");
                case PRILALIO.EventTypes.Warning:
                    return UITextLookupConverter.GetText("Warning");
                case PRILALIO.EventTypes.Error:
                    return UITextLookupConverter.GetText("Error");
                default:
                    return UITextLookupConverter.GetText("Information");
            }
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
