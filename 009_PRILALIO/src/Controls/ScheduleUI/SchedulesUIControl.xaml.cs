/*
 * WPF control that lists the schedules of a PRILALIOObject, hiding any named "None", and adds,
 * edits or deletes them through the AddSchedule dialog. Edit and delete work on the master
 * _PRILALIO.Schedules collection, matching the selected list item to its master entry by ID first.
 * After an add or a delete, the list's ItemsSource is replaced by a filtered query over the master
 * collection. Changing the selection pushes the chosen schedule into the ScheduleDetailUI panel,
 * and a visibility change asks each schedule action to refresh its zone list from _PRILALIO.Zones.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using PRILALIO.SystemControl;
using PRILALIO.Base;
using PRILALIO.Converters;
using PRILALIO.Extensions;
using Telerik.Windows.Controls;
using System.Diagnostics;

using System.Xml.Serialization;

namespace PRILALIO.Controls.ScheduleUI
{
    /// <summary>
    /// Interaction logic for SchedulesUIControl.xaml
    /// </summary>
    /// 
    public partial class SchedulesUIControl : UserControl
    {
        /// <summary>
        /// Holds the master Schedules and Zones collections; only the two-argument constructor sets
        /// it, and the parameterless constructor leaves it and _Log unset.
        /// </summary>
        PRILALIOObject _PRILALIO;
        EventLog _Log;
        
        /// <summary>
        /// Filled once at construction and used only as the first ItemsSource; after an add or a
        /// delete the list shows a query over the master collection instead.
        /// </summary>
        ObservableCollection<Schedule> _displaySchedules;

        public SchedulesUIControl()
        {
            _displaySchedules = new ObservableCollection<Schedule>();
            // The theme is set before InitializeComponent, which builds the control's XAML
            // content.
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
        }
        
        public SchedulesUIControl(PRILALIOObject prilalio, EventLog log)
        {
            _displaySchedules = new ObservableCollection<Schedule>();
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            
            _PRILALIO = prilalio;
            _Log = log;
            
			// Schedules named "None" are left out, so a master list [None, A, B] is shown as [A,
			// B].
			foreach (var s in _PRILALIO.Schedules.Where(s => s.Name != "None"))
			{
                _displaySchedules.Add(s);
			}

            lvSchedules.ItemsSource = _displaySchedules;
            // select the last one
            if (_displaySchedules.Count > 0)
            {
                // Selects the last entry, index Count - 1, which is 1 for [A, B].
                lvSchedules.SelectedIndex = _displaySchedules.Count - 1;
            }

        }

        private void radButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // A blank schedule is handed to the dialog; it joins the master collection only when
            // IsTrue accepts the dialog result, and is otherwise disposed.
            Schedule schedTemp = new Schedule("");
            AddSchedule addSched = new AddSchedule(_PRILALIO, schedTemp, "Add");
            addSched.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            bool? bResult = addSched.ShowDialog();

            // if we have an ok result, we add it to our source
            if (bResult.IsTrue())
            {
                _PRILALIO.Schedules.Add(schedTemp);
                // A Where query does not report changes to the list, so ItemsSource is assigned
                // again to make the new schedule appear.
                lvSchedules.ItemsSource = _PRILALIO.Schedules.Where(s => s.Name != "None");
            }
            else
                schedTemp.Dispose();
        }

        private void radButtonEDIT_Click(object sender, RoutedEventArgs e)
        {
            if (lvSchedules.SelectedIndex >= 0)
            {
                int index = 0;
                if (lvSchedules.SelectedIndex >= 0)
                {
                    // because we are witting on master collection instead of the display
                    for (int i = 0; i < _PRILALIO.Schedules.Count; i++)
                    {
                        // Matching by ID maps the display position to the master position: with
                        // [A, B] shown over master [None, A, B], selecting B (display index 1)
                        // gives master index 2.
                        if (_PRILALIO.Schedules[i].ID == ((Schedule)lvSchedules.Items[lvSchedules.SelectedIndex]).ID)
                        {
                            index = i;
                            break;
                        }
                    }
                }
                Schedule schedTemp = _PRILALIO.Schedules[index];
                AddSchedule addSched = new AddSchedule(_PRILALIO, schedTemp, "Edit");
                addSched.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // The dialog result is not checked here, and unlike add and delete, neither
                // ItemsSource nor IsDirty is changed.
                addSched.ShowDialog();

            }
            else
            {
                MessageBox.Show("Please select a schedule.", "Schedule", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void radButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvSchedules.SelectedIndex == -1)
                {
                    MessageBox.Show(UITextLookupConverter.GetText("Schedule_SelectMsg"), UITextLookupConverter.GetText("Schedule_DeleteTitle"), MessageBoxButton.OK);
                }
                else
                {
                    // The prompt joins the localized text, the schedule name and a question mark,
                    // for example "<Schedule_DeleteMsg text> - Weekly?".
                    MessageBoxResult mbResult = MessageBox.Show(UITextLookupConverter.GetText("Schedule_DeleteMsg") + " - " + ((Schedule)lvSchedules.Items[lvSchedules.SelectedIndex]).Name + "?", UITextLookupConverter.GetText("Schedule_DeleteTitle"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    if (mbResult == MessageBoxResult.Yes)
                    {
                        if (lvSchedules.SelectedIndex >= 0)
                        {
                            // because we are witting on master collection instead of the display
                            int index = -1;
                            for (int i = 0; i < _PRILALIO.Schedules.Count; i++)
                            {
                                if (_PRILALIO.Schedules[i].ID == ((Schedule)lvSchedules.Items[lvSchedules.SelectedIndex]).ID)
                                {
                                    index = i;
                                    break;
                                }
                            }

                            // When no master ID matches, index stays -1 and nothing is removed,
                            // but the selection is still cleared and IsDirty is still set.
                            if (index > -1)
                            {
                                _PRILALIO.Schedules.RemoveAt(index);
                                lvSchedules.ItemsSource = _PRILALIO.Schedules.Where(s => s.Name != "None");   
                            }
                        }
                        lvSchedules.SelectedIndex = -1;
                        _PRILALIO.IsDirty = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the delete flow is logged with a message key, the full
                // exception text and the handler name, and is not rethrown.
                _Log.addErrorLogEvent("Log_Error_Removing_Schedule", ex.ToString(), "radButtonDelete");
            }
        }

        private void lvSchedules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any exception raised while updating the detail panel is swallowed.
            try
            {
            // A cleared selection (index -1) clears the schedule shown in the detail panel.
            if (lvSchedules.SelectedIndex > -1)
                ScheduleDetailUI.Schedule = lvSchedules.SelectedItem as Schedule;
            else
                ScheduleDetailUI.Schedule = null;
            }
            catch
            {
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
			// When schedule screen loaded, update 
			foreach (Schedule sched in _PRILALIO.Schedules)
			{
				// The nested try blocks limit the effect of a failure: one failing action skips
				// only that action, and a failure while enumerating a schedule's actions skips
				// only that schedule.
				try
				{
					foreach (ScheduleAction action in sched.ScheduleActions)
					{
						try
						{
							action.updateZoneInfoList(_PRILALIO.Zones);
						}
						catch
						{
						}
					}
				}
				catch
				{
				}
			}
        }
    }
}
