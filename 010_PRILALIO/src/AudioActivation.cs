/*
 * Holds the settings of one configurable audio action: a function type, the zone, message,
 * schedule, audio input or control output it refers to, and volume steps. Its properties raise
 * change notifications for data binding. Most setters mark the object dirty when a value changes,
 * and the dirty state also counts the per-zone entries in the zone list. updateZoneInfoList keeps
 * that list in step with the system's zones, and the Guid list, border color and selected zone are
 * derived from it on demand. Validate checks that the field required by the chosen function type
 * is filled in.
 */
namespace PRILALIO
{
    using PRILALIO.Base;
    using PRILALIO.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Value properties follow one pattern: a setter does nothing when the value is unchanged;
    /// otherwise it stores the value, sets IsDirty and raises PropertyChanged with the property's
    /// name. Assigning the same value again therefore leaves the dirty flag untouched.
    /// </summary>
    [Serializable]
    public class AudioActivation : PRILALIOBase
    {
        #region Members

        /// <summary>
        /// This flag covers only this object's own fields. The IsDirty property also looks at the
        /// zone entries, so read the property rather than this field to learn whether anything
        /// changed.
        /// </summary>
        bool _IsDirty;
        string _Name;
        string _Description;
        PSFunctions _Type;

        /// <summary>
        /// This is the cache behind ZoneList. Its contents are replaced from _ZoneInfoList on every
        /// read of that property, so nothing else should fill it.
        /// </summary>
        ObservableCollection<Guid> _ZoneList = new ObservableCollection<Guid>();
        /// <summary>
        /// These are the per-zone entries (ID, name, selection, dirty flag). ZoneList,
        /// ZoneBorderColor, SelectedZone, IsDirty and the Zone check in Validate are all computed
        /// from this list.
        /// </summary>
        ObservableCollection<ScheduleAction.ZoneInfo> _ZoneInfoList = new ObservableCollection<ScheduleAction.ZoneInfo>();
        bool _IsAllZonesSelected;
        int _SelectedIndexZone;
        Guid _EmergencyMessageID;
        Guid _MessageID;
        Guid _AudioInputID;
        Guid _ScheduleID;
        Guid _SelectedZone;
        Guid _ControlOutputID;
        bool _ControlValue = true;
        /// <summary>
        /// Defaults of 1 keep a new action valid for the VolumeUp and VolumeDown types, since
        /// Validate rejects a step of 0.
        /// </summary>
        int _VolumeUp = 1;
        int _VolumeDown = 1;

        #endregion
    
        #region Properties

