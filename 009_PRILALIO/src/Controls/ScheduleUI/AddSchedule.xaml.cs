/*
 * Runs a modal dialog that adds or edits a schedule. The dialog hosts an AddScheduleControl that
 * changes the caller's Schedule object directly. The constructor first takes a snapshot of that
 * schedule, including a rebuilt list of its actions. Cancel writes the snapshot back over the live
 * object and closes. Save validates the live object against the other schedules and keeps the
 * edits only if validation passes.
 */
using PRILALIO;
using System;
using System.Windows;
using System.Windows.Controls;
using PRILALIO.Converters;
using Telerik.Windows.Controls;

namespace PRILALIO.Controls.ScheduleUI
{
    public partial class AddSchedule : Window
    {
        /// <summary>
        /// Root object whose Schedules collection is passed to Validate, so the schedule is checked
        /// against the others.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        /// <summary>
        /// The caller's schedule. The hosted control edits this object in place, so changes are
        /// visible to the caller before Save or Cancel.
        /// </summary>
        private Schedule _Schedule;
        /// <summary>
        /// Selects the title, the button text and the validation context. The constructor compares
        /// it with "Edit" exactly, while Save compares it without regard to case.
        /// </summary>
        private String _Mode;
        /// <summary>
        /// Holds the state the schedule had when the dialog opened. Only Cancel reads it, to undo
        /// edits made in place.
        /// </summary>
        private Schedule _tempSchedule = new Schedule();
   


        /// <summary>
        /// Leaves every schedule field unset, so the Save and Cancel handlers depend on the
        /// three-argument constructor having been used.
        /// </summary>
        public AddSchedule()
        {
            // Set before InitializeComponent so the controls built from XAML take the theme. It is
            // an application-wide setting, not one for this window alone.
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
        }

        public AddSchedule(PRILALIOObject prilalio,Schedule schedule, String mode)
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new SummerTheme();

            InitializeComponent();

            _PRILALIO = prilalio;
            _Schedule = schedule;
            _Mode = mode;


            // Any mode other than "Edit", for example "Add", gets the add title and an "Add"
            // button.
            if (_Mode == "Edit")
            {


                this.Title = UITextLookupConverter.GetText("ScheduleAdd_Edit_Title");
                this.buttonSave.Content = UITextLookupConverter.GetText("Save");
            }

            else
            {
                this.Title = UITextLookupConverter.GetText("ScheduleAdd_Title");
                this.buttonSave.Content = UITextLookupConverter.GetText("Add");


            }

            // Takes the snapshot field by field before the hosted control can change anything.
            _tempSchedule.ID = _Schedule.ID;
            _tempSchedule.Name = _Schedule.Name;
            _tempSchedule.Description = _Schedule.Description;
            _tempSchedule.IsScheduled = _Schedule.IsScheduled;
            _tempSchedule.IsEmergency = _Schedule.IsEmergency;
            _tempSchedule.StartDate = _Schedule.StartDate;
            _tempSchedule.EndDate = _Schedule.EndDate;
            _tempSchedule.StartHour = _Schedule.StartHour;
            _tempSchedule.StartMinute = _Schedule.StartMinute;
            _tempSchedule.EndHour = _Schedule.EndHour;
            _tempSchedule.EndMinute = _Schedule.EndMinute;
            _tempSchedule.Sunday = _Schedule.Sunday;
            _tempSchedule.Monday = _Schedule.Monday;
            _tempSchedule.Tuesday = _Schedule.Tuesday;
            _tempSchedule.Wednesday = _Schedule.Wednesday;
            _tempSchedule.Thursday = _Schedule.Thursday;
            _tempSchedule.Friday = _Schedule.Friday;
            _tempSchedule.Saturday = _Schedule.Saturday;
            _tempSchedule.Repeats = _Schedule.Repeats;
            _tempSchedule.RepeatIntervalSecs = _Schedule.RepeatIntervalSecs;
            _tempSchedule.MinRepeatIntervalHour = _Schedule.MinRepeatIntervalHour;
            _tempSchedule.MinRepeatIntervalMinute = _Schedule.MinRepeatIntervalMinute;
            _tempSchedule.MinRepeatIntervalSecs = _Schedule.MinRepeatIntervalSecs;
            _tempSchedule.ScheduleActions.Clear();


            // Each action is rebuilt as a new object, so later edits to the live actions do not
            // reach the snapshot. AudioInputs, ControlOutputs and AudioFiles are assigned directly
            // rather than rebuilt, so the snapshot is only as separate as those values are.
            foreach (ScheduleAction action in _Schedule.ScheduleActions)
            {
                var _action = new ScheduleAction();

                _action.Name = action.Name;
                _action.ScheduleActionType = action.ScheduleActionType;
                _action.AudioFileID = action.AudioFileID;
                _action.AudioInputID = action.AudioInputID;
                _action.ControlOutputID = action.ControlOutputID;
                _action.VolumeAdjustment = action.VolumeAdjustment;
                _action.AudioInputs = action.AudioInputs;
                _action.ControlOutputs = action.ControlOutputs;
                _action.ControlOutputState = action.ControlOutputState;
                _action.AudioFiles = action.AudioFiles;
                _action.TextInfo = action.TextInfo;
                _action.ActionDelaySec = action.ActionDelaySec;

                // Zone IDs and zone info entries are copied item by item into fresh lists, so
                // toggling a zone's IsSelected in the dialog leaves the snapshot unchanged.
                foreach (Guid zone in action.ZoneList)
                {
                    _action.ZoneList.Add(zone);
                }

                foreach (ScheduleAction.ZoneInfo info in action.ZoneInfoList)
                {
                    var zoneInfo = new ScheduleAction.ZoneInfo();
                    zoneInfo.Name = info.Name;
                    zoneInfo.ZoneID = info.ZoneID;
                    zoneInfo.IsSelected = info.IsSelected;

                    _action.ZoneInfoList.Add(zoneInfo);
                }

  
                _tempSchedule.ScheduleActions.Add(_action);
            }








