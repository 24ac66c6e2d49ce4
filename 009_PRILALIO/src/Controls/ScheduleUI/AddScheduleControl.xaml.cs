/*
 * A WPF user control for editing a Schedule and its ordered list of ScheduleActions. The schedule
 * is the DataContext, and the action list always shows the schedule's actions sorted by
 * ActionDelaySec. Selecting a listed action shows a type-specific editor in pnlActionsOnly. The
 * Add button creates a pending _scheduleAction. The action combo box picks its type and places the
 * matching editor in gridActions, and Save or Cancel then commits or disposes it. Because of this,
 * the Add click must run before the combo box, Save or Cancel handlers touch _scheduleAction.
 * After each add, delete or delay change, UpdateRepeatInterval recomputes the schedule's minimum
 * repeat interval from the action delays and audio lengths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using PRILALIO;
using PRILALIO.Converters;
using PRILALIO.Controls.ScheduleUI;
using PRILALIO.Extensions;
using PRILALIO.Interfaces;
using System.Linq;

using System.Windows;

#pragma warning disable 1591

namespace PRILALIO.Controls.ScheduleUI
{
	/// <summary>
	/// Interaction logic for AddScheduleControl.xaml
	/// </summary>
	public partial class AddScheduleControl : UserControl
	{
		#region Variables
		/// <summary>
		/// The schedule being edited; the constructor also makes it the DataContext, so XAML
		/// bindings write straight into it.
		/// </summary>
		Schedule _Schedule;
		/// <summary>
		/// Supplies the audio files, chimes and DSP inputs that the action editors and the interval
		/// calculation read.
		/// </summary>
		PRILALIOObject _PRILALIO;
		/// <summary>
		/// Text of the date box captured when it gains focus, restored if the entered value is
		/// empty or unparsable.
		/// </summary>
		string _Date1;
		string _Date2;
		/// <summary>
		/// The pending action built by radButtonAdd_Click; it is only added to the schedule by
		/// btnSave_Click and is disposed by btnCancel_Click.
		/// </summary>
		ScheduleAction _scheduleAction;
		string _Mode;
        /// <summary>
        /// Ten localized sentence fragments, looked up once per control and handed to every new
        /// action through TextInfo.
        /// </summary>
        string[] _textInfo = new string[] { UITextLookupConverter.GetText("ScheduleAddActionText_After"), 
            UITextLookupConverter.GetText("ScheduleAddActionText_seconds"), UITextLookupConverter.GetText("ScheduleAddActionText_PlayBack_Message"),
            UITextLookupConverter.GetText("ScheduleAddActionText_in_zones"), UITextLookupConverter.GetText("ScheduleAddActionText_use_the_following_zones"),
            UITextLookupConverter.GetText("ScheduleAddActionText_volume_is_adjusted_to"), UITextLookupConverter.GetText("ScheduleAddActionText_db_in_zone"),
            UITextLookupConverter.GetText("ScheduleAddActionText_on"), UITextLookupConverter.GetText("ScheduleAddActionText_off"), UITextLookupConverter.GetText("ScheduleAddActionText_is") };
		#endregion

		#region Constructors and Initializers
		/// <summary>
		/// Applies the theme and disables the end-date inputs, but leaves _Schedule and _PRILALIO
		/// unset, which most handlers below read.
		/// </summary>
		public AddScheduleControl()
		{
            // The theme is set before InitializeComponent so the controls created from XAML pick
            // it up.
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            this.InitializeComponent(); 
            
            btnSugestedValue.Content = " <- " + UITextLookupConverter.GetText("ScheduleAdd_Set");
            txtDate2.IsEnabled = false;
            datePickerEnd.IsEnabled = false;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="T:AddScheduleControl"/> class.
		/// </summary>
		/// <param name="prilalio">PRILALIO.</param>
		/// <param name="schedule">Schedule.</param>
		public AddScheduleControl(PRILALIOObject prilalio, Schedule          schedule, string mode)
		{
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            this.InitializeComponent(); 

            _PRILALIO = prilalio;
            _Schedule = schedule;

            this.DataContext = _Schedule;

            // OrderBy yields a sorted sequence that raises no change notifications, so ItemsSource
            // is reassigned after every change to ScheduleActions.
            listViewActions.ItemsSource = _Schedule.ScheduleActions.OrderBy(sa => sa.ActionDelaySec);
			
			if (_Schedule.ScheduleActions.Count > 0)
			{
				// Indexes into the sorted view, so the action with the largest delay is
				// preselected; this fires SelectionChanged, which shows its editor.
				listViewActions.SelectedIndex = _Schedule.ScheduleActions.Count - 1;
			}

			// Detects a DateTime left at its default (DateTime.MinValue) and replaces it with
			// today's date.
			if (_Schedule.StartDate == DateTime.Parse("01/01/0001"))
			{
				_Schedule.StartDate = DateTime.Now.Date;
			}

			if (_Schedule.EndDate == DateTime.Parse("01/01/0001"))
			{
				_Schedule.EndDate = DateTime.Now.Date;
			}

            _Mode = mode;// if add or edit
            
			//set the number up and down value format
			NumberFormatInfo numInfo = new NumberFormatInfo();
			// Zero decimal digits make the hour spinner show whole numbers only.
			numInfo.NumberDecimalDigits = 0;
			radNumUpDownStartHour.NumberFormatInfo = (NumberFormatInfo)numInfo;

			// The add-action editor stays hidden until radButtonAdd_Click shows it.
			txtActions.Visibility = System.Windows.Visibility.Collapsed;
            radComboBoxActions.Visibility = System.Windows.Visibility.Collapsed;
            btnCancel.Visibility = System.Windows.Visibility.Collapsed;
            btnSaveOrAdd.Visibility = System.Windows.Visibility.Collapsed;

            // Computes the minimum interval for the actions the schedule already holds.
            UpdateRepeatInterval();

            btnSugestedValue.Content = " <- " + UITextLookupConverter.GetText("ScheduleAdd_Set") + " ";

            // DateTime.MaxValue as the end date means no end, so the end-date inputs start
            // disabled.
            if (_Schedule.EndDate == DateTime.MaxValue)
            {
                txtDate2.IsEnabled = false;
                datePickerEnd.IsEnabled = false;
            }

            // A Repeats value of -1 is the same continuous marker that Continuous_Click writes, so
            // the repeat spinner is locked.
            if (_Schedule.Repeats == -1)
                numRepeat.IsEnabled = false;
		}
		#endregion

		#region Events  -------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Handles the Click event of the radButtonAdd control.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void radButtonAdd_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Replaces any earlier pending action; nothing is added to the schedule until Save.
			_scheduleAction = new ScheduleAction(); 

            // Every project audio file is copied into the action so its editor can offer them for
            // selection.
            foreach (AudioFile af in _PRILALIO.AudioFiles)
            {
                _scheduleAction.AudioFiles.Add(af); 
            }

			for (int i = 0; i < _PRILALIO.PDXDSPs.Count; i++)
			{
				// A DSP with null Inputs is given an empty collection on the shared model itself
				// before its inputs are gathered.
				if(_PRILALIO.PDXDSPs[i].Inputs == null)
					_PRILALIO.PDXDSPs[i].Inputs = new ObservableCollection<AudioInput>();
				foreach (AudioInput ai in _PRILALIO.PDXDSPs[i].Inputs)
				{
					_scheduleAction.AudioInputs.Add(ai);
				}
			}

            _scheduleAction.TextInfo = _textInfo; 

			pnlActionsOnly.Visibility = Visibility.Collapsed;
			pnlActions.Visibility = Visibility.Visible;

			// Removes the editor left over from a previous add.
			gridActions.Children.Clear(); 

			txtActions.Visibility = System.Windows.Visibility.Visible;
			radComboBoxActions.Visibility = System.Windows.Visibility.Visible;
			// Resetting the combo box to no selection lets a later pick of any type, even the same
			// one as before, raise SelectionChanged.
			radComboBoxActions.SelectedIndex = -1;
			btnCancel.Visibility = System.Windows.Visibility.Visible;
			btnSaveOrAdd.Visibility = System.Windows.Visibility.Visible;
		}
		/// <summary>
		/// Handles the SelectionChanged event of the listViewActions control.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
		private void listViewActions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Switches to the view-and-edit panel for an existing action and hides every add-mode
			// control.
			pnlActionsOnly.Visibility = Visibility.Visible;
			pnlActions.Visibility = Visibility.Collapsed;

			txtActions.Visibility = System.Windows.Visibility.Collapsed;
			radComboBoxActions.Visibility = System.Windows.Visibility.Collapsed;

			btnCancel.Visibility = System.Windows.Visibility.Collapsed;
			btnSaveOrAdd.Visibility = System.Windows.Visibility.Collapsed;

			pnlActionsOnly.Children.Clear();

			// SelectedIndex is -1 after Cancel, Save or an ItemsSource reassignment, and then the
			// panel stays empty.
			if (listViewActions.SelectedIndex >= 0)
			{

				//get data from the selected row
				Guid id = ((ScheduleAction)listViewActions.SelectedItem).ID;
				// The action is looked up by ID in the schedule's own collection, so the editor
				// changes the stored instance; the last ID match wins.
				ScheduleAction sa = new ScheduleAction();

				foreach (ScheduleAction schAction in _Schedule.ScheduleActions)
				{
					if (schAction.ID == id)
					{
						sa = schAction;
					}
				}


				// Each editor's ActionDelay event goes to one handler that re-sorts the list and
				// recomputes the interval. Action types without a case leave the panel empty.
				switch (sa.ScheduleActionType)
				{
                    case ScheduleActionTypes.EMReset:
                        AddActionEMReset action = new AddActionEMReset(_PRILALIO, sa);
                        action.ActionDelay += new AddActionEMReset.ActionDelayDelegate(_addMessagePlaybackControl_ActionDelay);
                        pnlActionsOnly.Children.Add(action);
                        break;
					case ScheduleActionTypes.Playback:
						AddMessagePlaybackControl _addMessagePlaybackControl = new AddMessagePlaybackControl(_PRILALIO, sa, _Schedule.IsEmergency);
						_addMessagePlaybackControl.ActionDelay += new AddMessagePlaybackControl.ActionDelayDelegate(_addMessagePlaybackControl_ActionDelay);
						pnlActionsOnly.Children.Add(_addMessagePlaybackControl);
                        break;
                    case ScheduleActionTypes.Input:
                        AddActionInputControl input = new AddActionInputControl(_PRILALIO, sa);
                        input.ActionDelay += new AddActionInputControl.ActionDelayDelegate(_addMessagePlaybackControl_ActionDelay);
                        pnlActionsOnly.Children.Add(input);
                        break;
					case ScheduleActionTypes.Volume:
						AddActionVolumeControl _addActionVolumeControl = new AddActionVolumeControl(_PRILALIO, sa);
						_addActionVolumeControl.ActionDelay += new AddActionVolumeControl.ActionDelayDelegate(_addMessagePlaybackControl_ActionDelay);
						pnlActionsOnly.Children.Add(_addActionVolumeControl);
						break;
					case ScheduleActionTypes.ControlOutput:
						AddActionOutputControl _addActionOutputControl = new AddActionOutputControl(_PRILALIO, sa);
						_addActionOutputControl.ActionDelay += new AddActionOutputControl.ActionDelayDelegate(_addMessagePlaybackControl_ActionDelay);
						pnlActionsOnly.Children.Add(_addActionOutputControl);
						break;
					
				}
			}
            
		}
		/// <summary>
		/// Handles the ActionDelay event of the _addMessagePlaybackControl control.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void _addMessagePlaybackControl_ActionDelay(object sender, EventArgs e)
		{
            // Runs whenever an editor reports a changed delay, because both the sort order and the
            // interval sum depend on delays.
            UpdateRepeatInterval();
            listViewActions.ItemsSource = _Schedule.ScheduleActions.OrderBy(sa => sa.ActionDelaySec);
		}
		/// <summary>
		/// Handles the Click event of the radButtonDelete control.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void radButtonDelete_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			ScheduleAction scheduleActionFormList = null;

			// With nothing selected, only a message is shown; the selection reset at the end still
			// runs.
			if (listViewActions.SelectedIndex == -1)
			{
				MessageBox.Show(UITextLookupConverter.GetText("ScheduleAction_SelectMsg"), UITextLookupConverter.GetText("ScheduleAction_DeleteTitle"), MessageBoxButton.OK);
			}
			else
			{
				// Matched by ID because the selected item comes from the sorted view rather than
				// from the collection directly.
				foreach (ScheduleAction schAction in _Schedule.ScheduleActions)
				{
					if (schAction.ID == ((ScheduleAction)listViewActions.SelectedItem).ID)
					{
						scheduleActionFormList = schAction;
						break;
					}
				}

				MessageBoxResult _message = MessageBox.Show(UITextLookupConverter.GetText("ScheduleAction_DeleteMsg") + " - " + scheduleActionFormList.Name + "?", UITextLookupConverter.GetText("ScheduleAction_DeleteTitle"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

				if (_message == MessageBoxResult.Yes)
				{
                    // Removal is followed by a re-sort and an interval recompute, the same
                    // sequence that Save and the delay handler use.
                    _Schedule.ScheduleActions.Remove(scheduleActionFormList);
                    listViewActions.ItemsSource = _Schedule.ScheduleActions.OrderBy(sa => sa.ActionDelaySec);
                    UpdateRepeatInterval();
				}
			}

			// Selects the last action, or -1 when none remain, which empties the view panel.
			listViewActions.SelectedIndex = _Schedule.ScheduleActions.Count - 1;
		}

		private void checkExpand_Click(object sender, RoutedEventArgs e)
		{
			if (((CheckBox)sender).IsChecked.IsTrue())
			{
				expander1.IsExpanded = true;
			}
			else
			{
				expander1.IsExpanded = false;
			}
		}

		private void txtDate1_LostFocus(object sender, RoutedEventArgs e)
		{
			// A blank entry is rejected like an unparsable one: a message appears, the text
			// captured at focus is restored, and the border turns red.
			if (!string.IsNullOrEmpty((sender as TextBox).Text.Trim()))
			{
				string _value = (sender as TextBox).Text.Trim();
				DateTime _parsedTime;

				// Parsing uses the current culture, and the parsed value itself is discarded; this
				// handler only checks the text and colours the border.
				if (!DateTime.TryParse(_value, out _parsedTime))
				{
					MessageBox.Show(UITextLookupConverter.GetText("ScheduledAdd_InvalidDate"), UITextLookupConverter.GetText("ScheduleAdd_Invalid_Date"), MessageBoxButton.OK);
                    e.Handled = true;
					(sender as TextBox).Text = _Date1;
					(sender as TextBox).BorderBrush = Brushes.Red;
				}
				else
				{
					(sender as TextBox).BorderBrush = Brushes.Gray;
				}
			}
			else
			{
				MessageBox.Show(UITextLookupConverter.GetText("ScheduleAdd_DateRequired"), UITextLookupConverter.GetText("ScheduleAdd_Required_Field"), MessageBoxButton.OK);
                e.Handled = true;
				(sender as TextBox).Text = _Date1;
				(sender as TextBox).BorderBrush = Brushes.Red;
			}
		}

		/// <summary>
		/// Same checks as txtDate1_LostFocus, restoring from _Date2 instead.
		/// </summary>
		private void txtDate2_LostFocus(object sender, RoutedEventArgs e)
		{
			if (!string.IsNullOrEmpty((sender as TextBox).Text.Trim()))
			{
				string _value = (sender as TextBox).Text.Trim();
				DateTime _parsedTime;

				if (!DateTime.TryParse(_value, out _parsedTime))
				{
                    MessageBox.Show(UITextLookupConverter.GetText("ScheduledAdd_InvalidDate"), UITextLookupConverter.GetText("ScheduleAdd_Invalid_Date"), MessageBoxButton.OK); 
                    e.Handled = true;
					(sender as TextBox).Text = _Date2;
					(sender as TextBox).BorderBrush = Brushes.Red;
				}
				else
				{
					(sender as TextBox).BorderBrush = Brushes.Gray;
				}
			}
			else
			{
                MessageBox.Show(UITextLookupConverter.GetText("ScheduleAdd_DateRequired"), UITextLookupConverter.GetText("ScheduleAdd_Required_Field"), MessageBoxButton.OK); 
                e.Handled = true;
				(sender as TextBox).Text = _Date2;
				(sender as TextBox).BorderBrush = Brushes.Red;
			}
		}

		private void txtDate1_GotFocus(object sender, RoutedEventArgs e)
		{
			// Captures the current text so the LostFocus handler has a value to restore.
			_Date1 = (sender as TextBox).Text.Trim();
		}

		private void txtDate2_GotFocus(object sender, RoutedEventArgs e)
		{
			_Date2 = (sender as TextBox).Text.Trim();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			txtScheduleName.Focus(); 
		}

		private void btnSuggestedVale_Click(object sender, RoutedEventArgs e)
		{
            //This method is no longer in use, the feature moved to btnSugestedValue_Click
			_Schedule.RepeatIntervalSecs = _Schedule.MinRepeatIntervalSecs;
		}
        
		/// <summary>
		/// Checking sets Repeats to -1 and locks the spinner. Unchecking re-enables it at 0, so any
		/// earlier count is lost.
		/// </summary>
		private void Continuous_Click(object sender, RoutedEventArgs e)
		{
            if (((CheckBox)sender).IsChecked == true)
            {
                numRepeat.Value = -1;
                numRepeat.IsEnabled = false;
            }
            else
            {
                numRepeat.IsEnabled = true;
                numRepeat.Value = 0;
            }
		}

		private void control_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			// Enter moves focus to the next control, as Tab does.
			if(e.Key == Key.Return)
				nextTabKey();
		}

		private void radComboBoxActions_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				gridActions.Children.Clear();

				// The selected item's Tag chooses the type. When SelectedIndex is -1, as set by
				// radButtonAdd_Click, the indexer throws, and the empty catch absorbs it, leaving
				// the grid cleared.
				switch (((Telerik.Windows.Controls.RadComboBoxItem)radComboBoxActions.Items[radComboBoxActions.SelectedIndex]).Tag.ToString())
				{
					case "AUDIOFILE":
						// Changing type reuses the same pending action, so values set by an
						// earlier editor stay on it.
						_scheduleAction.ScheduleActionType = ScheduleActionTypes.Playback; 
						_scheduleAction.Name = ScheduleActionTypes.Playback.ToString(); 

                        AddMessagePlaybackControl audiofile = new AddMessagePlaybackControl(_PRILALIO, _scheduleAction, _Schedule.IsEmergency);
						gridActions.Children.Add(audiofile);
						break;
					
					case "INPUT":
						_scheduleAction.ScheduleActionType = ScheduleActionTypes.Input; 
						_scheduleAction.Name = ScheduleActionTypes.Input.ToString(); 

                        AddActionInputControl input = new AddActionInputControl(_PRILALIO, _scheduleAction); 
						gridActions.Children.Add(input);
						break;

					case "VOLUME":
						_scheduleAction.ScheduleActionType = ScheduleActionTypes.Volume; 
						_scheduleAction.Name = ScheduleActionTypes.Volume.ToString(); 

                        AddActionVolumeControl volume = new AddActionVolumeControl(_PRILALIO, _scheduleAction); 
						gridActions.Children.Add(volume);
						break;

					case "CONTROLOUTPUT":
						_scheduleAction.ScheduleActionType = ScheduleActionTypes.ControlOutput; 
						_scheduleAction.Name = ScheduleActionTypes.ControlOutput.ToString();

                        AddActionOutputControl output = new AddActionOutputControl(_PRILALIO, _scheduleAction); 
						gridActions.Children.Add(output);
						break;

                    case "EMRESET":
                        _scheduleAction.ScheduleActionType = ScheduleActionTypes.EMReset;
                        // Unlike the other types, which take the enum name, the reset action gets
                        // a localized name.
                        _scheduleAction.Name = UITextLookupConverter.GetText("ScheduleAddAction_EMReset");

                        AddActionEMReset emreset = new AddActionEMReset(_PRILALIO, _scheduleAction);
                        gridActions.Children.Add(emreset);
                        break;

					default:
						break;
				}
			}
			catch { } 
		}
		/// <summary>
		/// Handles the Click event of the btnCancel control.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Clearing the selection empties the view panel before the add editor is hidden.
			listViewActions.SelectedIndex = -1; 
			gridActions.Children.Clear();
			HideControls();
			pnlActionsOnly.Visibility = Visibility.Collapsed;
            // The discarded pending action is disposed, so a new Add is needed before another
            // save.
            _scheduleAction.Dispose(); 
		}
		/// <summary>
		/// Handles the Click event of the btnSave control.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			//make sure you just add one action 
			if (_Schedule.ScheduleActions.Count(z => z.ActionDelaySec == _scheduleAction.ActionDelaySec) > 0)
			{
				// Delays are the sort key and must be unique: with actions at 0 and 10 s, a new
				// action at 10 s is refused here before validation runs.
				MessageBox.Show(UITextLookupConverter.GetText("ScheduleAdd_Need_Unique_Delay_Time"), UITextLookupConverter.GetText("ScheduleAdd_Delay_Time_Title"), MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}
			// Validate runs a second time inside the branch to obtain the result that the error
			// window displays.
			if (!_scheduleAction.Validate(_Schedule.IsEmergency).IsValid)
			{
				ValidationErrorWindow _ValidationWindow = new ValidationErrorWindow(_scheduleAction.Validate(_Schedule.IsEmergency));
				_ValidationWindow.ShowDialog();
				return;
			}
			else
			{
				// The pending action object itself is stored; the next Add creates a new one
				// rather than changing this one.
				_Schedule.ScheduleActions.Add(_scheduleAction);
				listViewActions.ItemsSource = _Schedule.ScheduleActions.OrderBy(sa => sa.ActionDelaySec);
				listViewActions.SelectedIndex = -1; 
				gridActions.Children.Clear();
				HideControls();
				pnlActionsOnly.Visibility = Visibility.Collapsed;
                UpdateRepeatInterval();
			}

			// Selects the last item of the sorted list, the largest delay, which is not
			// necessarily the action just saved.
			listViewActions.SelectedIndex = _Schedule.ScheduleActions.Count - 1;
		}

		/// <summary>
		/// Moves the Focus on the user about to next tab key    
		/// </summary>
		private void nextTabKey()
		{
            // FocusNavigationDirection.Next follows the same tab order that the Tab key uses.
            TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
            if (keyboardFocus != null)
                keyboardFocus.MoveFocus(request); 
		}

		/// <summary>
		/// Set the control passed in to hidden.
		/// </summary>
		private void HideControls()
		{
			txtActions.Visibility = System.Windows.Visibility.Collapsed;
			radComboBoxActions.Visibility = System.Windows.Visibility.Collapsed;
			btnCancel.Visibility = System.Windows.Visibility.Collapsed;
			btnSaveOrAdd.Visibility = System.Windows.Visibility.Collapsed;
		}
		/// <summary>
		/// Update the ActionRepeatInterval
		/// </summary>
		private void UpdateRepeatInterval()
        {
            // Starts from a 5-second margin. Every action's delay is added, and for playback
            // actions so is the matching file's length, rounded up to whole seconds.
            Int32 _accSecs = 5;

            foreach (ScheduleAction action in _Schedule.ScheduleActions)
            {
                Int32 actionDelay;
                // Goes through the delay's text form; a delay that is not an integer adds nothing,
                // and neither does its audio length.
                if (Int32.TryParse(action.ActionDelaySec.ToString(), out actionDelay))
                {
                    //start with action delay
                    _accSecs = _accSecs + actionDelay;
                    if (action.ScheduleActionType == ScheduleActionTypes.Playback)
                    {
                        //look for audiofile
                        for (int i = 0; i < _PRILALIO.AudioFiles.Count; ++i)
                        {
                            // Matching IDs are searched in both audio files and chimes, and every
                            // match adds its length.
                            if (action.AudioFileID == _PRILALIO.AudioFiles[i].ID)// this is your audiofile 
                            {
                                //get the playback time for that audio file
                                _accSecs = _accSecs + Convert.ToInt32(Math.Ceiling(_PRILALIO.AudioFiles[i].LengthMS / 1000.0));
                            }
                        }

                        //look for chimes
                        for (int i = 0; i < _PRILALIO.Chimes.Count; ++i)
                        {
                            if (action.AudioFileID == _PRILALIO.Chimes[i].ID)// there is your audiofile 
                            {
                                //get the playback time for that audio file 
                                _accSecs = _accSecs + Convert.ToInt32(Math.Ceiling(_PRILALIO.Chimes[i].LengthMS / 1000.0));
                            }
                        }
                    }
                }
            }


            // Splits the total into hours, minutes and seconds; for example, 3725 s gives 1 h, 2
            // min and 5 s.
            _Schedule.MinRepeatIntervalHour = _accSecs / 3600;
            _Schedule.MinRepeatIntervalMinute = (_accSecs % 3600) / 60;
            _Schedule.MinRepeatIntervalSecs = (_accSecs % 3600) % 60;
        }

        private void btnSugestedValue_Click(object sender, RoutedEventArgs e)
        {
            // Copies the computed minimum into the displayed repeat interval when the
            // suggested-value button is pressed.
            _Schedule.DisplayRepeatIntervalHour = _Schedule.MinRepeatIntervalHour;
            _Schedule.DisplayRepeatIntervalMin = _Schedule.MinRepeatIntervalMinute;
            _Schedule.DisplayRepeatIntervalSec = _Schedule.MinRepeatIntervalSecs;
        }

        private void ckbIndefinite_Click(object sender, RoutedEventArgs e)
        {
            // Only enables or disables the end-date inputs; EndDate itself is not changed here.
            if ((sender as CheckBox).IsChecked.Value == true)
            {
                txtDate2.IsEnabled = false;
                datePickerEnd.IsEnabled = false;
            }
            else
            {
                txtDate2.IsEnabled = true;
                datePickerEnd.IsEnabled = true;
            }
        }
		#endregion
	}
}
