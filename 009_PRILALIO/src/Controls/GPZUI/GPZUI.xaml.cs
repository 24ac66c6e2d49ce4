/*
 * Code-behind for a WPF/Telerik control that edits the GPZ entries of a shared PRILALIOObject. For
 * each GPZ it edits a row per GPZ zone (a zone plus a safety message), plus HiQnet subscriptions
 * and Ethernet triggers. The Loaded handler rebuilds each zone row's option lists, and the
 * zone-combo handlers keep each zone chosen by at most one row of a GPZ. A new subscription or
 * trigger is staged in a one-item collection shown in its own panel until Save adds it to the
 * selected GPZ or Cancel hides it. Hiding the control turns every zone row that has a zone chosen
 * into an emergency schedule that plays its safety message, or clears the schedule when the zone
 * is 'None'.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRILALIO;
using PRILALIO.Controls;
using PRILALIO.Converters;
using Telerik.Windows.Controls;
using System.Net;
using System.Linq;

using TextBox = System.Windows.Controls.TextBox;

namespace PRILALIO.Controls.GPZUI
{

    /// <summary>
    /// User Control that is used to interface with HiQnet devices
    /// </summary>
    public partial class GPZUIControl
    {
        /// <summary>
        /// Holds the same collection instance as _PRILALIO.GPZs once the second constructor has
        /// run, and is bound as the GPZ list's ItemsSource in the Loaded handler.
        /// </summary>
        private ObservableCollection<GPZ> _GPZs;
        /// <summary>
        /// Staging collection for the subscription being created; the Add handler clears it and
        /// puts in one item, and Save reads index 0.
        /// </summary>
        private ObservableCollection<HiQNetSubscription> _newSubscriptions = new ObservableCollection<HiQNetSubscription>();
        /// <summary>
        /// Staging collection for the Ethernet trigger being created, used the same way as
        /// _newSubscriptions.
        /// </summary>
        private ObservableCollection<EthernetTrigger> _newEthernetTriggers = new ObservableCollection<EthernetTrigger>();
        /// <summary>
        /// Raised when the control is hidden and a GPZ zone has a zone chosen but no safety
        /// message; it fires whether or not the validation window is shown.
        /// </summary>
        public event GPZErrorDelegate ErrorReceivedFromGPZ;
        public delegate void GPZErrorDelegate(object sender, EventArgs e);

        #region Class Variables

        /// <summary>
        /// Project object that supplies GPZs, zones, schedules, safety messages and the default
        /// 'None' zone and audio file; it is only set by the second constructor.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        private Guid _GPZId = Guid.Empty;
        /// <summary>
        /// Text of the IP box captured when it gains focus, written back if the edited text is
        /// rejected.
        /// </summary>
        private string _Name;
        /// <summary>
        /// Receives the add and remove log entries.
        /// </summary>
        private EventLog _LOG;

        //GPZ event variables
        private GPZZone _curgpzZone;
        #endregion Class Variables

        #region Initialization
        /// <summary>
        /// Constructor
        /// </summary>
        public GPZUIControl()
        {
            // Only applies the theme and builds the XAML; it sets no data fields and does not
            // attach the Loaded handler.
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
        }

        public GPZUIControl(EventLog eventLog, PRILALIOObject prilalio)
        {
            // The wait cursor object is created for the setup below and disposed when the using
            // block ends.
            using (new SystemControl.Classes.WaitCursor(System.Windows.Input.Cursors.Wait))
            {
                StyleManager.ApplicationTheme = new SummerTheme();
                InitializeComponent();
                _PRILALIO = prilalio;
                _LOG = eventLog;
                // Assigns the project's collection itself, so adding or removing through GPZs
                // changes _PRILALIO.GPZs.
                GPZs = _PRILALIO.GPZs;
                //Change Max length
                txtGPZName.MaxLength = 50;
                // Option lists are built in the Loaded handler rather than here;
                // radButtonAdd_Click also calls that handler directly to rebuild them.
                this.Loaded += GPZUIControl_Loaded;

            }
        }

        /// <summary>
        /// Resets both "new item" panels to hidden, rebuilds the zone and safety-message option
        /// lists of every GPZ and GPZ zone, and then selects the first GPZ if there is one.
        /// </summary>
        private void GPZUIControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Hide the new lv for Subscription
            lvNewSubscription.Visibility = Visibility.Collapsed;
            pnlMain.Visibility = Visibility.Visible;
            pnlNew.Visibility = Visibility.Collapsed;

            //Hide the new lv for Ethernet Trigger
            lvNewEthernetTrigger.Visibility = Visibility.Collapsed;
            pnl1Main.Visibility = Visibility.Visible;
            pnl1New.Visibility = Visibility.Collapsed;

            // For each GPZ, Zones becomes 'None' followed by every project zone. Each GPZ zone row
            // gets 'None' plus the zones no other row has taken, and a safety message list of the
            // default audio file plus the project's safety messages.
            foreach (var item in (_PRILALIO.GPZs))
            {
                //first to load _PRILALIO.zones into the GPZ's available zones
                item.Zones.Clear();
                // The default zone is always added first, so it sits at index 0.
                item.Zones.Add(_PRILALIO.GetDefaultZone); //first item is 'None'
                
                foreach (var availableZone in _PRILALIO.Zones)
                {
                    item.Zones.Add(availableZone);
                }


                // then load the zones and safety messages of each GPZ zone
                foreach (var gpzZone in item.GPZZones)
                {

                    //Remove all the element exclude NONE
                    gpzZone.Zones.Clear();
                    var zItem = gpzZone.ZoneID;
                    // Index 0 of each row's Zones is the default zone;
                    // Message_RadComboBox_SelectionChanged relies on this to reset a row to
                    // 'None'.
                    gpzZone.Zones.Add(_PRILALIO.GetDefaultZone);
                    // Appends the project zones this row may pick after the 'None' entry just
                    // added.
                    UpdateAvailableZoneList(item, gpzZone);

                    // Creates a missing list so the Clear below cannot hit null.
                    if (gpzZone.SafetyMessages == null)
                    {
                        gpzZone.SafetyMessages = new ObservableCollection<AudioFile>();
                    }

                    // A row with no safety message gets the default audio file; a row that already
                    // has one keeps it.
                    if (gpzZone.SafetyMessage == null)
                        gpzZone.SafetyMessage = _PRILALIO.GetDefaultAudioFile;
                        
                    gpzZone.SafetyMessages.Clear();
                    gpzZone.SafetyMessages.Add(_PRILALIO.GetDefaultAudioFile); //first item is 'None'
                    //add each safety message that is not yet in the list
                    foreach (var safetyMessage in _PRILALIO.GetSafetyMessages)
                    {
                        var safetyMsgs = gpzZone.SafetyMessages;
                        // Skips items already in the list by == comparison, so if
                        // GetSafetyMessages yields A, B, A the list becomes default, A, B.
                        if (safetyMsgs.Where(sm => sm == safetyMessage).Count() == 0)
                        {
                            gpzZone.SafetyMessages.Add(safetyMessage);
                        }
                    }
                }

                // Assigned on every pass of the outer loop with the same collection.
                listViewGPZs.ItemsSource = GPZs;
                radTabControlProperty.SelectedIndex = 0;

                // This selection is overridden after the loop, which selects index 0 whenever at
                // least one GPZ exists.
                if (_PRILALIO.GPZs.Count > 0) listViewGPZs.SelectedIndex = _PRILALIO.GPZs.Count - 1;

            }


            // set default selection
            if (_PRILALIO.GPZs.Count == 0)
            {
                // With no GPZs there is no selected GPZ for the property tabs to edit, so they are
                // disabled.
                radTabControlProperty.IsEnabled = false;
            }

            else
            {

                radTabControlProperty.IsEnabled = true;
                listViewGPZs.SelectedIndex = 0;

            }
        }



        #endregion Initialization

        #region Properties

        /// <summary>
        /// The setter only stores the reference and raises no change notification.
        /// </summary>
        public ObservableCollection<GPZ> GPZs
        {
            get { return _GPZs; }
            set
            {
                if (_GPZs != value)
                {
                    _GPZs = value;
                }
            }
        }

        #endregion

        #region Event Handlers

        //R102
        private void txtGPZName_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs its work only when the control becomes hidden. If GlobalVar.IsValidate is false,
        /// this pass is skipped and the flag is set back to true, so only one hide goes unchecked.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //If the control is shown, do not continue
            if ((bool)e.NewValue) return;

            // Code to execute when the GPZui control becomes hidden.
            try
            {
                if (GlobalVar.IsValidate)
                {
                    foreach (GPZ gpzObj in _PRILALIO.GPZs)
                    {
                        foreach (GPZZone gpzZone in gpzObj.GPZZones)
                        {
                            // Compares case-insensitively with "NONE"; rows set to the 'None' zone
                            // fall into the final else branch, which drops their schedule.
                            if (gpzZone.Zone.Name.ToUpper() != "NONE")
                            {
                                // The zone is chosen but no message is set, so the error is
                                // reported and no schedule is built for this row.
                                if (gpzZone.SafetyMessage == null)
                                {
                                    Validation newVal = new Validation();
                                    // The entry is a text key, a '|', and the row index; for index
                                    // 3 it reads "GPZUI_LifeSafetymessageselectionError| GPZ Zone
                                    // 3".
                                    newVal.Errors.Add("GPZUI_LifeSafetymessageselectionError| GPZ Zone " + gpzZone.Index);

                                    //R98 if wizard validation is set in preference, then show validation window
                                    if (_PRILALIO.UseWizardValidation)
                                    {
                                        ValidationErrorWindow newWin = new ValidationErrorWindow(newVal);
                                        newWin.ShowDialog();

                                    }

                                    // Checked for null so the event is raised only when a handler
                                    // is subscribed.
                                    if (ErrorReceivedFromGPZ != null)
                                    {
                                        ErrorReceivedFromGPZ(this, new EventArgs());
                                    }
                                }

                                else if (gpzZone.Schedule == null)
                                {
                                    //Add a dummy schedule per gpzZone
                                    Schedule emergSchedule = new Schedule();
                                    // Builds an emergency schedule with a single action that plays
                                    // the row's safety message in this row's zone only.
                                    emergSchedule.IsEmergency = true;

                                    ScheduleAction scheduleAction = new ScheduleAction();
                                    scheduleAction.AudioFileID = gpzZone.SafetyMessage.ID;
                                    // Called before the loop so that ZoneInfoList holds entries
                                    // for the project zones; the loop then marks only the entry
                                    // whose ZoneID matches the row's zone.
                                    scheduleAction.updateZoneInfoList(_PRILALIO.Zones);
                                    foreach (ScheduleAction.ZoneInfo zi in scheduleAction.ZoneInfoList)
                                    {
                                        if (zi.ZoneID == gpzZone.Zone.ID)
                                        {
                                            zi.IsSelected = true;
                                        }

                                        else
                                        {
                                            zi.IsSelected = false;
                                        }
                                    }
                                    // Called again after the flags are set, the same sequence used
                                    // in the existing-schedule branch and in
                                    // Message_RadComboBox_SelectionChanged.
                                    scheduleAction.updateZoneInfoList(_PRILALIO.Zones);
                                    emergSchedule.ScheduleActions.Add(scheduleAction);

                                    gpzZone.Schedule = emergSchedule;
                                }

                                else
                                {
                                    // The schedule exists, update its first action
                                    gpzZone.Schedule.ScheduleActions[0].updateZoneInfoList(_PRILALIO.Zones);
                                    // Only action 0 is refreshed; both places that build these
                                    // schedules create exactly one action.
                                    foreach (ScheduleAction.ZoneInfo zi in gpzZone.Schedule.ScheduleActions[0].ZoneInfoList)
                                    {
                                        if (zi.ZoneID == gpzZone.Zone.ID)
                                        {
                                            zi.IsSelected = true;
                                        }

                                        else
                                        {
                                            zi.IsSelected = false;
                                        }
                                    }
                                    gpzZone.Schedule.ScheduleActions[0].updateZoneInfoList(_PRILALIO.Zones);

                                    var zItem = gpzZone.SafetyMessage.ID;

                                    // Re-syncs the audio file so a safety message changed since
                                    // the schedule was built is played.
                                    gpzZone.Schedule.ScheduleActions[0].AudioFileID = gpzZone.SafetyMessage.ID;
                                }

                            }

                            else
                            {
                                //Remove the Emergency Schedule bc we're back to default
                                gpzZone.Schedule = null;
                            }

                        }

                    }
                }

                else
                {
                    GlobalVar.IsValidate = true;
                }
            }

            catch (Exception)
            {
                // Any exception stops the remaining rows; rows already handled keep their changes,
                // and a generic message is shown.
                System.Windows.MessageBox.Show("Create schedule error in GPZUI!", "GPZ", MessageBoxButton.OK);
            }

        }

        /// <summary>
        /// Forces GridView columns to re-measure their content: a column with automatic width (NaN)
        /// is first pinned to its actual width and then set back to NaN, which makes WPF recompute
        /// it.
        /// </summary>
        private void UpdateListViewGPZsColumnSize()
        {
            var gridView = listViewGPZs.View as GridView;
            if (null != gridView)
            {
                foreach (System.Windows.Controls.GridViewColumn column in gridView.Columns)
                {
                    if (double.IsNaN(column.Width))
                    {
                        column.Width = column.ActualWidth;
                    }
                    column.Width = double.NaN;
                }
            }

        }

        /// <summary>
        /// Picks a name not used by any GPZ by bumping only the last character. If "GPZ 1" and "GPZ
        /// 2" exist, it tries "GPZ 2" and ends at "GPZ 3". If "GPZ 9" and "GPZ 10" exist, it goes
        /// "GPZ 10" → "GPZ 11", because only the final '0' is parsed and replaced.
        /// </summary>
        private void radButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            string name = "GPZ 1";

            bool find = true;

            while (find)
            {
                find = findName(name, _PRILALIO.GPZs);
                if (find)
                {
                    // A last character that is not a digit makes the else branch append "1"
                    // instead.
                    string last = name.Substring(name.Length - 1);
                    int tmp;
                    if (Int32.TryParse(last, out tmp))
                    {
                        tmp = tmp + 1;
                        name = name.Substring(0, name.Length - 1) + tmp;
                    }

                    else
                        name = name + "1";
                }
            }

            // One-based position of the new GPZ; with 3 GPZs present it is 4.
            int index = _PRILALIO.GPZs.Count + 1;

            GPZ gpz = new GPZ(name, index);

            // Makes sure the list exists before the 'None' zone is added.
            if (gpz.Zones == null)
            {
                gpz.Zones = new ObservableCollection<Zone>();
            }

            gpz.Zones.Add(_PRILALIO.GetDefaultZone);

            //Prepare the events and available zones of each GPZ zone
            foreach (GPZZone gpzZone in gpz.GPZZones)
            {
                if (gpzZone.Events == null)
                {
                    gpzZone.Events = new ObservableCollection<Schedule>();
                }

                foreach (Zone availableZone in _PRILALIO.Zones)
                {
                    gpzZone.Zones.Add(availableZone);
                    // Set inside the loop, so when the project has no zones the row's Zone is
                    // never assigned here.
                    gpzZone.Zone = _PRILALIO.GetDefaultZone;
                }


            }

            // Adding to the shared observable collection also updates the bound GPZ list.
            _PRILALIO.GPZs.Add(gpz);
            // Reruns the Loaded handler to rebuild every option list, including the new GPZ's.
            // Because that handler selects index 0, the new last item is selected again below.
            GPZUIControl_Loaded(this, new RoutedEventArgs());
            _LOG.addInfoLogEvent("Log_GPZ_Added");
            listViewGPZs.SelectedIndex = _PRILALIO.GPZs.Count - 1;
            if (_PRILALIO.GPZs.Count == 0)
            {
                radTabControlProperty.IsEnabled = false;
            }
            else
            {
                radTabControlProperty.IsEnabled = true;
                listViewGPZs.SelectedIndex = _PRILALIO.GPZs.Count - 1;

            }
        }

        /// <summary>
        /// Confirms, then removes the selected GPZ by its index. Whatever the outcome, it ends by
        /// selecting index 0, or disables the tabs when the list is empty.
        /// </summary>
        private void radButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (listViewGPZs.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show(UITextLookupConverter.GetText("GPZUI_SelectMsg"), UITextLookupConverter.GetText("GPZUI_DeletTitle"), MessageBoxButton.OK);
            }
            else
            {
                // Asks for confirmation with the GPZ name before removing it. Removing it from
                // GPZs affects _PRILALIO.GPZs, because the constructor set them to the same
                // collection.
                MessageBoxResult result = System.Windows.MessageBox.Show(UITextLookupConverter.GetText("GPZUI_DeleteMsg") + ((GPZ)listViewGPZs.SelectedItem).Name + "'?", UITextLookupConverter.GetText("GPZUI_DeletTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result == MessageBoxResult.Yes)
                {
                    int index = listViewGPZs.SelectedIndex;
                    if (index >= 0)
                    {
                        _LOG.addInfoLogEvent("Log_GPZ_Removed");
                        GPZs.Remove(GPZs[index]);
                    }
                    // Marks the project as modified whenever the user confirms.
                    _PRILALIO.IsDirty = true;
                }
            }

            if (_PRILALIO.GPZs.Count > 0)
            {
                listViewGPZs.SelectedIndex = _PRILALIO.PagingStations.Count - 1;
                txtGPZName.Focus();

            }

            // This final block decides the selection and tab state, including after a cancelled or
            // rejected delete.
            if (_PRILALIO.GPZs.Count == 0)
            {
                radTabControlProperty.IsEnabled = false;
            }
            else
            {
                radTabControlProperty.IsEnabled = true;
                listViewGPZs.SelectedIndex = 0;
            }
        }

        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Re-fits the GPZ list's columns to the edited name.
        /// </summary>
        private void txtGPZName_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateListViewGPZsColumnSize();
        }

        /// <summary>
        /// Exact, case-sensitive match against every GPZ name; the loop does not stop early, and an
        /// empty collection gives false.
        /// </summary>
        private bool findName(string name, ObservableCollection<GPZ> GPZs)
        {
            bool find = false;
            foreach (GPZ gpz in GPZs)
            {
                if (name == gpz.Name)
                {
                    find = true;
                }
            }

            return find;

        }

        /// <summary>
        /// Moves keyboard focus to the next element, as Tab would; it does nothing when no
        /// UIElement has focus.
        /// </summary>
        private void nextTabKey()
        {
            TraversalRequest focusMove = new TraversalRequest(FocusNavigationDirection.Next);
            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
            if (keyboardFocus != null)
            {
                keyboardFocus.MoveFocus(focusMove);
            }
        }

        /// <summary>
        /// On every tab change, gives each GPI of every GPZ the project's PagingStations collection
        /// instance.
        /// </summary>
        private void radTabControlProperty_SelectionChanged(Object sender, RoutedEventArgs e)
        {
            foreach (var gpz in _PRILALIO.GPZs)
            {
                foreach (var gpi in gpz.GPIs)
                {
                    gpi.PagingStations = _PRILALIO.PagingStations;
                }
            }
        }

        #endregion Event Handlers

        private void txtGPZIP_GotFocus(object sender, RoutedEventArgs e)
        {
            _Name = (sender as TextBox).Text.Trim();
        }

        private void txtGPZIP_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateListViewGPZsColumnSize();

            //just validate IP address
            string ip = ((TextBox)sender).Text;
            if (!string.IsNullOrEmpty(ip))
            {
                IPAddress IP;
                int iSplitLength = ((TextBox)sender).Text.Split('.').Length;
                if (!IPAddress.TryParse(((TextBox)sender).Text.ToString(), out IP) || iSplitLength != 4)
                {
                    System.Windows.MessageBox.Show(UITextLookupConverter.GetText("GPZUI_IPAddressInvalid"), UITextLookupConverter.GetText("GPZUI_IPAddress"), MessageBoxButton.OK);
                    (sender as TextBox).Text = _Name;
                }
            }
        }

        //1.3.3
        private void radButtonAddSubscription_Click(object sender, RoutedEventArgs e)
        {
            // Starts a new subscription. Its Events list is filled with every project schedule to
            // pick from, the existing-list selection is cleared, and the main panel is swapped for
            // the new-item panel.
            HiQNetSubscription newSubscription = new HiQNetSubscription();
            _newSubscriptions.Clear();
            _newSubscriptions.Add(newSubscription);
            foreach (HiQNetSubscription item in _newSubscriptions)
            {
                //first to load _PRILALIO.Schedules into the new subscription's Events
                item.Events.Clear();
                foreach (var schedule in _PRILALIO.Schedules)
                {
                    item.Events.Add(schedule);
                }

            }

            scrViewer.ScrollToBottom();
            lvNewSubscription.ItemsSource = _newSubscriptions;
            lvNewSubscription.SelectedIndex = _newSubscriptions.Count - 1;
            lvHiQnetSubscriptions.SelectedIndex = -1;
            lvNewSubscription.Visibility = Visibility.Visible;
            pnlMain.Visibility = Visibility.Collapsed;
            pnlNew.Visibility = Visibility.Visible;
        }


        //This function is the delete button function of subscription
        private void radButtonDeleteSubscription_Click(object sender, RoutedEventArgs e)
        {
            // Removes the chosen subscription from the GPZ at the GPZ list's selected index, after
            // asking for confirmation.
            if (lvHiQnetSubscriptions.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show(UITextLookupConverter.GetText("GPZUI_Select_Suscription_Message"), UITextLookupConverter.GetText("GPZUI_Delete_Subscription"), MessageBoxButton.OK);
                return;
            }

            MessageBoxResult result = System.Windows.MessageBox.Show(UITextLookupConverter.GetText("GPZUI_Subscription_Delete_Message"), UITextLookupConverter.GetText("GPZUI_Delete_Subscription"), MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                _PRILALIO.GPZs[listViewGPZs.SelectedIndex].HiQNetSubscriptions.Remove(_PRILALIO.GPZs[listViewGPZs.SelectedIndex].HiQNetSubscriptions[lvHiQnetSubscriptions.SelectedIndex]);
            }
        }

        /// <summary>
        /// 1.3.3
        /// this function is to save button function of subscription
        /// get new subscription info from _newSubscriptions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radButtonSaveSubscription_Click(object sender, RoutedEventArgs e)
        {
            // Collects one message per failed check, joined by CRLF; when both the state variable
            // and the event are missing, the box shows two lines and nothing is saved.
            string strError = "";
            //Validation

            if (string.IsNullOrEmpty(_newSubscriptions[0].StateVariable))
            {
                if (strError.Length == 0)
                {
                    strError += UITextLookupConverter.GetText("GPZUI_State_Variable_Required");
                }
                else
                {
                    strError = strError + "\r\n" + UITextLookupConverter.GetText("GPZUI_State_Variable_Required");
                }
            }

            if ((_newSubscriptions[0].SubscriptionSchedule) == null)
            {
                if (strError.Length == 0)
                {
                    strError += UITextLookupConverter.GetText("GPZUI_Event_Selection_Error");
                }
                else
                {
                    strError = strError + "\r\n" + UITextLookupConverter.GetText("GPZUI_Event_Selection_Error");
                }
            }
            if (strError.Length > 0)
            {
                System.Windows.MessageBoxImage icon = System.Windows.MessageBoxImage.Exclamation;
                System.Windows.MessageBox.Show(strError, UITextLookupConverter.GetText("GPZUI_Subscription_Error"), MessageBoxButton.OK, icon);
                return;
            }


            ((GPZ)listViewGPZs.SelectedItem).HiQNetSubscriptions.Add(_newSubscriptions[0]);

            //Hide _newSubscription controls 
            lvNewSubscription.Visibility = Visibility.Collapsed;
            // The object added is the one still held in _newSubscriptions; the next Add only
            // clears the staging collection before creating a new one.
            pnlMain.Visibility = Visibility.Visible;
            pnlNew.Visibility = Visibility.Collapsed;

        }


        //Cancel the new subscription 
        private void radButtonCancelSubscription_Click(object sender, RoutedEventArgs e)
        {
            //Hide the new sub
            lvNewSubscription.Visibility = Visibility.Collapsed;
            // Only hides the staging panel; the staged subscription is not added to any GPZ.
            pnlMain.Visibility = Visibility.Visible;
            pnlNew.Visibility = Visibility.Collapsed;
        }

        // 1.3.3
        //Select row of hiqnet subscription 
        private void txtHiQNet_GotFocus(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree from the focused element to its ListViewItem and selects
            // that row, so the delete button acts on the row being edited. If no ListViewItem is
            // found, the selection is unchanged.
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            while (obj != null && !(obj is ListViewItem))
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }
            if (obj == null)
                return;

            // IndexFromContainer gives -1 when the item does not belong to this list, which clears
            // the selection.
            int i = lvHiQnetSubscriptions.ItemContainerGenerator.IndexFromContainer(obj);
            lvHiQnetSubscriptions.SelectedIndex = i;
        }

        private void txtStationVariable_GotFocus(object sender, RoutedEventArgs e)
        {
            // Reuses the row-selecting handler.
            txtHiQNet_GotFocus(sender, e);
        }

        private void cmboEvent_GotFocus(object sender, RoutedEventArgs e)
        {
            // Reuses the row-selecting handler.
            txtHiQNet_GotFocus(sender, e);
        }
        private void txtHiQNet_LostFocus(object sender, RoutedEventArgs e)
        {
        }



        // 1.3.3
        //The following functions are in charge of Ethernet Trigger
        private void radButtonAddTrigger_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as adding a subscription, using the trigger staging collection and the
            // trigger panels.
            EthernetTrigger newTrigger = new EthernetTrigger();
            _newEthernetTriggers.Clear();
            _newEthernetTriggers.Add(newTrigger);
            foreach (EthernetTrigger item in _newEthernetTriggers)
            {
                //first to load _PRILALIO.Schedules into the new trigger's Events
                item.Events.Clear();
                foreach (var schedule in _PRILALIO.Schedules)
                {
                    item.Events.Add(schedule);
                }

            }

            scrViewerEthernetTrigger.ScrollToBottom();
            lvNewEthernetTrigger.ItemsSource = _newEthernetTriggers;
            lvNewEthernetTrigger.SelectedIndex = _newEthernetTriggers.Count - 1;
            lvEthernetTriggers.SelectedIndex = -1;
            lvNewEthernetTrigger.Visibility = Visibility.Visible;
            pnl1Main.Visibility = Visibility.Collapsed;
            pnl1New.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Confirms with the trigger's name appended to the message, then removes it from the GPZ
        /// at the GPZ list's selected index.
        /// </summary>
        private void radButtonDeletetRIGGER_Click(object sender, RoutedEventArgs e)
        {
            if (lvEthernetTriggers.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show(UITextLookupConverter.GetText("GPZUI_Select_Trigger_Message"), UITextLookupConverter.GetText("GPZUI_Delete_Trigger"), MessageBoxButton.OK);
                return;
            }

            MessageBoxResult result = System.Windows.MessageBox.Show(UITextLookupConverter.GetText("GPZUI_Trigger_Delete_Message") + _PRILALIO.GPZs[listViewGPZs.SelectedIndex].EthernetTriggers[lvEthernetTriggers.SelectedIndex].Name, UITextLookupConverter.GetText("GPZUI_Delete_Trigger"), MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                _PRILALIO.GPZs[listViewGPZs.SelectedIndex].EthernetTriggers.Remove(_PRILALIO.GPZs[listViewGPZs.SelectedIndex].EthernetTriggers[lvEthernetTriggers.SelectedIndex]);
            }
        }

        //Save the new trigger
        private void radButtonSaveTrigger_Click(object sender, RoutedEventArgs e)
        {
            // The name is required and must not match an existing trigger of the selected GPZ
            // after trimming; "Door " matches "Door", and the comparison is case-sensitive.
            string strError = "";

            //Validation
            if (string.IsNullOrEmpty(_newEthernetTriggers[0].Name))
                strError = UITextLookupConverter.GetText("GPZUI_EthernetTrigger_Name_Required");
            else
            {
                // Starts true and turns false once any existing trigger has the same name, so
                // false means a duplicate was found.
                bool bFindSameName = true;
                foreach (EthernetTrigger item in _PRILALIO.GPZs[listViewGPZs.SelectedIndex].EthernetTriggers)
                {
                    if (_newEthernetTriggers[0].Name.Trim() == item.Name.Trim())
                    {
                        bFindSameName = false;
                    }
                }
                if (bFindSameName == false)
                {
                    strError = UITextLookupConverter.GetText("GPZUI_EthernetTrigger_Name_Not_Unique");
                }
            }
            //Validate that an 'event' is selected; if not, then prompt the user
            if ((_newEthernetTriggers[0].SubscriptionSchedule) == null)
            {
                if (strError.Length == 0)
                {
                    strError += UITextLookupConverter.GetText("GPZUI_Event_Selection_Error");
                }
                else
                {
                    strError = strError + "\r\n" + UITextLookupConverter.GetText("GPZUI_Event_Selection_Error");
                }
            }
            if (strError.Length > 0)
            {
                // The title comes from the same text key used for subscription errors.
                string strTitle = UITextLookupConverter.GetText("GPZUI_Subscription_Error");
                System.Windows.MessageBoxImage icon = System.Windows.MessageBoxImage.Exclamation;
                System.Windows.MessageBox.Show(strError, strTitle, MessageBoxButton.OK, icon);
                return;
            }

            ((GPZ)listViewGPZs.SelectedItem).EthernetTriggers.Add(_newEthernetTriggers[0]);

            //Hide _newEthernetTrigger controls 
            lvNewEthernetTrigger.Visibility = Visibility.Collapsed;
            // Restores the main panel; the saved trigger stays referenced by _newEthernetTriggers
            // until the next Add clears it.
            pnl1Main.Visibility = Visibility.Visible;
            pnl1New.Visibility = Visibility.Collapsed;

        }

        //cancel button event for trigger
        private void radButtonCancelTrigger_Click(object sender, RoutedEventArgs e)
        {
            {
                //Hide the new trigger
                lvNewEthernetTrigger.Visibility = Visibility.Collapsed;
                // Only hides the staging panel; the staged trigger is discarded.
                pnl1Main.Visibility = Visibility.Visible;
                pnl1New.Visibility = Visibility.Collapsed;
            }
        }

        // 1.3.3
        //Select row of ethernet trigger 
        private void txtEthernetTrigger_Name_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selects the trigger row that holds the focused element, using the same ancestor walk
            // as the subscription rows.
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            while (obj != null && !(obj is ListViewItem))
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }
            if (obj == null)
                return;

            int i = lvEthernetTriggers.ItemContainerGenerator.IndexFromContainer(obj);
            lvEthernetTriggers.SelectedIndex = i;

        }


        private void cmboEthernetTriggerEvent_GotFocus(object sender, RoutedEventArgs e)
        {
            // Same row selection, for the event combo in a trigger row.
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            while (obj != null && !(obj is ListViewItem))
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }
            if (obj == null)
                return;

            int i = lvEthernetTriggers.ItemContainerGenerator.IndexFromContainer(obj);
            lvEthernetTriggers.SelectedIndex = i;

        }

        //1.3.20
        private void RadComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            // Only the immediate visual parent is taken, not a walk up the ancestors.
            obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            if (obj == null)
                return;
            int i = lvEthernetTriggers.ItemContainerGenerator.IndexFromContainer(obj);
            listViewGPZZones.SelectedIndex = i;
        }


        /// <summary>
        /// The combo's Tag holds the GPZ zone ID and is matched as a string. Choosing 'None' resets
        /// that row's safety message to the default audio file. Choosing a real zone while the row
        /// has no message file picks the first listed message that has a FileName. If there is
        /// none, the user is warned and the combo goes back to index 0.
        /// </summary>
        private void RadComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            if (cb.SelectedItem != null && ((Zone)cb.SelectedItem).Name == "None")
            {
                //Remove these safety messages; set 'none' in its place
                GPZ item = listViewGPZs.SelectedItem as GPZ;
                foreach (var gpzZone in item.GPZZones)
                {
                    var gpzZoneId = gpzZone.ID;
                    if (gpzZoneId.ToString() == cb.Tag.ToString())
                    {
                        gpzZone.SafetyMessage = _PRILALIO.GetDefaultAudioFile;
                    }
                }
            }

            else if (cb.SelectedItem != null && ((Zone)cb.SelectedItem).Name != "None")
            {
                //just to check if the safetyMessage is empty
                GPZ item = listViewGPZs.SelectedItem as GPZ;
                foreach (var gpzZone in item.GPZZones)
                {
                    var gpzZoneId = gpzZone.ID;
                    // The SafetyMessage FileName is read before the null check on SafetyMessages.
                    if (gpzZoneId.ToString() == cb.Tag.ToString() && string.IsNullOrEmpty(gpzZone.SafetyMessage.FileName) && gpzZone.SafetyMessages != null)
                    {

                        // Skips null entries and those without a file name, and stops at the first
                        // usable one.
                        foreach (var msg in gpzZone.SafetyMessages)
                        {
                            if (msg != null)
                            {
                                if (!string.IsNullOrEmpty(msg.FileName))
                                {
                                    gpzZone.SafetyMessage = msg;
                                    break;
                                }
                            }
                        }

                        if (string.IsNullOrEmpty(gpzZone.SafetyMessage.FileName))
                        {
                            System.Windows.MessageBox.Show(UITextLookupConverter.GetText("GPZUI_GPZ_FileRequired"), UITextLookupConverter.GetText("GPZUI_GPZ_Zone"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            // Setting SelectedIndex raises SelectionChanged again, now with the
                            // 'None' item, which resets the row's message to the default.
                            cb.SelectedIndex = 0;
                        }

                    }
                }
            }
        }

        //1.3.20
        private void Message_RadComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Here the Tag is matched against the row's zone name, not its ID, and only the first
            // matching row is handled. An item without a file name puts the row back to Zones[0].
            // Any other item creates or updates the row's emergency schedule with the chosen audio
            // file.
            RadComboBox cb = sender as RadComboBox;
            if (cb.SelectedItem != null && string.IsNullOrEmpty(((AudioFile)cb.SelectedItem).FileName))
            {
                //No message selected; set the zone back to 'none'
                GPZ item = listViewGPZs.SelectedItem as GPZ;
                foreach (var gpzZone in item.GPZZones)
                {
                    if (gpzZone.Zone.Name == cb.Tag.ToString())
                    {
                        // Zones[0] is the 'None' entry that the Loaded handler and
                        // GPZZone_LostFocus place first.
                        gpzZone.Zone = gpzZone.Zones[0];
                        break;
                    }
                }
            }

            else if (cb.SelectedItem != null)
            {
                GPZ item = listViewGPZs.SelectedItem as GPZ;
                foreach (var gpzZone in item.GPZZones)
                {
                    if (gpzZone.Zone.Name == cb.Tag.ToString())
                    {
                        //check if Schedule is null
                        if (gpzZone.Schedule == null)
                        {
                            Schedule emergSchedule = new Schedule();
                            emergSchedule.IsEmergency = true;

                            ScheduleAction scheduleAction = new ScheduleAction();
                            scheduleAction.AudioFileID = ((AudioFile)cb.SelectedItem).ID;
                            scheduleAction.updateZoneInfoList(_PRILALIO.Zones);
                            foreach (ScheduleAction.ZoneInfo zi in scheduleAction.ZoneInfoList)
                            {
                                if (zi.ZoneID == gpzZone.Zone.ID)
                                {
                                    zi.IsSelected = true;
                                }

                                else
                                {
                                    zi.IsSelected = false;
                                }
                            }
                            scheduleAction.updateZoneInfoList(_PRILALIO.Zones);
                            emergSchedule.ScheduleActions.Add(scheduleAction);

                            gpzZone.Schedule = emergSchedule;
                            // Leaves the loop so the update path below does not run on the
                            // schedule just built.
                            break;
                        }

                        gpzZone.Schedule.ScheduleActions[0].updateZoneInfoList(_PRILALIO.Zones);
                        foreach (ScheduleAction.ZoneInfo zi in gpzZone.Schedule.ScheduleActions[0].ZoneInfoList)
                        {
                            if (zi.ZoneID == gpzZone.Zone.ID)
                            {
                                zi.IsSelected = true;
                            }

                            else
                            {
                                zi.IsSelected = false;
                            }
                        }
                        gpzZone.Schedule.ScheduleActions[0].updateZoneInfoList(_PRILALIO.Zones);

                        gpzZone.Schedule.ScheduleActions[0].AudioFileID = ((AudioFile)cb.SelectedItem).ID;

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Appends to the row's Zones each project zone that no row of this GPZ has chosen, plus
        /// the zone this row itself has chosen. With zones A, B, C and rows set to A and B, the
        /// first row gets A, C and the second gets B, C, each after the 'None' entry the caller has
        /// already added. It only appends, so callers clear the list first.
        /// </summary>
        private void UpdateAvailableZoneList(GPZ item, GPZZone gpzZone)
        {
            foreach (var zone in _PRILALIO.Zones)
            {
                if (gpzZone.Zones == null)
                {
                    // Created on the first pass, so when the project has no zones a null list
                    // stays null.
                    gpzZone.Zones = new ObservableCollection<Zone>();
                }

                var zones = item.GPZZones;
                // Compares by reference, so the zone objects held in the rows must be the same
                // instances as those in _PRILALIO.Zones.
                if (zones.Where(z => z.Zone == zone).Count() == 0)
                {
                    gpzZone.Zones.Add(zone);
                }
                else if (gpzZone.Zone == zone)
                {
                    //Keep the selected gpz's zone
                    gpzZone.Zones.Add(zone);
                }

            }

        }

        //1.3.20
        private void RadComboBox_GotFocus_1(object sender, RoutedEventArgs e)
        {
            // Selects the GPZ zone row holding the focused combo and records it in _curgpzZone for
            // GPZZone_LostFocus.
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            while (obj != null && !(obj is ListViewItem))
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }
            if (obj == null)
                return;
            int i = listViewGPZZones.ItemContainerGenerator.IndexFromContainer(obj);
            listViewGPZZones.SelectedIndex = i;
            _curgpzZone = listViewGPZZones.SelectedItem as GPZZone;
        }

        /// <summary>
        /// When focus leaves a zone cell, rebuilds the option lists of every other row of the
        /// selected GPZ so they reflect the zone just chosen. The row stored in _curgpzZone is left
        /// as it is. It needs _curgpzZone to have been set by RadComboBox_GotFocus_1.
        /// </summary>
        private void GPZZone_LostFocus(object sender, RoutedEventArgs e)
        {
            var gpz = listViewGPZs.SelectedItem as GPZ;

            foreach (var item in gpz.GPZZones)
            {
                var itemID = item.ID;
                // Rows are matched by their IDs compared as strings.
                if (itemID.ToString() != _curgpzZone.ID.ToString())
                {
                    item.Zones.Clear();
                    item.Zones.Add(_PRILALIO.GetDefaultZone);
                    UpdateAvailableZoneList(gpz, item);
                }
            }
        }
    }
}
