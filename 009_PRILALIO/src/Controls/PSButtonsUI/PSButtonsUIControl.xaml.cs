/*
 * Code-behind for a WPF user control that lists every paging-station button of a PRILALIOObject,
 * grouped by owning station, and lets their labels and VolumeDown be edited. Each time the control
 * is shown, it pushes fresh choice lists into every button and rebinds the grouped view: emergency
 * and other audio files, key functions, inputs, outputs, schedules and zones. When it is hidden
 * and GlobalVar.IsValidate is set, it validates every button action and raises ErrorReceived on
 * failure. Label edits are checked between TextBox_GotFocus and TextBox_LostFocus, which share the
 * saved old name. A print button builds a TalvitraPrint document of one station's labels and shows
 * it in place of the list until btnClose_Click.
 */
using PRILALIO.Converters;
using PRILALIO.SystemControl.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Telerik.Windows.Controls;


namespace PRILALIO.Controls.PSButtonsUI
{
    /// <summary>
    /// Interaction logic for PSButtonsUIControl.xaml
    /// </summary>
    public partial class PSButtonsUIControl : UserControl
    {
        /// <summary>
        /// Buttons bound to lvCtlPSButtons; replaced by _PRILALIO.getPSButtons in the constructor
        /// and on each show, and indexed by position in RadNumericUpDown_ValueChanged.
        /// </summary>
        private ObservableCollection<PRILALIOObject.SystemPSButtonInfo> _SYstemPSButtonInfo;
        /// <summary>
        /// Display texts of the twelve functions a button can take, in the order SELECT, UP, DOWN,
        /// SEL_FAV_1 to SEL_FAV_9; every button is handed this same list as its KeyFunctions.
        /// </summary>
        private ObservableCollection<string> _keybuttons;
        public delegate void ErrorDeligate(object sender, EventArgs e);
        /// <summary>
        /// Set only by the constructor that takes a PRILALIOObject; every handler below that reads
        /// it needs that constructor.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        /// <summary>
        /// Every item of the zone list last clicked or focused, rebuilt from scratch by the
        /// listViewZones handlers.
        /// </summary>
        private List<ScheduleAction.ZoneInfo> _currentZoneInfoList;
        /// <summary>
        /// The zone list that last got or lost focus.
        /// </summary>
        private ListView _currentListview;

