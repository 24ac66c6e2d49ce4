/*
 * Lets the user manage the program's paging stations. A list shows the stations. Add creates a
 * station with a unique default name, up to 12 stations, and Delete removes the selected station
 * after the user confirms and then raises PSChanged. When the name box loses focus, blank or
 * duplicate text is replaced with the text saved when the box got focus, so GotFocus must run
 * before LostFocus can restore anything. Each add or delete sets IsDirty on the shared
 * PRILALIOObject and writes an event-log entry. The chime combo boxes are refilled with the
 * enabled chimes whenever the control's visibility changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Data;
using PRILALIO;


namespace PRILALIO.Controls.PagingStationUI
{
    public partial class PagingStationUIControl : UserControl  
    {  
	   #region Events

        //EventHandler
        public delegate void PSChangedDelegate(object sender, EventArgs e);
        /// <summary>
        /// Raised only after Delete removes a station; adding or renaming a station does not raise
        /// it.
        /// </summary>
        public event PSChangedDelegate PSChanged;
        #endregion

        #region Construct / Destruct
        /// <summary>
        /// This constructor leaves _PRILALIO, _LOG and pagingStations unset, so the button and name
        /// handlers need the two-argument constructor.
        /// </summary>
        public PagingStationUIControl()
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
        }

        public PagingStationUIControl(EventLog eventLog, PRILALIOObject prilalio)
        {
            _PSId = Guid.Empty;
            // The wait cursor shows while the components load and the list is bound, and is
            // restored when the using block ends.
            using (new SystemControl.Classes.WaitCursor(Cursors.Wait))
            {
                Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
                InitializeComponent();

                _PRILALIO = prilalio;
                _LOG = eventLog;

                // The list is bound to the collection read here. Add and the count checks go
                // through _PRILALIO.PagingStations, while Delete removes through this property.
                pagingStations = _PRILALIO.PagingStations;

                listViewPagingStations.ItemsSource = pagingStations;

                // The last station starts selected; with no stations, nothing is selected and
                // SelectedIndex stays -1.
                if (_PRILALIO.PagingStations.Count > 0)
                {
                    listViewPagingStations.SelectedIndex = _PRILALIO.PagingStations.Count - 1;
                }
                // Caps typed station names at 50 characters.
                txtPagingStationName.MaxLength = 50;
            }
        }
        #endregion

        #region Event Handlers

        private void radButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // At most 12 stations are allowed; at 12 or more, a warning is shown and logged
            // instead.
            if (pagingStations.Count < 12)
            {
                PagingStation pagingStation = new PagingStation();
                
                // Starts from the looked-up station text plus " 1". While that name exists, the
                // last character is bumped: "... 1" becomes "... 2", and "... 9" becomes "... 10".
                // If that is taken too, its last digit 0 becomes 1, giving "... 11".
                string psName = Converters.UITextLookupConverter.GetText("PSUI_Paging_Station") + " 1";
                bool nameExists = true;

                while (nameExists)
                {
                    // findName compares with case counting, while the LostFocus duplicate check
                    // ignores case.
                    nameExists = findName(psName, _PRILALIO.PagingStations);
                    if (nameExists)
                    {
                        string lastChar = psName.Substring(psName.Length - 1);
                        int myInt;

                        if (int.TryParse(lastChar, out myInt))
                        {
                            myInt++;
                            psName = psName.Substring(0, psName.Length - 1) + myInt;
                        }
                        else
                        {
                            psName = psName + "1";
                        }
                    }
                }
                
                pagingStation.Name = psName;

                _PSId = pagingStation.ID;

                _PRILALIO.PagingStations.Add(pagingStation);               
                _LOG.addInfoLogEvent("Log_Paging_Station_Added");
                _PRILALIO.IsDirty = true;

                // Add appends the new station at the end, so selecting the last index shows it.
                // Focusing the box and selecting its text lets the user type over the default
                // name.
                listViewPagingStations.SelectedIndex = _PRILALIO.PagingStations.Count - 1;
                txtPagingStationName.Focus();
                txtPagingStationName.SelectAll();
            }
            else
            {
                String message = Converters.UITextLookupConverter.GetText("PSUI_ExceedLimit");
                String caption = Converters.UITextLookupConverter.GetText("PSUI_ExceedLimitTitle");
                MessageBoxButton button = MessageBoxButton.OK;
                MessageBoxImage icon = MessageBoxImage.Warning;
                MessageBox.Show(message, caption, button, icon);

                _LOG.addWarningLogEvent("Log_Paging_Stations_Reach_Limit");
            }
        }

        private void listViewPagingStations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(cboPreChime.SelectedIndex == -1 && cboPreChime.Items.Count > 0)
            {
                cboPreChime.SelectedIndex = 0;
            }
            if (cboPostChime.SelectedIndex == -1 && cboPostChime.Items.Count > 0)
            {
                cboPostChime.SelectedIndex = 0;
            }
        }

        private void radButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (listViewPagingStations.SelectedIndex == -1)
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("PSUI_SelectMsg"), Converters.UITextLookupConverter.GetText("PSUI_DeletTitle"), MessageBoxButton.OK);
            }
            else
            {
                // Only a Yes answer removes the station and marks the data dirty.
                MessageBoxResult confirm = MessageBox.Show(Converters.UITextLookupConverter.GetText("PSUI_DeleteMsg"), Converters.UITextLookupConverter.GetText("PSUI_DeletTitle"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                if (confirm == MessageBoxResult.Yes)
                {
                    int PSIndex = listViewPagingStations.SelectedIndex;
                    if (PSIndex >= 0)
                    {
                        _LOG.addInfoLogEvent("Log_PagingStation_Removed");

                        // Removes by selected index, so the order of the list view and the order
                        // of the collection must match.
                        pagingStations.Remove(pagingStations[PSIndex]);

                        // Handlers are told after the removal, when the collection no longer holds
                        // the station.
                        if (this.PSChanged != null)
                        {
                            this.PSChanged(this, new EventArgs());
                        }

                    }
                    _PRILALIO.IsDirty = true;
                }
            }
            // Runs whatever the user answered, so the last station ends up selected even after No
            // or after the nothing-selected message.
            if (_PRILALIO.PagingStations.Count > 0)
            {
                listViewPagingStations.SelectedIndex = _PRILALIO.PagingStations.Count - 1;
                txtPagingStationName.Focus();
            }
        }


        //ENTER KEY
        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Enter moves focus the way Tab does.
            if (e.Key == Key.Enter)
                nextTabKey();
        }

        //Check to see if Name is blank
        private void txtPagingStationName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text counts as blank when it is empty after trimming. The name saved in GotFocus is
            // then put back.
            if (String.IsNullOrEmpty(txtPagingStationName.Text.Trim()))
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("PSUIAdd_NameRequired"), Converters.UITextLookupConverter.GetText("PSUIAdd_Required_Field"),
                       MessageBoxButton.OK);

                // Marking the routed event handled stops later LostFocus handlers; it does not
                // keep focus in the box.
                e.Handled = true;
                txtPagingStationName.Text = _Name;
            }
            else //Check to see if Name is Unique
            {
                // counter follows each station's position so the station at the selected index is
                // skipped. Any other name equal ignoring case counts as a duplicate, for example
                // "Lobby" against "LOBBY".
                int counter = 0;
                Boolean foundDup = false;
                foreach (var pag in _PRILALIO.PagingStations)
                {
                    if (counter != listViewPagingStations.SelectedIndex && pag.Name.ToUpper() == txtPagingStationName.Text.ToUpper())
                        foundDup = true;
                    counter++;
                }

                if (foundDup)
                {
                    MessageBox.Show(Converters.UITextLookupConverter.GetText("PSUIAdd_NameUnique"), Converters.UITextLookupConverter.GetText("PSUIAdd_Unique_Name"),
                      MessageBoxButton.OK, MessageBoxImage.Error);
                    txtPagingStationName.Text = _Name;
                }
            }
        }

        //enforce unique.  backup current name here.
        private void txtPagingStationName_GotFocus(object sender, RoutedEventArgs e)
        {
            // This saved text is what LostFocus restores when the new name is blank or a
            // duplicate.
            _Name = txtPagingStationName.Text;
        }

        //this is chimes only.  paging zone for PS, is in the PS object.
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // getEnabledChimes is read on every visibility change, both on show and on hide, so
            // chimes enabled elsewhere appear the next time the control is shown.
            cboPreChime.ItemsSource = _PRILALIO.getEnabledChimes;
            cboPostChime.ItemsSource = _PRILALIO.getEnabledChimes;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns true when any station's Name equals name exactly, with case counting; an empty
        /// collection gives false.
        /// </summary>
        private Boolean findName(string name, ObservableCollection<PagingStation> PSs)
        {
            Boolean foundName = false;
            foreach (var ps in PSs)
            {
                if (name == ps.Name)
                    foundName = true;
            }
            return foundName;
        }

        //ENTER KEY IS CLICKED
        private void nextTabKey()
        {
            // Moves keyboard focus to the next tab stop after the focused element; nothing happens
            // when no element has focus.
            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);

            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
            if (keyboardFocus != null)
                keyboardFocus.MoveFocus(tRequest);
        }


        #endregion

        #region Properties

        /// <summary>
        /// Wraps the dependency property. The constructor sets it to the program's collection, and
        /// Delete removes through it.
        /// </summary>
        public ObservableCollection<PagingStation> pagingStations
        {
            get { return (ObservableCollection<PagingStation>)GetValue(PagingStationsProperty); }
            set { SetValue(PagingStationsProperty, value); }
        }

        /// <summary>
        /// Registered as PagingStations with null metadata, so it gets no default value of its own
        /// and no change callback.
        /// </summary>
        public static readonly DependencyProperty PagingStationsProperty =
            DependencyProperty.Register("PagingStations", typeof(ObservableCollection<PagingStation>), typeof(PagingStationUIControl), null);

        #endregion

        /// <summary>
        /// Shows the looked-up add-failed text in an error box; the class holds no state.
        /// </summary>
        public class DisplayMessage
        {
            public void displayMessage()
            {
                MessageBox.Show(PRILALIO.Converters.UITextLookupConverter.GetText("PSUIAdd_Add_Failed"), PRILALIO.Converters.UITextLookupConverter.GetText("PSUIAdd_Unique_Name"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Shared program data; the station list and IsDirty are written here.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        private String _Name;
        private EventLog _LOG;
        
        private Guid _PSId = Guid.Empty;
      
    }
}
