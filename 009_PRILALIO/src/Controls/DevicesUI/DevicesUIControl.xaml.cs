/*
 * Builds a read-only overview of an audio system design and prints or previews it. The
 * constructors bind the device-connection grid and set the design object as DataContext. On
 * Loaded, UserControl_Loaded recomputes the extender total and fills the display lists for
 * schedules, paging-station buttons, control inputs and outputs, GPZs and amplifiers; it then puts
 * back the design's dirty flag. The print handlers hand the Printable content to
 * PrintExtensions.ToFixedDocument, which slices the laid-out element into page-sized pieces.
 * PrintExtensions can also print a grid by first copying it into a plain, non-interactive
 * RadGridView.
 */
namespace PRILALIO.Controls.DevicesUI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;

    using PRILALIO;
    using PRILALIO.Converters;
    using PRILALIO.SystemControl.Controls;
    using PRILALIO.SystemControl.Classes;
    using PRILALIO.Windows;

    using Telerik.Windows;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;
    using PRILALIO.Extensions;

    public partial class DevicesUIControl : UserControl
    {
        /// <summary>
        /// Connection list shown in radGvDevices; the grid is bound to this same instance, not a
        /// copy.
        /// </summary>
        private ObservableCollection<DeviceConnection> _deviceConnections;
        #region Variables
        /// <summary>
        /// Design object used as DataContext and as the source of every list filled in
        /// UserControl_Loaded; it is set only by the constructors that take arguments.
        /// </summary>
        PRILALIOObject _PRILALIO;
        /// <summary>
        /// Event log; it is written only after a print job has been sent.
        /// </summary>
        EventLog _LOG;
        #endregion Variables

        /// <summary>
        /// Applies the theme and builds the XAML tree, but assigns no design, connections or log.
        /// </summary>
        public DevicesUIControl()
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
        }

        /// <summary>
        /// The setup runs inside a WaitCursor scope that is disposed at the end of the block. The
        /// theme is set before InitializeComponent so that the controls are created under it. This
        /// overload also fixes the Printable area's height at 310.
        /// </summary>
        public DevicesUIControl(PRILALIOObject prilalio, ObservableCollection<DeviceConnection> deviceConnections, EventLog eventLog)
        {
            using (new WaitCursor(Cursors.Wait))
            {
                StyleManager.ApplicationTheme = new SummerTheme();
                InitializeComponent();

                _PRILALIO = prilalio;
                _deviceConnections = deviceConnections;
                _LOG = eventLog;

                radGvDevices.ItemsSource = _deviceConnections;
                this.DataContext = _PRILALIO;

                Printable.Height = 310;
            }
        }

        /// <summary>
        /// Does the same setup as the overload above, except that the Printable area keeps the
        /// height given in the XAML.
        /// </summary>
        public DevicesUIControl(PRILALIOObject prilalio, ObservableCollection<DeviceConnection> deviceConnections, EventLog eventLog, double high)
        {
            using (new WaitCursor(Cursors.Wait))
            {
                StyleManager.ApplicationTheme = new SummerTheme();
                InitializeComponent();

                _PRILALIO = prilalio;
                _deviceConnections = deviceConnections;
                _LOG = eventLog;

                radGvDevices.ItemsSource = _deviceConnections;
                this.DataContext = _PRILALIO;
            }
        }

        private void Print_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            PrintDialog printDlg = new PrintDialog();

            // When the checkbox is not checked, no dialog is shown and the result counts as
            // accepted, so printing goes to the dialog's default queue and ticket.
            var printDialogResult = chkShowPrintDialog.IsChecked.IsTrue() ? printDlg.ShowDialog() : true;

            if (printDialogResult == true)
            {
                var dv = new DocumentViewer();
                // The same dialog both sizes the pages and sends the job, so page geometry matches
                // the chosen printer.
                dv.Document = PrintExtensions.ToFixedDocument(Printable.Content as FrameworkElement, printDlg);
                printDlg.PrintDocument(dv.Document.DocumentPaginator, null);

                // A log entry is written only on this path, after PrintDocument has been called. A
                // cancelled dialog logs nothing.
                _LOG.addInfoLogEvent("Log_Document_Printed");
            }
        }

        private void PrintPreview_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var win = new Window();
            win.Title = "Print Preview";
            
            var dv = new DocumentViewer();
            // The PrintDialog here is never shown, so the preview is laid out with the default
            // queue's capabilities.
            dv.Document = PrintExtensions.ToFixedDocument(Printable.Content as FrameworkElement, new PrintDialog());

            win.Content = dv;
            win.ShowDialog();
        }

        #region Print

        // Converts any object inheriting FrameworkElement to a FixedDocument (useful
        // for instance for printing WPF controls like a Grid control)
        public static class PrintExtensions
        {
            /// <summary>
            /// Lays the element out at its natural size and makes one FixedPage for each vertical
            /// slice. Each page holds a Canvas painted with a VisualBrush whose Viewbox is moved
            /// down the element. The slice height is the imageable height minus 30, and ytop
            /// advances by that amount. For example, an element 2500 high with a slice height of
            /// 1000 gives pages at ytop 0, 1000 and 2000, so three pages, the last only half
            /// filled. An element with zero desired height gives an empty document.
            /// </summary>
            public static FixedDocument ToFixedDocument(FrameworkElement element, System.Windows.Controls.PrintDialog dialog)
            {
                System.Drawing.Printing.Margins _margin = new System.Drawing.Printing.Margins(10, 10, 20, 10);

                var capabilities = dialog.PrintQueue.GetPrintCapabilities(dialog.PrintTicket);
                var printableSize = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
                var pageRenderSize = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight - 30);

                var fixedDocument = new FixedDocument();

                // The paginator's page size is fixed here and does not depend on the dialog's page
                // size.
                fixedDocument.DocumentPaginator.PageSize = new Size(816, 1056);

                // Measuring with infinite space and arranging at DesiredSize gives the element its
                // full height, so content taller than the screen is sliced rather than clipped.
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                element.Arrange(new System.Windows.Rect(new System.Windows.Point(0, 0), element.DesiredSize));

                double elementheight = element.DesiredSize.Height;

                double pagerenderheigth = pageRenderSize.Height;

                double ytop = 0;

                while (ytop < elementheight)
                {
                    // A new brush for each page, since each page needs its own Viewbox offset.
                    VisualBrush vb = new VisualBrush(element);
                    vb.Stretch = Stretch.None;
                    vb.AlignmentX = AlignmentX.Left;
                    vb.AlignmentY = AlignmentY.Top;
                    // With absolute viewbox units and Stretch.None, the slice is drawn at 1:1
                    // scale, starting from the canvas's top-left corner.
                    vb.ViewboxUnits = BrushMappingMode.Absolute;
                    vb.TileMode = TileMode.None;
                    vb.Viewbox = new System.Windows.Rect(0, ytop, pageRenderSize.Width, pageRenderSize.Height);


                    var pageContent = new PageContent();
                    var page = new FixedPage();
                    ((IAddChild)pageContent).AddChild(page);
                    fixedDocument.Pages.Add(pageContent);
                    page.Width = printableSize.Width;
                    page.Height = printableSize.Height;
                    var canvas = new Canvas();
                    // The canvas is placed at the imageable-area origin plus the left and top
                    // margins. The right and bottom margins are not used.
                    FixedPage.SetLeft(canvas, capabilities.PageImageableArea.OriginWidth + _margin.Left);
                    FixedPage.SetTop(canvas, capabilities.PageImageableArea.OriginHeight + _margin.Top);
                    canvas.Width = pageRenderSize.Width;
                    canvas.Height = pageRenderSize.Height;
                    canvas.Background = vb;
                    canvas.HorizontalAlignment = HorizontalAlignment.Center;
                    canvas.VerticalAlignment = VerticalAlignment.Center;

                    page.Children.Add(canvas);


                    ytop += pagerenderheigth;
                }

                return fixedDocument;
            }

            // Converts an arbitrary RadGridView into a user-friendly one appropriate for
            // printing. This method assigns the same ItemsSource, and attempts to copy
            // as much property settings as possible from the source to the target
            private static GridViewDataControl ToPrintFriendlyGrid(GridViewDataControl source)
            {
                // The copy shares the source's ItemsSource, so it shows the same data objects. Row
                // indicators, the group panel, column freezing and filtering UI are turned off.
                // Groups are expanded so that every row appears on paper.
                RadGridView grid = new RadGridView();
                grid.ItemsSource = source.ItemsSource;
                grid.RowIndicatorVisibility = Visibility.Collapsed;
                grid.ShowGroupPanel = false;
                grid.CanUserFreezeColumns = false;
                grid.IsFilteringAllowed = false;
                grid.AutoExpandGroups = true;
                grid.AutoGenerateColumns = false;
                grid.HorizontalAlignment = HorizontalAlignment.Stretch;
                grid.RowStyle = source.RowStyle;
                grid.RowStyleSelector = source.RowStyleSelector;
                grid.AlternationCount = source.AlternationCount;
                grid.AlternateRowBackground = source.AlternateRowBackground;
                grid.AlternateRowStyle = source.AlternateRowStyle;
                grid.AlternateRowStyleSelector = source.AlternateRowStyleSelector;
                grid.ColumnBackground = source.ColumnBackground;
                grid.SelectedItems.Clear();

                // Clone column definitions.
                foreach (var col in source.Columns.OfType<Telerik.Windows.Controls.GridViewColumn>())
                {
                    var type = col.GetType();
                    // Each column is recreated from its runtime type, so derived column types stay
                    // the same type, and its settings are then copied over.
                    var newColumn = (Telerik.Windows.Controls.GridViewColumn)Activator.CreateInstance(type);
                    newColumn.CopyPropertiesFrom(col);
                    grid.Columns.Add(newColumn);
                }

                StyleManager.SetTheme(grid, StyleManager.GetTheme(grid));
                // Copying the sort, group and filter descriptors makes the printout use the same
                // row order, grouping and subset as the on-screen grid.
                grid.SortDescriptors.AddRange(source.SortDescriptors);
                grid.GroupDescriptors.AddRange(source.GroupDescriptors);
                grid.FilterDescriptors.AddRange(source.FilterDescriptors);

                return grid;
            }

            /// <summary>
            /// Shows the print-friendly copy of the grid in a modal window, laid out against an
            /// unshown PrintDialog's default settings.
            /// </summary>
            public static void PrintPreview(GridViewDataControl source)
            {
                var win = new Window();
                win.Title = "Print Preview";

                var dv = new DocumentViewer();
                dv.Document = ToFixedDocument(ToPrintFriendlyGrid(source), new PrintDialog());

                win.Content = dv;
                win.ShowDialog();
            }

            /// <summary>
            /// Does the same as Print_Click for a grid, but without logging. When showDialog is
            /// false, it prints at once to the default queue.
            /// </summary>
            public static void Print(GridViewDataControl source, bool showDialog)
            {
                var dlg = new PrintDialog();
                var printDialogResult = showDialog ? dlg.ShowDialog() : true;
                if (printDialogResult == true)
                {
                    var dv = new DocumentViewer();
                    dv.Document = ToFixedDocument(ToPrintFriendlyGrid(source), dlg);
                    dlg.PrintDocument(dv.Document.DocumentPaginator, null);
                }
            }
        }

        #endregion Print

        #region Device

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The dirty state is read before any of the display-name writes below, so it can be
            // put back at the end.
            bool wasDirty = _PRILALIO.IsDirty;
            int extcount = 0;
            foreach (PagingStation ps in _PRILALIO.PagingStations)
            {
                extcount += ps.ExtenderCount;
            }

            // The design's extender total is rewritten only when it differs from the sum over its
            // paging stations, and only that case forces the flag to dirty. For example, stations
            // with 2 and 3 extenders against a stored 4 store 5 and mark the design changed.
            if (_PRILALIO.ExtenderCount != extcount)
            {
                _PRILALIO.ExtenderCount = extcount;
                wasDirty = true;
            }

            // Pairs each ScheduleDetailUI found under lvSchedules with the item at the same index
            // in lvSchedules.Items. This relies on the child order matching the item order.
            for (int aScedule = 0; aScedule < lvSchedules.ChildrenOfType<ScheduleDetailUI>().ToList().Count; aScedule++)
            {
                lvSchedules.ChildrenOfType<ScheduleDetailUI>().ToList()[aScedule].Schedule = lvSchedules.Items[aScedule] as Schedule;
            }

            /// PS Buttons
            var audioFilenames = new ObservableCollection<string>
            {
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.User1.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Tone1.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Tone2.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Tone3.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Zone_Toggle.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Zone_Select.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Zone_Deselect.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Set_Priority_1.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Clear_Priority_1.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Preempt_Page.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.BGSource.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.RDS_Switch.ToString())
            };
            // Audio files and chimes are sorted into normal and emergency lists, and null entries
            // are skipped. A null AudioFiles or Chimes collection simply adds nothing.
            var fileNames = new ObservableCollection<AudioFile>();
            var emergencyFiles = new ObservableCollection<AudioFile>();
            if (_PRILALIO.AudioFiles != null)
                foreach (AudioFile af in _PRILALIO.AudioFiles)
                {
                    if (af != null)
                    {
                        if (!af.IsEmergency) { fileNames.Add(af); }
                        else { emergencyFiles.Add(af); }
                    }
                }
            if (_PRILALIO.Chimes != null)
                foreach (AudioFile af in _PRILALIO.Chimes)
                {
                    if (af != null)
                    {
                        if (!af.IsEmergency) { fileNames.Add(af); }
                        else { emergencyFiles.Add(af); }
                    }
                }

            // Paging-station buttons are set up only for non-EN54 designs. Every button gets the
            // same collection instances, so one edit to a list is seen by all buttons.
            if (!_PRILALIO.IsEN54)
            {
                foreach (PagingStation item in _PRILALIO.PagingStations)
                {
                    foreach (PagingStationButton psb in item.Buttons)
                    {
                        psb.ButtonInfo.EmergencyMessages = emergencyFiles;
                        psb.ButtonInfo.KeyFunctions = audioFilenames;
                        psb.ButtonInfo.AudioFiles = fileNames;
                        // Each button's display name is cleared here. The loop below then sets it
                        // again only for button number 1.
                        psb.ButtonInfo.DisplayPSName = "";
                        psb.ButtonInfo.DeviceOwner = item.Name;
                        psb.ButtonInfo.PagingStation = item;
                        psb.ButtonInfo.PagingStationButton = psb;
                        psb.ButtonInfo.AudioInputs = _PRILALIO.getEnabledAudioInputs;
                        psb.ButtonInfo.SystemControlOutputs = _PRILALIO.getEnabledControlOutputs;
                        psb.ButtonInfo.Schedules = _PRILALIO.Schedules;
                        psb.Action.updateZoneInfoList(_PRILALIO.Zones);
                    }
                }

                var buttons = _PRILALIO.getPSButtons;
                foreach (PRILALIOObject.SystemPSButtonInfo item in buttons)
                {
                    // Only the first button of each station shows the station name. The check
                    // avoids assigning a value that is already there.
                    if (item.PagingStationButton.ButtonNumber == 1 && item.DisplayPSName != item.PagingStation.Name)
                    {
                        item.DisplayPSName = item.PagingStation.Name;
                    }
                }
                lvDisplayButtons.ItemsSource = buttons;

                // The list is for display only: no item is selected and user interaction is
                // disabled.
                lvDisplayButtons.SelectedIndex = -1;
                lvDisplayButtons.IsEnabled = false;
            }

            /// ControlInputs
            ObservableCollection<ControlInput> ciCollection = new ObservableCollection<ControlInput>();
            // Disabled inputs are left out. Input 1 of each device shows the owning device's name
            // and the other inputs show an empty name.
            foreach (ControlInput ci in _PRILALIO.getControlInputs)
            {
                if (!ci.IsDisabled)
                {
                    if (ci.Input == 01)
                    {
                        if (ci.DisplayName != ci.DeviceOwner)
                        {
                            ci.DisplayName = ci.DeviceOwner;
                        }
                    }
                    else
                    {
                        if (ci.DisplayName != "")
                        {
                            ci.DisplayName = "";
                        }
                    }
                    ciCollection.Add(ci);
                }
            }
            lvControlInputs.ItemsSource = ciCollection;
            lvControlInputs.SelectedIndex = -1;
            lvControlInputs.IsEnabled = false;
 
            /// ControlOutputs
            ObservableCollection<ControlOutput> coCollection = new ObservableCollection<ControlOutput>();
            // Follows the same rule as for control inputs: disabled outputs are dropped, output 1
            // shows the device owner, and the rest are blank.
            foreach(ControlOutput co in _PRILALIO.getControlOutputs)
            {
                if (!co.IsDisabled)
                {
                    if (co.Output == 01)
                    {
                        if (co.DisplayName != co.DeviceOwner)
                        {
                            co.DisplayName = co.DeviceOwner;
                        }
                    }
                    else
                    {
                        if (co.DisplayName != "")
                        {
                            co.DisplayName = "";
                        }
                    }
                    coCollection.Add(co);
                }
            }
            lvControlOutputs.ItemsSource = coCollection;
            lvControlOutputs.SelectedIndex = -1;
            lvControlOutputs.IsEnabled = false;

            if(_PRILALIO.IsEN54)
            {
                // Each GPZ's GPZColone collection ends up holding exactly one element, the GPZ
                // itself. This happens on every load, so repeated loads do not add more entries.
                foreach(GPZ gpz in _PRILALIO.GPZs)
                {
                    gpz.GPZColone.Clear();
                    gpz.GPZColone.Add(gpz);
                }
                lvDisplayGPZs.ItemsSource = _PRILALIO.GPZs;
            }

            if (_PRILALIO.IsEN54)
            {
                lvDisplayAmplifiers.ItemsSource = _PRILALIO.Amplifiers;
            }

            // The display-name writes made above are presentation only, so the dirty flag is
            // restored to its earlier state (or set by an extender-count change) to keep opening
            // the overview from marking the design as changed.
            _PRILALIO.IsDirty = wasDirty;
        }
        #endregion Device

        #region ScheduleDetailUI

        /// <summary>
        /// Puts each schedule detail into print mode. A schedule named "None" is collapsed so that
        /// it takes up no space in the printout.
        /// </summary>
        private void ScheduleDetailUI_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ((ScheduleDetailUI)sender).Mode = "PRINT";
            if (((ScheduleDetailUI)sender).Schedule.Name == "None")
            {
                ((ScheduleDetailUI)sender).Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion
    }
}