            // The control receives the live schedule, not the snapshot. This is why Cancel has to
            // restore fields rather than simply discard a copy.
            AddScheduleControl addScheduleControl = new AddScheduleControl(_PRILALIO,_Schedule,_Mode);
            this.gridAddScheduleControl.Children.Add(addScheduleControl);
        }

        /// <summary>
        /// Undoes every edit the hosted control made by copying the snapshot back into the live
        /// schedule, then closes with a false result.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
         


            this.DialogResult = false;
            _Schedule.Name = _tempSchedule.Name;
            _Schedule.Description = _tempSchedule.Description;
            _Schedule.IsScheduled = _tempSchedule.IsScheduled;
            _Schedule.IsEmergency = _tempSchedule.IsEmergency;
            _Schedule.StartDate = _tempSchedule.StartDate;
            _Schedule.EndDate = _tempSchedule.EndDate;
            _Schedule.StartHour = _tempSchedule.StartHour;
            _Schedule.StartMinute = _tempSchedule.StartMinute;
            _Schedule.EndHour = _tempSchedule.EndHour;
            _Schedule.EndMinute = _tempSchedule.EndMinute;
            _Schedule.Sunday = _tempSchedule.Sunday;
            _Schedule.Monday = _tempSchedule.Monday;
            _Schedule.Tuesday = _tempSchedule.Tuesday;
            _Schedule.Wednesday = _tempSchedule.Wednesday;
            _Schedule.Thursday = _tempSchedule.Thursday;
            _Schedule.Friday = _tempSchedule.Friday;
            _Schedule.Saturday = _tempSchedule.Saturday;
            _Schedule.Repeats = _tempSchedule.Repeats;
            _Schedule.RepeatIntervalSecs = _tempSchedule.RepeatIntervalSecs;
            _Schedule.MinRepeatIntervalHour = _tempSchedule.MinRepeatIntervalHour;
            _Schedule.MinRepeatIntervalMinute = _tempSchedule.MinRepeatIntervalMinute;
            _Schedule.MinRepeatIntervalSecs = _tempSchedule.MinRepeatIntervalSecs;
            // The live action list is emptied and refilled with new objects built from the
            // snapshot, so the snapshot itself is never handed to the caller.
            _Schedule.ScheduleActions.Clear();


            foreach (ScheduleAction action in _tempSchedule.ScheduleActions)
            {
                var _action = new ScheduleAction();

                _action.Name = action.Name;
                _action.ScheduleActionType = action.ScheduleActionType;
                _action.AudioFileID = action.AudioFileID;
                _action.AudioInputID = action.AudioInputID;
                _action.ControlOutputID = action.ControlOutputID;
                _action.VolumeAdjustment = action.VolumeAdjustment;
                _action.AudioInputs = action.AudioInputs;
                _action.ControlOutputs = action.ControlOutputs;
                _action.ControlOutputState = action.ControlOutputState;
                _action.AudioFiles = action.AudioFiles;
                _action.TextInfo = action.TextInfo;
                _action.ActionDelaySec = action.ActionDelaySec;

                _action.ZoneList.Clear();

                foreach (Guid zone in action.ZoneList)
                {
                    _action.ZoneList.Add(zone);
                }

                foreach (ScheduleAction.ZoneInfo info in action.ZoneInfoList)
                {
                    var zoneInfo = new ScheduleAction.ZoneInfo();
                    zoneInfo.Name = info.Name;
                    zoneInfo.ZoneID = info.ZoneID;
                    zoneInfo.IsSelected = info.IsSelected;

                    _action.ZoneInfoList.Add(zoneInfo);
                }


                _Schedule.ScheduleActions.Add(_action);
            }






            this.Close();

        }

        /// <summary>
        /// Validates the live schedule. If it is valid, marks it dirty and closes with a true
        /// result. If not, it shows the errors and leaves the dialog open so the user can correct
        /// them.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {



            // The comparison ignores case: "edit" or "EDIT" take the edit branch, and any other
            // value is validated as an add.
            if (_Mode.ToUpper() != "EDIT")
            {

                // Validate runs once to test the result and again to build the result shown in the
                // error window.
                if (!_Schedule.Validate(_PRILALIO.Schedules, "Add").IsValid)
                {
                    ValidationErrorWindow errorWindow = new ValidationErrorWindow(_Schedule.Validate(_PRILALIO.Schedules, "Add"));
                    errorWindow.ShowDialog();

                }
                else
                {

          
                    this.DialogResult = true;
                    // Marks the schedule as changed, so callers can tell it needs saving. No
                    // restore happens, so the in-place edits stay.
                    _Schedule.IsDirty = true;
                    this.Close();
                }

            }
            else
            {
                if (!_Schedule.Validate(_PRILALIO.Schedules, "Edit").IsValid)
                {
                    ValidationErrorWindow errorWindow = new ValidationErrorWindow(_Schedule.Validate(_PRILALIO.Schedules, "Edit"));
                    errorWindow.ShowDialog();

                }
                else
                {

          
                    this.DialogResult = true;
                    _Schedule.IsDirty = true;
                    this.Close();

                }

            }





    



        }
    }
}
