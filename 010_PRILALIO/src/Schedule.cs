/*
 * Holds one recurring schedule's settings and run-time state: a date range, a daily time window,
 * weekday flags, a repeat interval, a timeout, the list of actions, and next/last execution
 * tracking and a cancel flag. Most setters store the value and raise OnPropertyChanged with the
 * property's name only when the value actually changes. Several display properties split a stored
 * count of seconds into hours, minutes and seconds and rebuild it when one part is edited.
 * ValidSchedule checks whether the current moment falls inside the date range, time window and
 * enabled weekdays. Validate checks the configuration against a list of other schedules and
 * returns any error keys it finds.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PRILALIO.Base;


namespace PRILALIO {
    /// <summary>
    /// Runtime serialization of a [Serializable] type works on fields, so the private backing
    /// fields below are what gets stored, including their initial values such as the all-true
    /// weekday flags.
    /// </summary>
    [Serializable]
    public class Schedule : PRILALIOBase {
        /// <summary>
        /// Chains to the named constructor with an empty name, which Validate reports as
        /// Schedule_Name_Is_Required until a real name is set.
        /// </summary>
        public Schedule()
            : this("") {
        }

        public Schedule(string name) {
            this.Name = name;
        }

        #region " DataMembers/Properties "
        private bool _IsDirty;
        public bool IsDirty {
            // The conditional just yields the field's own value.
            get { return (this._IsDirty ? true : false); }
            set {
                if (value != _IsDirty) {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }

        private string _Name;
        public string Name {
            get { return this._Name; }
            set {
                if (value != this._Name) {
                    this._Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        private string _Description;
        public string Description {
            get { return this._Description; }
            set {
                if (value != this._Description) {
                    this._Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        private bool _IsScheduled;
        public bool IsScheduled {
            get { return this._IsScheduled; }
            set {
                if (this._IsScheduled != value) {
                    _IsScheduled = value;
                    OnPropertyChanged("IsScheduled");
                }
            }
        }

        private DateTime _StartDate;
        public DateTime StartDate {
            get { return this._StartDate; }
            set {
                if (value != this._StartDate) {
                    this._StartDate = value;
                    OnPropertyChanged("StartDate");
                }
            }
        }

        /// <summary>
        /// Defaults to DateTime.MaxValue, the marker IsIndefinite tests for, so a new schedule has
        /// no end date.
        /// </summary>
        private DateTime _EndDate = DateTime.MaxValue;
        public DateTime EndDate {
            get { return this._EndDate; }
            set {
                if (value != this._EndDate) {
                    this._EndDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }

        /// <summary>
        /// Derived entirely from EndDate, so it has no backing field of its own.
        /// </summary>
        public bool IsIndefinite {
            get { return (this.EndDate == DateTime.MaxValue); }
            set {
                // Setting true restores the MaxValue marker. Setting false replaces it with
                // today's date at midnight, which still passes the end-date checks today because
                // they compare EndDate with today's midnight using >=.
                if (value == true) {
                    this.EndDate = DateTime.MaxValue;

                }
                else {
                    this.EndDate = System.DateTime.Today;
                }
                // Raised on every set, even when EndDate did not change; the EndDate setter raises
                // its own notification separately.
                OnPropertyChanged("IsIndefinite");
            }
        }

        /// <summary>
        /// No range check is applied to the hour, minute and second parts; they are combined as
        /// hour*3600 + minute*60 + second into seconds since midnight by ValidSchedule and
        /// Validate.
        /// </summary>
        private int _StartHour;
        public int StartHour {
            get { return this._StartHour; }
            set {
                if (value != this._StartHour) {
                    this._StartHour = value;
                    OnPropertyChanged("StartHour");
                }
            }
        }

        private int _StartMinute;
        public int StartMinute {
            get { return this._StartMinute; }
            set {
                if (value != this._StartMinute) {
                    this._StartMinute = value;
                    OnPropertyChanged("StartMinute");
                }
            }
        }

        private int _StartSecond;
        public int StartSecond {
            get { return this._StartSecond; }
            set {
                if (this._StartSecond != value) {
                    this._StartSecond = value;
                    OnPropertyChanged("StartSecond");
                }
            }
        }

        /// <summary>
        /// End time defaults to 23:59:59, which is 86399 seconds, so with the start at 0 the
        /// default window covers the whole day.
        /// </summary>
        private int _EndHour = 23;
        public int EndHour {
            get { return this._EndHour; }
            set {
                if (value != this._EndHour) {
                    this._EndHour = value;
                    OnPropertyChanged("EndHour");
                }
            }
        }

        private int _EndMinute = 59;
        public int EndMinute {
            get { return this._EndMinute; }
            set {
                if (value != this._EndMinute) {
                    this._EndMinute = value;
                    OnPropertyChanged("EndMinute");
                }
            }
        }

        private int _Endsecond = 59;
        public int EndSecond {
            get { return this._Endsecond; }
            set {
                if (this._Endsecond != value) {
                    this._Endsecond = value;
                    OnPropertyChanged("EndSecond");
                }
            }
        }

        /// <summary>
        /// All seven weekday flags default to true; ValidSchedule rejects a day only when its flag
        /// is false.
        /// </summary>
        private bool _Monday = true;
        public bool Monday {
            get { return this._Monday; }
            set {
                if (value != this._Monday) {
                    this._Monday = value;
                    OnPropertyChanged("Monday");
                }
            }
        }

        private bool _Tuesday = true;
        public bool Tuesday {
            get { return this._Tuesday; }
            set {
                if (value != this._Tuesday) {
                    this._Tuesday = value;
                    OnPropertyChanged("Tuesday");
                }
            }
        }

        private bool _Wednesday = true;
        public bool Wednesday {
            get { return this._Wednesday; }
            set {
                if (value != _Wednesday) {
                    _Wednesday = value;
                    OnPropertyChanged("Wednesday");
                }
            }
        }

        private bool _Thursday = true;
        public bool Thursday {
            get { return this._Thursday; }
            set {
                if (value != _Thursday) {
                    _Thursday = value;
                    OnPropertyChanged("Thursday");
                }
            }
        }

        private bool _Friday = true;
        public bool Friday {
            get { return this._Friday; }
            set {
                if (value != this._Friday) {
                    this._Friday = value;
                    OnPropertyChanged("Friday");
                }
            }
        }

        private bool _Saturday = true;
        public bool Saturday {
            get { return this._Saturday; }
            set {
                if (value != this._Saturday) {
                    this._Saturday = value;
                    OnPropertyChanged("Saturday");
                }
            }
        }

        private bool _Sunday = true;
        public bool Sunday {
            get { return this._Sunday; }
            set {
                if (value != this._Sunday) {
                    this._Sunday = value;
                    OnPropertyChanged("Sunday");
                }
            }
        }

        private int _Repeats;
        public int Repeats {
            get { return this._Repeats; }
            set {
                if (value != this._Repeats) {
                    this._Repeats = value;
                    OnPropertyChanged("Repeats");
                }
            }
        }

        private bool _Continuous;
        public bool Continuous {
            get { return this._Continuous; }
            set {
                if (this._Continuous != value) {
                    this._Continuous = value;
                    OnPropertyChanged("Continuous");
                }
            }
        }

        /// <summary>
        /// Default of 5 equals the floor enforced by the setter.
        /// </summary>
        private int _RepeatIntervalSecs = 5;
        public int RepeatIntervalSecs {
            get { return this._RepeatIntervalSecs; }
            set {
                if (value != _RepeatIntervalSecs) {
                    // The floor is applied after the change test, so setting 2 when the value is
                    // 10 stores 5, and setting 2 when it is already 5 still reassigns 5 and raises
                    // the notification.
                    if (value < 5) {
                        value = 5;
                    }
                    this._RepeatIntervalSecs = value;
                    OnPropertyChanged("RepeatIntervalSecs");
                }
            }
        }

        /// <summary>
        /// Splits RepeatIntervalSecs for display; for 3725 seconds the hour part is 3725 / 3600 =
        /// 1.
        /// </summary>
        public int DisplayRepeatIntervalHour {
            get { return this.RepeatIntervalSecs / 3600; }
            set {
                // Rebuilds the total from the new hours plus the current minute and second parts.
                // When the interval is 3600 and hours is set to 0, the total becomes 0 and the
                // floor raises it to 5, so the seconds part changes too, which is why the seconds
                // notification follows.
                this.RepeatIntervalSecs = ((value) * 3600 + (this.DisplayRepeatIntervalMin) * 60 + this.DisplayRepeatIntervalSec);
                OnPropertyChanged("DisplayRepeatIntervalHour");
                OnPropertyChanged("DisplayRepeatIntervalSec");
            }
        }

        public int DisplayRepeatIntervalMin {
            // For 3725 seconds: 3725 % 3600 = 125, then 125 / 60 = 2 minutes.
            get { return ((this.RepeatIntervalSecs % 3600) / 60); }
            set {
                this.RepeatIntervalSecs = ((this.DisplayRepeatIntervalHour) * 3600 + (value) * 60 + (this.DisplayRepeatIntervalSec));
                OnPropertyChanged("DisplayRepeatIntervalMin");
                OnPropertyChanged("DisplayRepeatIntervalSec");
            }
        }

        public int DisplayRepeatIntervalSec {
            // For 3725 seconds: 125 % 60 = 5 seconds; together with the parts above, 1 h 2 min 5
            // s.
            get { return ((this.RepeatIntervalSecs % 3600) % 60); }
            set {
                // Any seconds value is accepted; 90 seconds simply adds 90 to the total, and later
                // reads show it carried into minutes.
                this.RepeatIntervalSecs = ((this.DisplayRepeatIntervalHour) * 3600 + (this.DisplayRepeatIntervalMin) * 60 + (value));
                OnPropertyChanged("DisplayRepeatIntervalSec");
            }
        }

        /// <summary>
        /// The three minimum-interval values are stored independently of each other and of
        /// RepeatIntervalSecs; the floor in RepeatIntervalSecs is the literal 5, not these values.
        /// </summary>
        private int _MinRepeatIntervalHour;
        public int MinRepeatIntervalHour {
            get { return this._MinRepeatIntervalHour; }
            set {
                if (this._MinRepeatIntervalHour != value) {
                    this._MinRepeatIntervalHour = value;
                    OnPropertyChanged("MinRepeatIntervalHour");
                }
            }
        }

        private int _MinRepeatIntervalMinute;
        public int MinRepeatIntervalMinute {
            get { return this._MinRepeatIntervalMinute; }
            set {
                if (this._MinRepeatIntervalMinute != value) {
                    this._MinRepeatIntervalMinute = value;
                    OnPropertyChanged("MinRepeatIntervalMinute");
                }
            }
        }

        private int _MinRepeatIntervalSecs = 5;
        public int MinRepeatIntervalSecs {
            get { return this._MinRepeatIntervalSecs; }
            set {
                if (this._MinRepeatIntervalSecs != value) {
                    this._MinRepeatIntervalSecs = value;
                    OnPropertyChanged("MinRepeatIntervalSecs");
                }
            }
        }

        /// <summary>
        /// The setter swaps in a different collection instance. Validate counts and iterates
        /// whichever instance is current.
        /// </summary>
        private ObservableCollection<ScheduleAction> _ScheduleActions = new ObservableCollection<ScheduleAction>();
        public ObservableCollection<ScheduleAction> ScheduleActions {
            get { return this._ScheduleActions; }
            set {
                if (value != this._ScheduleActions) {
                    this._ScheduleActions = value;
                    OnPropertyChanged("ScheduleActions");
                }
            }
        }

        #region " Special Properties"
        /// <summary>
        /// Returns the same instance, not a copy, so changes made through Values affect this
        /// schedule.
        /// </summary>
        public Schedule Values {
            get { return this; }
        }
        #endregion

        /// <summary>
        /// Defaults to 5 * 60 = 300 seconds.
        /// </summary>
        private int _Timeout = 5 * 60;
        /// <summary>
        /// Time allowed to execute the schedule in seconds
        /// </summary>
        public int Timeout {
            get { return this._Timeout; }
            set {
                if (value != this._Timeout) {
                    this._Timeout = value;
                    OnPropertyChanged("Timeout");
                }
            }
        }

        public int DisplayRetryHour {
            // Same split as the repeat-interval display properties but over Timeout; 300 seconds
            // gives 0 h here, 5 min and 0 s below.
            get { return this.Timeout / 3600; }
            set {
                // Unlike RepeatIntervalSecs, Timeout has no floor, so all three parts set to 0
                // store a timeout of 0.
                this.Timeout = ((value) * 3600 + (this.DisplayRetryMin) * 60 + this.DisplayRetrySec);
                OnPropertyChanged("DisplayRetryHour");
            }
        }

        public int DisplayRetryMin {
            get { return ((this.Timeout % 3600) / 60); }
            set {
                this.Timeout = ((this.DisplayRetryHour) * 3600 + (value) * 60 + (this.DisplayRetrySec));
                OnPropertyChanged("DisplayRetryMin");
            }
        }

        public int DisplayRetrySec {
            get { return ((this.Timeout % 3600) % 60); }
            set {
                this.Timeout = ((this.DisplayRetryHour) * 3600 + (this.DisplayRetryMin) * 60 + (value));
                OnPropertyChanged("DisplayRetrySec");
            }
        }

        private bool _IsEmergency;
        public bool IsEmergency {
            get { return this._IsEmergency; }
            set {
                if (value != this._IsEmergency) {
                    this._IsEmergency = value;
                    OnPropertyChanged("IsEmergency");
                }
            }
        }

        /// <summary>
        /// new DateTime() is DateTime.MinValue, so a schedule that has never run reports that value
        /// for NextExec, LastExec and LastDailyRest.
        /// </summary>
        private System.DateTime _NextExec = new System.DateTime();
        /// <summary>
        /// Next schedule exec date/time
        /// </summary>
        public System.DateTime NextExec {
            get { return this._NextExec; }
            set {
                if (value != this._NextExec) {
                    this._NextExec = value;
                    OnPropertyChanged("NextExec");
                }
            }
        }

        private System.DateTime _LastExec = new System.DateTime();
        /// <summary>
        /// Most recent execution date/time
        /// </summary>
        public System.DateTime LastExec {
            get { return this._LastExec; }
            set {
                if (value != this._LastExec) {
                    this._LastExec = value;
                    OnPropertyChanged("LastExec");
                }
            }
        }

        private int _ExecCount;
        /// <summary>
        /// Execution count
        /// </summary>
        public int ExecCount {
            get { return this._ExecCount; }
            set {
                if (value != this._ExecCount) {
                    this._ExecCount = value;
                    OnPropertyChanged("ExecCount");
                }
            }
        }

        private System.DateTime _LastDailyRest = new System.DateTime();
        /// <summary>
        /// Last execution of a Daily Rest action - midnight
        /// </summary>
        public System.DateTime LastDailyRest {
            get { return this._LastDailyRest; }
            set {
                if (value != this._LastDailyRest) {
                    this._LastDailyRest = value;
                    OnPropertyChanged("LastDailyRest");
                }
            }
        }

        private bool _IsCancelled;
        /// <summary>
        /// Flag used to cancel a waiting schedule
        /// </summary>
        public bool IsCancelled {
            get { return this._IsCancelled; }
            set {
                if (value != this._IsCancelled) {
                    this._IsCancelled = value;
                    OnPropertyChanged("IsCancelled");
                }
            }
        }

        #endregion

        #region " Methods "
        /// <summary>
        /// Runs three checks in order (date range, daily time window, weekday flag), and each later
        /// check runs only while the result is still true. Every check reads DateTime.Now, so the
        /// answer depends on the local clock at the moment of the call.
        /// </summary>
        public bool ValidSchedule() {
            // Is the schedule valid
            bool isvalid = false;

            // Date Valid
            if (DateTime.Compare(DateTime.Now.Date, this.StartDate) >= 0) {
                // EndDate is compared with today's midnight, so any EndDate from today onward
                // passes, and the MaxValue marker always passes.
                if (DateTime.Compare(this.EndDate, System.DateTime.Now.Date) >= 0) {
                    isvalid = true;
                }
                else {
                    isvalid = false;
                }
            }
            else {
                isvalid = false;
            }

            // Time Valid
            if (isvalid) {
                // Example: start 08:30:00 gives 8*3600 + 30*60 + 0 = 30600. The window is
                // inclusive at both ends and cannot wrap past midnight, so when start is later
                // than end no time of day passes.
                int startsec = ((this.StartHour) * 3600 + (this.StartMinute) * 60 + this.StartSecond);
                int endsec = ((this.EndHour) * 3600 + (this.EndMinute) * 60 + this.EndSecond);
                int cursec = (System.DateTime.Now.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second);
                if ((cursec >= startsec) && (cursec <= endsec)) {
                    isvalid = true;
                }
                else {
                    isvalid = false;
                }
            }

            if (isvalid) {
                // The switch covers all seven DayOfWeek values; a day passes unless its own flag
                // is false.
                switch (DateTime.Now.DayOfWeek) {
                    case DayOfWeek.Sunday:
                        if (!this.Sunday) {
                            isvalid = false;
                        }
                        break;
                    case DayOfWeek.Monday:
                        if (!this.Monday) {
                            isvalid = false;
                        }
                        break;
                    case DayOfWeek.Tuesday:
                        if (!this.Tuesday) {
                            isvalid = false;
                        }
                        break;
                    case DayOfWeek.Wednesday:
                        if (!this.Wednesday) {
                            isvalid = false;
                        }
                        break;
                    case DayOfWeek.Thursday:
                        if (!this.Thursday) {
                            isvalid = false;
                        }
                        break;
                    case DayOfWeek.Friday:
                        if (!this.Friday) {
                            isvalid = false;
                        }
                        break;
                    case DayOfWeek.Saturday:
                        if (!this.Saturday) {
                            isvalid = false;
                        }
                        break;
                }
            }

            return isvalid;
        }

        /// <summary>
        /// Collects every failing rule, not just the first, adding error keys and setting IsValid
        /// to false. Mode selects the uniqueness check: "Add" treats any name match as a duplicate,
        /// "Edit" ignores the entry with this schedule's ID, and any other mode skips both the
        /// name-uniqueness and the at-least-one-action checks.
        /// </summary>
        public Validation Validate(ObservableCollection<Schedule> schedules, string Mode) {
            Validation validation = new Validation();
            if (String.IsNullOrEmpty(this.Name)) {
                validation.IsValid = false;
                validation.Errors.Add("Schedule_Name_Is_Required");
            }

            if (Mode == "Add") {
                // Case-insensitive name match via ToUpper. This schedule is assumed not to be in
                // the list yet, so any match is a duplicate. A null name matches nothing.
                if (this.Name != null && schedules.Count(z => z.Name != null && z.Name.ToUpper() == this.Name.ToUpper()) != 0) {
                    validation.IsValid = false;
                    validation.Errors.Add("Schedule_Need_Unique_Schedule_Name");
                }
                if (this.ScheduleActions.Count == 0) {
                    validation.IsValid = false;
                    validation.Errors.Add("Schedule_Need_At_Least_One_Action");
                }

            }
            else if (Mode == "Edit") {
                // A match counts only when the IDs differ, so an edited schedule found in the list
                // under its own ID is not reported as a duplicate of itself. Case is ignored
                // through ToUpper, as in the Add branch.
                if (this.Name != null && schedules.Count(z => z.Name != null && z.Name.ToUpper() == this.Name.ToUpper() && z.ID != this.ID) != 0) {
                    // can't have the same name but different ID
                    validation.IsValid = false;
                    validation.Errors.Add("Schedule_Need_Unique_Schedule_Name");
                }
                if (this.ScheduleActions.Count == 0) {
                    validation.IsValid = false;
                    validation.Errors.Add("Schedule_Need_At_Least_One_Action");
                }

            }
            // The date range is checked only for scheduled entries, with the same
            // today-at-midnight comparison ValidSchedule uses. It reads the backing field
            // directly, which holds the same value the IsScheduled getter returns.
            if (this._IsScheduled) {
                if (DateTime.Compare(DateTime.Now.Date, this.StartDate) < 0 || DateTime.Compare(this.EndDate, DateTime.Now.Date) < 0) {
                    validation.IsValid = false;
                    validation.Errors.Add("Schedule_Invalid_Date_Time");
                }
            }
            int startsec = ((this.StartHour) * 3600 + (this.StartMinute) * 60 + this.StartSecond);
            int endsec = ((this.EndHour) * 3600 + (this.EndMinute) * 60 + this.EndSecond);
            // Adds the same Schedule_Invalid_Date_Time key as the date check, so a schedule that
            // fails both gets the key twice. Start equal to end is allowed.
            if ((startsec) > (endsec)) {
                validation.IsValid = false;
                validation.Errors.Add("Schedule_Invalid_Date_Time");
            }

            // Each action is checked against the whole list for a shared ActionDelaySec. On the
            // first duplicate, the error is added once and the loop stops, so that action and all
            // after it skip their own Validate. For delays 0, 10, 10, the first action is
            // validated and the second triggers the error and the break.
            foreach (ScheduleAction item in this.ScheduleActions) {
                if (this.ScheduleActions.Count(z => z.ActionDelaySec == item.ActionDelaySec) > 1) {
                    // multiple actions with the same relative delay time
                    validation.IsValid = false;
                    validation.Errors.Add("Schedule_Delay_Time_Unique_Error");
                    break;
                }
                // Each action is validated with this schedule's IsEmergency flag. Its error keys
                // are copied into this result, so the returned list can hold keys from several
                // actions.
                Validation val = item.Validate(this.IsEmergency);
                if (!val.IsValid) {
                    validation.IsValid = false;
                    foreach (string s in val.Errors) {
                        validation.Errors.Add(s);
                    }
                }
            }

            return validation;
        }

        #endregion
    }
}