        public bool IsDirty
        {
            get
            {
                // Returns true when this object's own flag is set or any zone entry is dirty. An
                // edit inside one ZoneInfo therefore counts as a change to the whole action
                // without touching _IsDirty.
                if (_IsDirty) return true;
                else foreach (ScheduleAction.ZoneInfo zone in _ZoneInfoList) if (zone.IsDirty) return true;
                return false;
            }
            set
            {
                // Clearing the flag also clears every zone entry's flag, because otherwise the
                // getter would still return true. Setting it to true marks only this object.
                if (!value)
                {
                    foreach (ScheduleAction.ZoneInfo zone in _ZoneInfoList)
                    {
                        zone.IsDirty = false;
                    }
                }
                // The notification fires only when the object's own flag flips. Clearing dirty
                // zone entries while _IsDirty is already false raises no IsDirty change.
                if (value != _IsDirty)
                {
                    _IsDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }


        public string Name
        {
            get { return _Name; }
            set
            {
                if (value != _Name)
                {
                    _Name = value;
                    IsDirty = true;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string Description
        {
            get { return _Description; }
            set
            {
                if (value != _Description)
                {
                    _Description = value;
                    IsDirty = true;
                    OnPropertyChanged("Description");
                }
            }
        }

        public PSFunctions Type
        {
            get { return _Type; }
            set
            {
                if (value != _Type)
                {
                    _Type = value;
                    IsDirty = true;
                    OnPropertyChanged("Type");
                }
            }
        }

        public bool IsAllZonesSelected
        {
            get { return _IsAllZonesSelected; }
            set
            {
                if (_IsAllZonesSelected != value)
                {
                    _IsAllZonesSelected = value;
                    // The new state is pushed to every zone entry, so turning it off deselects all
                    // zones, including ones selected individually. ZoneBorderColor is raised as
                    // well because it depends on those selections.
                    if (value)
                    {
                        foreach (ScheduleAction.ZoneInfo zone in ZoneInfoList)
                        {
                            zone.IsSelected = true;
                        }
                    }
                    else
                    {
                        foreach (ScheduleAction.ZoneInfo zone in ZoneInfoList)
                        {
                            zone.IsSelected = false;
                        }
                    }
                    IsDirty = true;
                    OnPropertyChanged("IsAllZonesSelected");
                    OnPropertyChanged("ZoneBorderColor");
                }
            }
        }

        public int SelectedIndexZone
        {
            get { return _SelectedIndexZone; }
            set
            {
                if (_SelectedIndexZone != value)
                {
                    // Only the index is stored here, and no zone selection changes.
                    // ZoneBorderColor is still raised so bound views re-read it.
                    _SelectedIndexZone = value;
                    IsDirty = true;
                    OnPropertyChanged("SelectedIndexZone");
                    OnPropertyChanged("ZoneBorderColor");
                }
            }
        }

        public string ZoneBorderColor
        {
            get
            {
                // The result is Red when no zone entry is selected, including when the list is
                // empty, and Black as soon as one is. For example, three zones with only the
                // second selected give Black.
                string retVal = "Red";

                foreach (ScheduleAction.ZoneInfo zen in ZoneInfoList)
                {
                    if (zen.IsSelected)
                    {
                        retVal = "Black";
                    }
                }

                return retVal;
            }
        }

        public ObservableCollection<Guid> ZoneList
        {
            get
            {
                // The same collection instance is cleared and refilled on each read. A bound view
                // therefore sees a reset followed by adds rather than a new object, and the order
                // follows _ZoneInfoList.
                _ZoneList.Clear();
                foreach (ScheduleAction.ZoneInfo zone in _ZoneInfoList)
                {
                    _ZoneList.Add(zone.ZoneID);
                }
                return _ZoneList;
            }
        }

        public ObservableCollection<ScheduleAction.ZoneInfo> ZoneInfoList
        {
            get { return _ZoneInfoList; }
            set 
            {
                // Replacing the list does not set IsDirty. It only raises notifications for the
                // properties derived from the list, DetailText among them.
                if (value != _ZoneInfoList)
                {
                    _ZoneInfoList = value;
                    OnPropertyChanged("ZoneInfoList");
                    OnPropertyChanged("ZoneList");
                    OnPropertyChanged("DetailText");
                    OnPropertyChanged("ZoneBorderColor");
                }
            }
        }

        public Guid EmergencyMessageID
        {
            get { return _EmergencyMessageID; }
            set
            {
                if (value != _EmergencyMessageID)
                {
                    _EmergencyMessageID = value;
                    IsDirty = true;
                    OnPropertyChanged("EmergencyMessageID");
                }
            }
        }

        public Guid MessageID
        {
            get { return _MessageID; }
            set
            {
                if (value != _MessageID)
                {
                    _MessageID = value;
                    IsDirty = true;
                    OnPropertyChanged("MessageID");
                }
            }
        }

        public Guid AudioInputID
        {
            get { return _AudioInputID; }
            set
            {
                if (value != _AudioInputID)
                {
                    _AudioInputID = value;
                    IsDirty = true;
                    OnPropertyChanged("AudioInputID");
                }
            }
        }

        public Guid ScheduleID
        {
            get { return _ScheduleID; }
            set
            {
                if (_ScheduleID != value)
                {
                    _ScheduleID = value;
                    IsDirty = true;
                    OnPropertyChanged("ScheduleID");
                }
            }
        }

        public Guid SelectedZone
        {
            get
            {
                return _SelectedZone;
            }
            set
            {
                // The incoming value is never stored; the setter always recomputes the field from
                // the zone list, so after it runs the field holds the ZoneID of the last selected
                // zone, or Guid.Empty when none is selected.
                _SelectedZone = Guid.Empty;
                // Because the field was just reset, passing Guid.Empty skips both the scan and the
                // notification and leaves the field empty. Any other value triggers the recompute.
                if (_SelectedZone != value)
                {
                    foreach (ScheduleAction.ZoneInfo zone in _ZoneInfoList)
                    {
                        if (zone.IsSelected)
                        {
                            _SelectedZone = zone.ZoneID;
                        }
                    }
                    OnPropertyChanged("SelectedZone");
                }
            }
        }

        public Guid ControlOutputID
        {
            get { return _ControlOutputID; }
            set
            {
                if (value != _ControlOutputID)
                {
                    _ControlOutputID = value;
                    IsDirty = true;
                    OnPropertyChanged("ControlOutputID");
                }
            }
        }

        public bool ControlValue
        {
            get { return _ControlValue; }
            set
            {
                if (value != _ControlValue)
                {
                    _ControlValue = value;
                    IsDirty = true;
                    OnPropertyChanged("ControlValue");
                }
            }
        }

        public int VolumeUp
        {
            get { return _VolumeUp; }
            set
            {
                if (_VolumeUp != value)
                {
                    _VolumeUp = value;
                    IsDirty = true;
                    OnPropertyChanged("VolumeUp");
                }
            }
        }

        public int VolumeDown
        {
            get { return _VolumeDown; }
            set
            {
                if (_VolumeDown != value)
                {
                    _VolumeDown = value;
                    IsDirty = true;
                    OnPropertyChanged("VolumeDown");
                }
            }
        }

        #endregion
    
        #region Methods

        /// <summary>
        /// Reconciles the zone entries with the given zones, matched by ID. Existing entries keep
        /// their selection and get the current name, missing zones are appended, and entries whose
        /// zone is gone are removed. For entries A,B and zones B,C, the list ends as B,C with B
        /// renamed. A repeated ID in zones adds only one entry, since the later pass finds the
        /// entry just added. This method does not assign IsDirty itself.
        /// </summary>
        public void updateZoneInfoList(ObservableCollection<Zone> zones)
        {
            bool found = false;

            //Find & Add new zones
            foreach (Zone zn in zones)
            {
                found = false;
                // The inner loop has no break, so every entry with a matching ID receives the new
                // name.
                foreach (ScheduleAction.ZoneInfo zi in _ZoneInfoList)
                {
                    if (zi.ZoneID == zn.ID)
                    {
                        found = true;
                        //Update name, in case it changed
                        zi.Name = zn.Name;
                    }
                }

                if (!found)
                {
                    ScheduleAction.ZoneInfo tmp = new ScheduleAction.ZoneInfo();
                    tmp.ZoneID = zn.ID;
                    tmp.Name = zn.Name;
                    _ZoneInfoList.Add(tmp);
                }
            }

            //Find & Remove obsolete zones
            {
                // Obsolete entries are collected first and removed afterwards, because removing
                // from an ObservableCollection while a foreach enumerates it throws
                // InvalidOperationException.
                List<ScheduleAction.ZoneInfo> obsoluteList = new List<ScheduleAction.ZoneInfo>();
                {
                    bool found2 = false;
                    foreach (ScheduleAction.ZoneInfo item2 in _ZoneInfoList)
                    {
                        found2 = false;
                        foreach (Zone zn in zones)
                        {
                            if (zn.ID == item2.ZoneID)
                            {
                                found2 = true;
                                break;
                            }
                        }
                        if (!found2)
                            obsoluteList.Add(item2);
                    }
                    //Remove obsolete zones from the List
                    foreach (ScheduleAction.ZoneInfo item3 in obsoluteList)
                    {
                        ZoneInfoList.Remove(item3);
                    }

                    // These are raised once, after all additions and removals, so ZoneList and the
                    // border color are re-read from the updated entries.
                    OnPropertyChanged("ZoneInfoList");
                    OnPropertyChanged("ZoneList");
                    OnPropertyChanged("ZoneBorderColor");
                }
            }
        }

        /// <summary>
        /// Builds a new Validation and, depending on Type, either sets IsValid to true or checks
        /// the one field that type needs. When that field is missing, IsValid is set to false and
        /// an error identifier is added, so each call adds at most one error.
        /// </summary>
        public PRILALIO.Validation Validate()
        {
            Validation valResults = new Validation();
            int numSelected;

            // A Type value with no case here returns the Validation exactly as it was constructed.
            switch (Type)
            {
                case PSFunctions.Disabled:
                    valResults.IsValid = true;
                    break;
                case PSFunctions.PTT:
                    valResults.IsValid = true;
                    break;
                case PSFunctions.Zone:
                    // The loop counts the selected zone entries, but the count is only compared
                    // with zero, so one selected zone is enough.
                    numSelected = 0;
                    foreach (ScheduleAction.ZoneInfo item in ZoneInfoList)
                    {
                        if (item.IsSelected)
                        {
                            numSelected++;
                        }
                    }
                    if (numSelected == 0)
                    {
                        valResults.IsValid = false;
                        valResults.Errors.Add("Action_Error_No_Zone_Selected");
                    }
                    break;
                case PSFunctions.EmergencyMessage:
                    // Guid.Empty is treated as "nothing chosen" for each of the ID checks in this
                    // switch.
                    if (EmergencyMessageID == Guid.Empty)
                    {
                        valResults.IsValid = false;
                        valResults.Errors.Add("Action_Error_No_Emergency_Message_Selected");
                    }
                    break;
                case PSFunctions.EmergencyReset:
                    valResults.IsValid = true;
                    break;
                case PSFunctions.ExecSchedule:
                    if (ScheduleID == Guid.Empty)
                    {
                        valResults.IsValid = false;
                        valResults.Errors.Add("Action_Error_No_Schedule_Selected");
                    }
                    break;
                case PSFunctions.MessagePlayback:
                    if (MessageID == Guid.Empty)
                    {
                        valResults.IsValid = false;
                        valResults.Errors.Add("Action_Error_No_Message_Selected");
                    }
                    break;
                case PSFunctions.BGSource:
                    if (AudioInputID == Guid.Empty)
                    {
                        valResults.IsValid = false;
                        valResults.Errors.Add("Action_Error_No_AudioInput_Selected");
                    }
                    break;
                case PSFunctions.BGEnd:
                    valResults.IsValid = true;
                    break;
                case PSFunctions.ControlOutput:
                    if (ControlOutputID == Guid.Empty)
                    {
                        valResults.IsValid = false;
                        valResults.Errors.Add("Action_Error_No_ControlOutput_Selected");
                    }
                    break;
                case PSFunctions.VolumeUp:
                    // This reads the field rather than the property, and only a step of exactly 0
                    // is rejected.
                    if (_VolumeUp == 0)
                    {
                        valResults.IsValid = false;
                        valResults.Errors.Add("Action_Error_Volume_Up_Error"); //Gain to increase can not be 0
                    }
                    break;
                case PSFunctions.VolumeDown:
                    if (_VolumeDown == 0)
                    {
                        valResults.IsValid = false;
                        valResults.Errors.Add("Action_Error_Volume_Down_Error"); //Gain to decrease can not be 0
                    }
                    break;
                case PSFunctions.VolumeReset:
                    valResults.IsValid = true;
                    break;
            }

            return valResults;
        }

        #endregion
    }
}