        /// <summary>
        /// Raised on hide when validation runs and at least one button action fails it.
        /// </summary>
        public event ErrorDeligate ErrorReceived;
        /// <summary>
        /// Builds the control without data: _PRILALIO stays unset and lvCtlPSButtons gets no items.
        /// </summary>
        public PSButtonsUIControl()
        {
            _currentZoneInfoList = new List<ScheduleAction.ZoneInfo>();
            // Each key is "PSButton_" plus the PSFunctions member name, the same key
            // KeyFunctionConverter builds, so a text picked from this list converts back to its
            // member.
            _keybuttons = new ObservableCollection<string>
        {
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SELECT).ToString()),
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.UP).ToString()),
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.DOWN).ToString()),
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_1).ToString()),
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_2).ToString()),
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_3).ToString()),
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_4).ToString()),
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_5).ToString()),
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_6).ToString()),
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_7).ToString()),
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_8).ToString()),
            UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_9).ToString())
        };
            _SYstemPSButtonInfo = new ObservableCollection<PRILALIOObject.SystemPSButtonInfo>();
            // Sets the Telerik theme for the whole application, before InitializeComponent builds
            // the XAML controls.
            StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
        }
        /// <summary>
        /// Trimmed text of a label TextBox when it got focus; TextBox_LostFocus restores it on bad
        /// input.
        /// </summary>
        private String _Name;
        private CollectionView _myView;
        private PropertyGroupDescription _groupDescription;
        /// <summary>
        /// Binds the model's buttons and groups them under headers by DeviceOwner; the choice lists
        /// each button offers are filled later, when the control becomes visible.
        /// </summary>
        public PSButtonsUIControl(PRILALIOObject prilalio)
        {
            _currentZoneInfoList = new List<ScheduleAction.ZoneInfo>();
            _keybuttons = new ObservableCollection<string>
            {
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SELECT).ToString()),
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.UP).ToString()),
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.DOWN).ToString()),
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_1).ToString()),
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_2).ToString()),
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_3).ToString()),
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_4).ToString()),
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_5).ToString()),
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_6).ToString()),
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_7).ToString()),
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_8).ToString()),
                UITextLookupConverter.GetText("PSButton_" + String.Format("{0}",PSFunctions.SEL_FAV_9).ToString())
        };
            _SYstemPSButtonInfo = new ObservableCollection<PRILALIOObject.SystemPSButtonInfo>();
            StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();


            _PRILALIO = prilalio;
            _SYstemPSButtonInfo = _PRILALIO.getPSButtons;
            lvCtlPSButtons.ItemsSource = _SYstemPSButtonInfo;
            // The Close button appears only while the label print view is shown.
            btnClose.Visibility = Visibility.Hidden;
            // Grouping goes on the default view of the bound collection, which the ListView
            // displays, so items appear under one header per DeviceOwner value.
            _myView = (CollectionView)CollectionViewSource.GetDefaultView(lvCtlPSButtons.ItemsSource);
            _groupDescription = new PropertyGroupDescription("DeviceOwner");
            _myView.GroupDescriptions.Add(_groupDescription);
        }

        private void lvCtlPSButtons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// e.NewValue holds the new IsVisible value: showing refreshes every button from the model,
        /// and hiding runs validation.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((Boolean)e.NewValue == true)
            {
                // Splits all non-null audio files and chimes into emergency and non-emergency
                // lists, files first and then chimes; each list is built once and shared by every
                // button.
                ObservableCollection<AudioFile> emergencyMessages = new ObservableCollection<AudioFile>();

                foreach (AudioFile af in _PRILALIO.AudioFiles)
                {
                    if (af != null)
                    {
                        if (af.IsEmergency)
                            emergencyMessages.Add(af);
                    }
                }
                foreach (AudioFile af in _PRILALIO.Chimes)
                {
                    if (af != null)
                    {
                        if (af.IsEmergency)
                            emergencyMessages.Add(af);
                    }
                }

                ObservableCollection<AudioFile> audioFiles = new ObservableCollection<AudioFile>();

                foreach (AudioFile af in _PRILALIO.AudioFiles)
                {
                    if (af != null)
                    {
                        if (!af.IsEmergency)
                            audioFiles.Add(af);
                    }
                }
                foreach (AudioFile af in _PRILALIO.Chimes)
                {
                    if (af != null)
                    {
                        if (!af.IsEmergency)
                            audioFiles.Add(af);
                    }
                }

                // Stamps each button with its station and the current lists; DeviceOwner is the
                // station name, which drives both the grouping and the print filter in
                // btnPrintLabels_Click.
                foreach (PagingStation pagingStation in _PRILALIO.PagingStations)
                {
                    foreach (PagingStationButton psb in pagingStation.Buttons)
                    {
                        psb.ButtonInfo.EmergencyMessages = emergencyMessages;
                        psb.ButtonInfo.KeyFunctions = _keybuttons;
                        psb.ButtonInfo.AudioFiles = audioFiles;
                        psb.ButtonInfo.DisplayPSName = "";
                        psb.ButtonInfo.DeviceOwner = pagingStation.Name;
                        psb.ButtonInfo.PagingStation = pagingStation;
                        psb.ButtonInfo.PagingStationButton = psb;
                        psb.ButtonInfo.AudioInputs = _PRILALIO.getEnabledAudioInputs;
                        psb.ButtonInfo.SystemControlOutputs = _PRILALIO.getEnabledControlOutputs;
                        psb.ButtonInfo.Schedules = _PRILALIO.Schedules;
                        // Refreshes the action's zone list from the model's current zones.
                        psb.Action.updateZoneInfoList(_PRILALIO.Zones);
                    }
                }
                // Index records each button's position in the collection, counting from 0 across
                // all stations.
                _SYstemPSButtonInfo = _PRILALIO.getPSButtons;
                for (int i = 0; i < _SYstemPSButtonInfo.Count; i++)
                {
                    _SYstemPSButtonInfo[i].Index = i;
                }
                // Rebinds and rebuilds the grouped view so the list shows the refreshed buttons.
                lvCtlPSButtons.ItemsSource = _PRILALIO.getPSButtons;
                _myView = (CollectionView)CollectionViewSource.GetDefaultView(lvCtlPSButtons.ItemsSource);
                _groupDescription = new PropertyGroupDescription("DeviceOwner");
                _myView.GroupDescriptions.Add(_groupDescription);
            }
            else
            {
                // Check for Valdation errors here
                if (GlobalVar.IsValidate)
                {

                    // Gathers the errors of every failing button action into one Validation; a
                    // single failing action marks the whole result invalid.
                    PRILALIO.Validation validation = new Validation();
                    foreach (PRILALIOObject.SystemPSButtonInfo psb in _PRILALIO.getPSButtons)
                    {
                        PRILALIO.Validation _val = psb.PagingStationButton.Action.Validate();
                        if (!_val.IsValid)
                        {
                            validation.IsValid = _val.IsValid;
                            foreach (String str in _val.Errors)
                            {
                                validation.Errors.Add(str);
                            }
                        }
                    }
                    if (!validation.IsValid)
                    {
                        // The dialog appears only when the model asks for wizard validation, but
                        // ErrorReceived is raised either way.
                        if (_PRILALIO.UseWizardValidation)
                        {
                            ValidationErrorWindow validationErrorWindow = new ValidationErrorWindow(validation);
                            validationErrorWindow.ShowDialog();
                        }
                        if (ErrorReceived != null)
                        {
                            ErrorReceived(this, new EventArgs());
                        }
                    }
                }
                else
                {
                    // With validation switched off, this hide skips it and switches it back on, so
                    // only that one hide goes unchecked.
                    GlobalVar.IsValidate = true;
                }
            }
        }

        /// <summary>
        /// Rejects a blank label, or one that case-insensitively matches the labels of two or more
        /// buttons, and puts focus back in the box; relies on TextBox_GotFocus having saved the old
        /// text in _Name.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty((sender as TextBox).Text.Trim()))
            {
                MessageBox.Show(UITextLookupConverter.GetText("PSButton_NameRequired"), UITextLookupConverter.GetText("PSButton_Required_Field"), MessageBoxButton.OK, MessageBoxImage.Error);
                e.Handled = true;
                (sender as TextBox).Text = _Name;
                (sender as TextBox).Focus();
            }
            else if (_SYstemPSButtonInfo.Count(z => z.PagingStationButton.Label.ToUpper() == (sender as TextBox).Text.ToUpper().Trim()) > 1)
            {
                MessageBox.Show(UITextLookupConverter.GetText("PSButton_NameUnique"), UITextLookupConverter.GetText("PSButton_Unique_Name"), MessageBoxButton.OK, MessageBoxImage.Error);
                e.Handled = true;
                // Restores the old name if no button still holds it; otherwise appends a random
                // number from 0 to 99, so an old name "Lobby" becomes, for example, "Lobby42".
                if (_SYstemPSButtonInfo.Count(z => z.PagingStationButton.Label.ToUpper() == _Name.ToUpper()) == 0)
                    (sender as TextBox).Text = _Name;
                else
                {
                    var rand = new Random();
                    (sender as TextBox).Text = _Name + rand.Next(100).ToString();
                }

                (sender as TextBox).Focus();
            }
        }

        /// <summary>
        /// Saves the label before editing so TextBox_LostFocus can restore it.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs  e)
        {
            _Name = (sender as TextBox).Text.Trim();
        }

        /// <summary>
        /// The clicked button's Tag must hold a station name; only buttons whose DeviceOwner equals
        /// it are printed, in their getPSButtons order, and the document view replaces the list.
        /// </summary>
        private void btnPrintLabels_Click(object sender, RoutedEventArgs e)
        {
            string pagingStationName = ((Telerik.Windows.Controls.RadButton)sender).Tag.ToString();
            ObservableCollection<PRILALIOObject.SystemPSButtonInfo> PSButtonInfos = new ObservableCollection<PRILALIOObject.SystemPSButtonInfo>();

            foreach (PRILALIOObject.SystemPSButtonInfo psButtonInfo in _PRILALIO.getPSButtons)
            {
                if (psButtonInfo.DeviceOwner == pagingStationName)
                    PSButtonInfos.Add(psButtonInfo);
            }

            TalvitraPrint print = new TalvitraPrint();
            DocumentViewer viewer = new DocumentViewer();

            viewer.Document = print.CreateDocument(PSButtonInfos) as IDocumentPaginatorSource;

            lvCtlPSButtons.Visibility = Visibility.Hidden;
            dvPrintView.Visibility = Visibility.Visible;
            dvPrintView.Children.Add(viewer);
            this.lblPSButtons.Text = UITextLookupConverter.GetText("Buttons_PagingStationButtonLabels");
            btnClose.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Undoes the visibility and title changes made by btnPrintLabels_Click.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.lblPSButtons.Text = UITextLookupConverter.GetText("Buttons_PagingStationButtons");
            lvCtlPSButtons.Visibility = Visibility.Visible;
            dvPrintView.Visibility = Visibility.Hidden;
            btnClose.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Writes the new value into the matching button action's VolumeDown; the Tag must hold the
        /// button's position in _SYstemPSButtonInfo and Value must print as a whole number, or
        /// int.Parse or the indexer throws.
        /// </summary>
        private void RadNumericUpDown_ValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
        {
            int ID = int.Parse(((RadNumericUpDown)sender).Tag.ToString());
            AudioActivation oAction = _SYstemPSButtonInfo[ID].PagingStationButton.Action;
            oAction.VolumeDown = int.Parse(((RadNumericUpDown)sender).Value.ToString());
        }
        /// <summary>
        /// Return moves focus to the next element, as Tab would.
        /// </summary>
        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.nextTabKey();
            }
        }


        /// <summary>
        /// Asks the element holding keyboard focus to move focus forward; nothing happens when
        /// focus is not on a UIElement.
        /// </summary>
        private void nextTabKey()
        {
            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
            if (keyboardFocus != null)
            {
                keyboardFocus.MoveFocus(tRequest);
            }
        }

        private void listViewZones_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Copies every item of the clicked zone list into _currentZoneInfoList, selected or not,
        /// and sets the border black when any zone is selected; unlike the focus handler, it never
        /// sets it red.
        /// </summary>
        private void listViewZones_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _currentZoneInfoList.Clear();

            for (int x = 0; x < ((ListView)sender).Items.Count; x++)
            {
                if (((ScheduleAction.ZoneInfo)((ListView)sender).Items[x]).IsSelected == true)
                    ((ListView)sender).BorderBrush = new SolidColorBrush(Colors.Black);
                _currentZoneInfoList.Add((ScheduleAction.ZoneInfo)((ListView)sender).Items[x]);
            }
        }

        /// <summary>
        /// Losing focus repeats the got-focus work, so the border and _currentListview are updated
        /// both ways.
        /// </summary>
        private void listViewZones_LostFocus(object sender, RoutedEventArgs e)
        {
            listViewZones_GotFocus(sender, e);
        }

        /// <summary>
        /// The border turns red first and black once any item is selected, so red marks a zone list
        /// with nothing selected.
        /// </summary>
        private void listViewZones_GotFocus(object sender, RoutedEventArgs e)
        {
            _currentZoneInfoList.Clear();
            ((ListView)sender).BorderBrush = new SolidColorBrush(Colors.Red);
            for (int x = 0; x < ((ListView)sender).Items.Count; x++)
            {
                if (((ScheduleAction.ZoneInfo)((ListView)sender).Items[x]).IsSelected == true)
                    ((ListView)sender).BorderBrush = new SolidColorBrush(Colors.Black);
                _currentZoneInfoList.Add((ScheduleAction.ZoneInfo)((ListView)sender).Items[x]);
            }
            _currentListview = (ListView)sender;
        }
    }

    /// <summary>
    /// Shows a button's function as its entry in the KeyFunctions lists ("PSButton_" + the
    /// PSFunctions name, looked up as UI text) and turns a chosen entry back into that member.
    /// </summary>
    [ValueConversion(typeof(PSFunctions), typeof(string))]
    public class KeyFunctionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value's ToString, which is the member name for a PSFunctions value, completes the
            // lookup key.
            return UITextLookupConverter.GetText("PSButton_" + value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the first member, in Enum.GetValues order, whose text equals the chosen
            // string; with no match, Binding.DoNothing leaves the source value unchanged.
            foreach (PSFunctions function in Enum.GetValues(typeof(PSFunctions)))
            {
                if (UITextLookupConverter.GetText("PSButton_" + function) == value as string)
                    return function;
            }
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// Lays out button labels on fixed pages in three columns of 25 rows each, numbering labels
    /// from 1 in input order across all pages.
    /// </summary>
    public class TalvitraPrint
    {
        /// <summary>
        /// Page and label sizes are in WPF device-independent units.
        /// </summary>
        private const double PAPER_SIZE_WIDTH = 816.0;
        private const double PAPER_SIZE_HEIGHT = 1056.0;
        private const double LABEL_WIDTH = 174.0;
        private const double LABEL_HEIGHT = 35.0;
        private const double SIDE_MARGIN = 48.0;
        private const double TOP_MARGIN = 48.0;
        private const double HORIZONTAL_GAP = 12.48;
        /// <summary>
        /// Three columns of 25 labels; the 25 in CreateDocument and its column offsets assume this
        /// value.
        /// </summary>
        private const double LABELS_PER_SHEET = 75.0;

        /// <summary>
        /// A blank white page of the full paper size.
        /// </summary>
        private FixedPage CreatePage()
        {
            FixedPage page = new FixedPage();

            page.Background = Brushes.White;
            page.Width = PAPER_SIZE_WIDTH;
            page.Height = PAPER_SIZE_HEIGHT;

            return page;
        }

        /// <summary>
        /// Empty input gives a document with no pages. The page count is the label count divided by
        /// 75, rounded up; for example, 76 buttons give 2 pages, the second holding only label 76
        /// at the top of the first column.
        /// </summary>
        public FixedDocument CreateDocument(ObservableCollection<PRILALIOObject.SystemPSButtonInfo> psButtonInfos)
        {
            FixedDocument document = new FixedDocument();
            document.DocumentPaginator.PageSize = new Size(PAPER_SIZE_WIDTH, PAPER_SIZE_HEIGHT);
            double totalCount = psButtonInfos.Count;

            if (totalCount > 0)
            {
                double totalPages = Math.Ceiling(totalCount / LABELS_PER_SHEET);
                int psButtonInfosItemIndex = 0;
                int column = 0;
                int row = 0;
                for (int i = 0; i < totalPages; i++)
                {
                    PageContent page = new PageContent();
                    FixedPage fixedPage = CreatePage();
                    for (int j = 0; j < LABELS_PER_SHEET; j++)
                    {
                        // j from 0 to 74 fills column 0 with slots 0–24, column 1 with 25–49 and
                        // column 2 with 50–74, top to bottom; row restarts at 0 for each column.
                        if (j % 25 == 0)
                            row = 0;
                        else
                            row++;
                        if (j < 25)
                            column = 0;
                        else if (j > 49)
                            column = 2;
                        else
                            column = 1;

                        if (psButtonInfosItemIndex < totalCount)
                        {
                            PSLabel lbl = new PSLabel(psButtonInfos[psButtonInfosItemIndex].PagingStationButton.Label, psButtonInfosItemIndex + 1);
                            // Column left edges step by LABEL_WIDTH plus HORIZONTAL_GAP: 48, then
                            // 48 + 174 + 12.48 = 234.48, then 234.48 + 186.48 = 420.96.
                            if (column == 0)
                                FixedPage.SetLeft(lbl, SIDE_MARGIN);
                            else if (column == 1)
                                FixedPage.SetLeft(lbl, 234.48);
                            else
                                FixedPage.SetLeft(lbl, 420.96);
                            // Row 24, the last, starts at 48 + 24 × 35 = 888.
                            FixedPage.SetTop(lbl, (TOP_MARGIN + (row * LABEL_HEIGHT)));
                            fixedPage.Children.Add(lbl);
                            psButtonInfosItemIndex++;
                        }
                    }
                    // Measures, arranges and lays out the page at full size before it joins the
                    // document.
                    fixedPage.Measure(new Size(PAPER_SIZE_WIDTH, PAPER_SIZE_HEIGHT));
                    fixedPage.Arrange(new Rect(new Point(), new Size(PAPER_SIZE_WIDTH, PAPER_SIZE_HEIGHT)));
                    fixedPage.UpdateLayout();
                    ((IAddChild)page).AddChild(fixedPage);
                    document.Pages.Add(page);
                }
            }
            return document;
        }
    }
}
