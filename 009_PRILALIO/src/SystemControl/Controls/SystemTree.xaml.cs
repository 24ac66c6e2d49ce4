/*
 * A WPF tree control whose items each open or refocus a docked editor pane in a shared
 * RadPaneGroup, with every pane working on one shared PRILALIOObject. Each click handler searches
 * the group for a pane whose Tag matches a fixed string. If it finds one, it focuses it. If not,
 * it builds the matching UI control, sets the header, Tag and docking serialization tag, and adds
 * the pane. Some handlers first copy lookup lists or localized text into model objects (schedule
 * actions, paging station button info), and they do this even when the pane already exists. Error
 * events raised by the zones, GPZ and button panes re-run model validation and show the result on
 * a new thread. Only the four-argument constructor sets the model, pane group, log and MainData
 * that the handlers dereference.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using PRILALIO;
using PRILALIO.Controls;
using PRILALIO.Controls.PagingStationUI;
using PRILALIO.Controls.InputsUI;
using PRILALIO.Controls.ZonesUI;
using PRILALIO.Controls.ControlInputsUI;
using PRILALIO.Controls.ControlOutputsUI;
using PRILALIO.Controls.MessagesUI;
using PRILALIO.Controls.ScheduleUI;
using PRILALIO.Controls.CtlInputandScheduleUI;
using PRILALIO.Controls.PSButtonsUI;
using PRILALIO.Controls.GPZUI;
using PRILALIO.Controls.DevicesUI;
using PRILALIO.Controls.HardwareIPs;
using PRILALIO.Controls.DeviceIPs;
using PRILALIO.Converters;
using PRILALIO.Windows;
using System.Collections.ObjectModel;

namespace PRILALIO.SystemControl.Controls
{
    /// <summary>
    /// Interaction logic for SystemTree.xaml
    /// </summary>
    public partial class SystemTree : UserControl
    {
        /// <summary>
        /// Localized display names for the paging station button functions, in the order listed in
        /// the constructor. Every paging station button info receives this same collection instance
        /// as its KeyFunctions.
        /// </summary>
        private ObservableCollection<string> _keybuttons;
        #region "Fields"
        /// <summary>
        /// Shared system model passed to the panes. The constructor also sets it as this control's
        /// DataContext.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        /// <summary>
        /// Pane group that receives new panes. Every click handler scans its Items by Tag, so each
        /// editor pane opens at most once.
        /// </summary>
        private RadPaneGroup _MainPane;
        private bool _error = false;

        /// <summary>
        /// Set to the paging station pane tag when that item is clicked. Both constructors reset it
        /// to empty.
        /// </summary>
        private string _CurrentTag = "";

        /// <summary>
        /// Raised when the paging station pane reports a change. The event is re-raised with this
        /// tree as the sender.
        /// </summary>
        public delegate void PSVisibleChangedBubbleUpDelegate(object sender, EventArgs e);
        public event PSVisibleChangedBubbleUpDelegate PSVisibleChangedBubbleUp;

        public delegate void ErrorDelegate();
        public event ErrorDelegate ErrorDisplay;

        /// <summary>
        /// Zones pane from the most recent Zones_Click that had to create a new pane.
        /// </summary>
        private ZonesUIControl _uicZones;
        private GPZUIControl _uicGPZs;
        /// <summary>
        /// Becomes true on the first paging station buttons click. DeviceSummary_Click checks it to
        /// skip filling in the button info a second time.
        /// </summary>
        private bool psButtonsLoaded;
        /// <summary>
        /// Event log handed to several panes; DeviceSummary_Click writes errors to it.
        /// </summary>
        private EventLog _LOG;
        /// <summary>
        /// Connection and address data. The IP items bind to it, and it decides whether they are
        /// shown.
        /// </summary>
        private MainData _Data;
        
        #endregion

        #region "Constructors/Destructors"
        /// <summary>
        /// Builds the key function list and the visual tree only. The model, pane group, log and
        /// MainData stay null, so any click handler would throw when it reads _MainPane.
        /// </summary>
        public SystemTree()
        {
            _keybuttons = new ObservableCollection<string>
            {
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Disabled.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.PRIORITY.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.PROGRAM.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.LIVE.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.GROUP.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Chime.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.ALERT.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.MONITOR.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.LOGOFF.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.MUTE_MUTE.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.MUTE_TOTAL.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.MUTE_MIX.ToString())
            };

            _CurrentTag = "";

            // The theme is set before InitializeComponent so that the Telerik controls created
            // from XAML pick it up.
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            
        }

        /// <summary>
        /// Main constructor. It stores the shared model, pane group, log and connection data that
        /// every click handler relies on.
        /// </summary>
        public SystemTree(PRILALIOObject prilalio, MainData mainData, RadPaneGroup mainpane, EventLog eventLog)
        {
            _keybuttons = new ObservableCollection<string>
            {
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Disabled.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.PRIORITY.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.PROGRAM.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.LIVE.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.GROUP.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Chime.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.ALERT.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.MONITOR.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.LOGOFF.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.MUTE_MUTE.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.MUTE_TOTAL.ToString()),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.MUTE_MIX.ToString())
            };

            _CurrentTag = "";

            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            _PRILALIO = prilalio;
            _MainPane = mainpane;
            _LOG = eventLog;
            _Data = mainData;
            // With UseWizardValidation false, UserControl_IsVisibleChanged never shows its
            // validation window unless other code turns the flag back on.
            _PRILALIO.UseWizardValidation = false;
            GlobalVar.IsValidate = true;
            this.DataContext = _PRILALIO;
            // The device IPs item binds to MainData, and the rest of the tree binds to the PRILALIO
            // object.
            DeviceIPs.DataContext = _Data;
            // Without a connection, the hardware and device IP items are collapsed, so their click
            // handlers cannot be reached from the tree.
            if (!_Data.Connected)
            {
                DeviceIPs.Visibility = System.Windows.Visibility.Collapsed;
                HardwareIPs.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region "SystemTree click events"
        /// <summary>
        /// Opens the paging station pane, or focuses it if it is already open. Its change event is
        /// wired to bubble up through PSVisibleChangedBubbleUp.
        /// </summary>
        private void PagingStations_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            _CurrentTag = "PSUI_Title";
            // The foreach casts every item to RadPane, so the group must hold only RadPane items.
            // The loop does not stop at the first match; each matching pane gets focus, and the
            // last one ends up focused.
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "PSUI_Title")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
                PagingStationUIControl uic = new PagingStationUIControl(_LOG, _PRILALIO);
                pane.Content = uic;
                // Without this subscription, changes in the paging station pane would never reach
                // PSVisibleChangedBubbleUp listeners.
                uic.PSChanged += new PagingStationUIControl.PSChangedDelegate(psui_PSVisibleChanged);
                pane.Header = UITextLookupConverter.GetText("PSUI_Title_Short");
                pane.Tag = "PSUI_Title";
                // The duplicate check uses Tag, while docking layout save and load use this
                // serialization tag. In this handler the two strings differ, so a change to one
                // does not affect the other.
                RadDocking.SetSerializationTag(pane, "PSUI_Pane");
                _MainPane.Items.Add(pane);
            }
        }

        private void psui_PSVisibleChanged(object sender, EventArgs e)
        {
            // The null check prevents a NullReferenceException when no listener is attached.
            if (PSVisibleChangedBubbleUp != null)
            {
                PSVisibleChangedBubbleUp.Invoke(this, e);
            }
        }

        private void AudioInputs_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "Input_AudioInputs")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
                // The pane is built over the model's audio inputs collection, not over the whole
                // model.
                InputsUIControl uic = new InputsUIControl(_PRILALIO.getAudioInputs);
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("Input_AudioInputs_Short");
                pane.Tag = "Input_AudioInputs";
                RadDocking.SetSerializationTag(pane, "Input_AudioInputs");
                _MainPane.Items.Add(pane);
            }
        }

        private void Zones_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "Zone_Zones")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
                // The zones pane is kept in a field, and its error event is routed to the shared
                // validation display.
                _uicZones = new ZonesUIControl(_PRILALIO);
                _uicZones.ErrorReceived += new ZonesUIControl.ErrorDelegate(uicZones_ErrorReceived);
                pane.Content = _uicZones;
                pane.Header = UITextLookupConverter.GetText("Zone_Zone_Groups");
                pane.Tag = "Zone_Zones";
                RadDocking.SetSerializationTag(pane, "Zone_Zones");
                _MainPane.Items.Add(pane);
            }
        }

        private void ControlInputs_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "ControlInput_ControlInputs")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
                // The pane receives the model's full control inputs collection. The control input
                // and schedule pane receives only the enabled ones.
                ControlInputsUIControl uic = new ControlInputsUIControl(_PRILALIO.getControlInputs);
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("CTLInput_ControlInputs_Short");
                pane.Tag = "ControlInput_ControlInputs";
                RadDocking.SetSerializationTag(pane, "CTLInput_ControlInputs");
                _MainPane.Items.Add(pane);
            }
        }

        private void ControlOutputs_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "ControlOutput_ControlOutputs")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
                ControlOutputsUIControl uic = new ControlOutputsUIControl(_PRILALIO.getControlOutputs);
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("CTLOutput_ControlOutput_Short");
                pane.Tag = "ControlOutput_ControlOutputs";
                RadDocking.SetSerializationTag(pane, "CTLOutput_ControlOutputs");
                _MainPane.Items.Add(pane);
            }
        }

        private void AudioFiles_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "Wizard_AudioFiles")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
                // Audio files and chimes both use MessagesUIControl over different collections.
                // Only the last argument differs: false here, true for chimes.
                MessagesUIControl uic = new MessagesUIControl(_PRILALIO, _PRILALIO.AudioFiles, _LOG, _Data, UITextLookupConverter.GetText("Wizard_AudioFiles"), false);
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("Wizard_AudioFiles_Short");
                pane.Tag = "Wizard_AudioFiles";
                RadDocking.SetSerializationTag(pane, "Wizard_AudioFiles");
                _MainPane.Items.Add(pane);
            }
        }

        private void Chimes_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "Wizard_Chimes")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
                // Same control as the audio files pane, built over the Chimes collection with the
                // last argument set to true.
                MessagesUIControl uic = new MessagesUIControl(_PRILALIO, _PRILALIO.Chimes, _LOG, _Data, UITextLookupConverter.GetText("Wizard_Chimes"), true);
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("Wizard_Chimes_Short");
                pane.Tag = "Wizard_Chimes";
                RadDocking.SetSerializationTag(pane, "Wizard_Chimes");
                _MainPane.Items.Add(pane);
            }
        }

        private void Schedules_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;

            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "Schedule_Events")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            // These ten localized text pieces are handed to every schedule action. The indexes 0–9
            // are fixed by the lookup keys assigned here.
            string[] infoList = new string[10];
            infoList[0] = UITextLookupConverter.GetText("ScheduleAddActionText_After");
            infoList[1] = UITextLookupConverter.GetText("ScheduleAddActionText_seconds");
            infoList[2] = UITextLookupConverter.GetText("ScheduleAddActionText_PlayBack_Message");
            infoList[3] = UITextLookupConverter.GetText("ScheduleAddActionText_in_zones");
            infoList[4] = UITextLookupConverter.GetText("ScheduleAddActionText_use_the_following_zones");
            infoList[5] = UITextLookupConverter.GetText("ScheduleAddActionText_volume_is_adjusted_to");
            infoList[6] = UITextLookupConverter.GetText("ScheduleAddActionText_db_in_zone");
            infoList[7] = UITextLookupConverter.GetText("ScheduleAddActionText_on");
            infoList[8] = UITextLookupConverter.GetText("ScheduleAddActionText_off");
            infoList[9] = UITextLookupConverter.GetText("ScheduleAddActionText_is");
            // This runs on every click, even when the pane already exists, so reopening or
            // refocusing always refreshes the text. All actions share the same array instance.
            foreach (Schedule sched in _PRILALIO.Schedules)
            {
                foreach (ScheduleAction sa in sched.ScheduleActions)
                {
                    sa.TextInfo = infoList;
                }
            }

            if (!found)
            {
                RadPane pane = new RadPane();
                SchedulesUIControl uic = new SchedulesUIControl(_PRILALIO, _LOG);
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("Schedule_Events_Short");
                pane.Tag = "Schedule_Events";
                RadDocking.SetSerializationTag(pane, "Schedule_Events");
                _MainPane.Items.Add(pane);
            }
        }
        private void CTLInputAndSchedules_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "CTLInputAndSchedules")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
                // The enabled control inputs are passed to the constructor and again through
                // UpdateData. The DataContext is then set to the whole model.
                CtlInputAndScheduleUIControl uic = new CtlInputAndScheduleUIControl(_PRILALIO.getEnabledControlInputs);
                uic.UpdateData(_PRILALIO.getEnabledControlInputs);
                uic.DataContext = _PRILALIO;
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("ControlInputandSchedule_InputandSchedule_Short");
                pane.Tag = "CTLInputAndSchedules";
                RadDocking.SetSerializationTag(pane, "CTLInputAndSchedules");
                _MainPane.Items.Add(pane);
            }
        }
        /// <summary>
        /// Refreshes the lookup lists on every paging station button, then opens or focuses the
        /// buttons pane. Setting psButtonsLoaded first tells a later device summary click that this
        /// work has already run.
        /// </summary>
        private void PagingStationButtons_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            psButtonsLoaded = true;
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "Buttons_PagingStationButtons")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            // Emergency list: audio files first, then chimes, keeping only entries whose
            // IsEmergency is true; null entries are skipped. For example, AudioFiles [A
            // (emergency), B] and Chimes [C (emergency)] give emA = [A, C].
            ObservableCollection<AudioFile> emA = new ObservableCollection<AudioFile>();
            foreach(AudioFile af in _PRILALIO.AudioFiles)
            {
                if(af != null)
                {
                    if (af.IsEmergency == true)
                    {
                        emA.Add(af);
                    }
                }
            }
            foreach (AudioFile af in _PRILALIO.Chimes)
            {
                if (af != null)
                {
                    if (af.IsEmergency == true)
                    {
                        emA.Add(af);
                    }
                }
            }
            // Regular list, built in the same order with IsEmergency false. With the example
            // above, reA = [B].
            ObservableCollection<AudioFile> reA = new ObservableCollection<AudioFile>();
            foreach (AudioFile af in _PRILALIO.AudioFiles)
            {
                if (af != null)
                {
                    if (af.IsEmergency == false)
                    {
                        reA.Add(af);
                    }
                }
            }
            foreach (AudioFile af in _PRILALIO.Chimes)
            {
                if (af != null)
                {
                    if (af.IsEmergency == false)
                    {
                        reA.Add(af);
                    }
                }
            }
            // Every button on every paging station gets the two lists, the shared key function
            // list, its owning station and itself, the enabled inputs and outputs, the schedules
            // and a refreshed zone list. This runs even when the pane was already open, so the
            // buttons reflect the current model.
            foreach (PagingStation item in _PRILALIO.PagingStations)
            {
                foreach (PagingStationButton psb in item.Buttons)
                {
                    psb.ButtonInfo.EmergencyMessages = emA;
                    psb.ButtonInfo.KeyFunctions = _keybuttons;
                    psb.ButtonInfo.AudioFiles = reA;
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
            if (!found)
            {
                RadPane pane = new RadPane();
                PSButtonsUIControl uic = new PSButtonsUIControl(_PRILALIO);
                // Button pane errors trigger a full model validation and an error dialog.
                uic.ErrorReceived += new PSButtonsUIControl.ErrorDeligate(uicPSButtonUI_ErrorReceived);
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("Buttons_PagingStationButtons_Short");
                pane.Tag = "Buttons_PagingStationButtons";
                RadDocking.SetSerializationTag(pane, "PagingStationButtons");
                _MainPane.Items.Add(pane);
            }
        }
        private void GPZs_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "CTLGPZs")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
               // The GPZ pane is kept in a field, and its error event is routed to the shared
               // validation display.
               _uicGPZs = new GPZUIControl(_LOG, _PRILALIO);
                _uicGPZs.ErrorReceivedFromGPZ += new GPZUIControl.GPZErrorDelegate(uicGPZUI_ErrorReceived);
                pane.Content = _uicGPZs;
                pane.Header = UITextLookupConverter.GetText("GPZs_Short");
                pane.Tag = "CTLGPZs";
                RadDocking.SetSerializationTag(pane, "CTLGPZs");
                _MainPane.Items.Add(pane);
            }
        }

        private void Amplifiers_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "CTLAmplifiers")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
                // The amplifiers pane gets the whole model and the log.
                AmplifierUIControl uic = new AmplifierUIControl(_PRILALIO, _LOG);
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("Amplifiers_Short");
                pane.Tag = "CTLAmplifiers";
                RadDocking.SetSerializationTag(pane, "CTLAmplifiers");
                _MainPane.Items.Add(pane);
            }
        }

        /// <summary>
        /// Opens the device summary pane, building a fresh list of wiring rows from the model each
        /// time a new pane is created. If the pane already exists, it is only focused and its rows
        /// are not rebuilt.
        /// </summary>
        private void DeviceSummary_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "Device_Summary")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                // If the buttons pane was never opened, this fills the paging station button info
                // the same way PagingStationButtons_Click does, but without the null checks. Any
                // exception is logged, and the buttons processed before the failure keep their new
                // values.
                if (psButtonsLoaded == false)
                {
                    try
                    {
                        ObservableCollection<AudioFile> emA = new ObservableCollection<AudioFile>();
                        foreach (AudioFile af in _PRILALIO.AudioFiles)
                        {
                            if (af.IsEmergency == true)
                            {
                                emA.Add(af);
                            }
                        }
                        foreach (AudioFile af in _PRILALIO.Chimes)
                        {
                            if (af.IsEmergency == true)
                            {
                                emA.Add(af);
                            }
                        }
                        ObservableCollection<AudioFile> reA = new ObservableCollection<AudioFile>();
                        foreach (AudioFile af in _PRILALIO.AudioFiles)
                        {
                            if (af.IsEmergency == false)
                            {
                                reA.Add(af);
                            }
                        }
                        foreach (AudioFile af in _PRILALIO.Chimes)
                        {
                            if (af.IsEmergency == false)
                            {
                                reA.Add(af);
                            }
                        }
                        foreach (PagingStation item in _PRILALIO.PagingStations)
                        {
                            foreach (PagingStationButton psb in item.Buttons)
                            {
                                psb.ButtonInfo.EmergencyMessages = emA;
                                psb.ButtonInfo.KeyFunctions = _keybuttons;
                                psb.ButtonInfo.AudioFiles = reA;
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
                    }
                    catch (Exception exc)
                    {
                        _LOG.addErrorLogEvent("Log_Null_Message_Detected", exc.ToString(), "DeviceSummary_Click");
                    }
                }
                
                RadPane pane = new RadPane();
                // This local collection of connection rows has the same name as the MainData
                // field, so inside this block _Data means the row list.
                ObservableCollection<DeviceConnection> _Data = new ObservableCollection<DeviceConnection>();
                _Data.Clear();
                // With no PDXDSP devices, no rows are added at all, even for outputs, and the pane
                // opens empty.
                if (_PRILALIO.PDXDSPs.Count > 0)
                {
                    foreach (PDXDSP item in _PRILALIO.PDXDSPs)
                    {
                        foreach (AudioInput ai in item.Inputs)
                        {
                            //populate input
                            string inputs;
                            // Inputs 1–4 are labelled A-1…A-4, and input 5 and up are labelled
                            // B-(n−4). For example, input 6 becomes B-2.
                            if (ai.Input < 5)
                            {
                                inputs = "A-" + ai.Input.ToString();
                            }
                            else
                            {
                                inputs = "B-" + (ai.Input - 4).ToString();
                            }
                            _Data.Add(new DeviceConnection("", ai.Name, "1", "N/A", item.Name, inputs,""));
                        }
                        // A DSP with exactly six inputs already uses B-1 and B-2, so two extra PDC
                        // audio rows are added on B-3 and B-4.
                        if (item.Inputs.Count() == 6)
                        {
                            _Data.Add(new DeviceConnection("", "PDC Audio Left", "1", "N/A", item.Name, "B-3",""));
                            _Data.Add(new DeviceConnection("", "PDC Audio Right", "2", "N/A", item.Name, "B-4",""));
                        }
                    }

                    //start of PRILALIO8/CT16 Reduction code


                    if (_PRILALIO.CT16SCount != 0 && _PRILALIO.Mode_8_1)
                    {
                        int ampindex = 0;
                        int ct16sindex = 0;
                        string dsp;
                        string ct16s;

                        int iteration = 1;
                        for (int i = 0; i < _PRILALIO.CT16SCount; i++)
                        {
                            ampindex = i / 3;// 0 for 1 2 3, 1 for 4 5 6, 2 for 7 8 9, 3 for 10 11
                            if (ampindex >= _PRILALIO.PDXDSPCount)
                            {
                                ampindex = 0;
                            }
                            ct16sindex = i;
                            if (ct16sindex >= _PRILALIO.CT16SCount)
                            {
                                ct16sindex = 0;
                            }
                            //Add DSP info

                            dsp = _PRILALIO.PDXDSPs[ampindex].Name;
                            ct16s = _PRILALIO.CT16Ss[ct16sindex].Name;

                            string inputs;

                            // iteration runs 1–6 across the two rows of each entry and resets
                            // after 6. So entries 0, 1 and 2 use C-1/C-2, C-3/C-4 and D-1/D-2,
                            // then the cycle restarts. That stays in step with the
                            // three-entries-per-DSP grouping of ampindex.
                            if (iteration < 5)
                            {
                                inputs = "C-" + iteration.ToString();
                            }
                            else
                            {
                                inputs = "D-" + (iteration - 4).ToString();

                            }
                            // The first row of each pair carries the odd physical outputs, and the
                            // second row carries the even ones.
                            string physicalOut = "1,3,5,7,9,11,13,15";

                            _Data.Add(new DeviceConnection("", dsp, inputs, "N/A", ct16s, physicalOut, "Secondary"));

                            iteration++;

                            if (iteration < 5)
                            {
                                inputs = "C-" + iteration.ToString();
                            }
                            else
                            {
                                inputs = "D-" + (iteration - 4).ToString();
                            }

                            physicalOut = "2,4,6,8,10,12,14,16";
                            _Data.Add(new DeviceConnection("", dsp, inputs, "N/A", ct16s, physicalOut, "Secondary"));

                            iteration++;

                            if (iteration > 6)
                            {
                                iteration = 1;
                            }


                        }

                    }

                    //end of reduction code

                    foreach (AudioOutput ao in _PRILALIO.Outputs)
                    {
                        // One Primary row per output. Without CT16S, amps hold 8 channels:
                        // ChannelIndex 10 gives row "11", "Amp 2", channel 3. With CT16S, groups
                        // are 16: ChannelIndex 20 gives "CT16s 2", channel 5.
                        if (_PRILALIO.CT16SCount == 0)
                        {
                            _Data.Add(new DeviceConnection((ao.ChannelIndex + 1).ToString(), "PDP-BOB " + ao.BobIndex, ao.BobChannel.ToString(), ao.BobIndex.ToString(), "Amp " + (Math.Ceiling(double.Parse((ao.ChannelIndex / 8).ToString())) + 1).ToString(), (ao.ChannelIndex % 8 + 1).ToString(), "Primary"));
                        }
                        else
                        {
                            _Data.Add(new DeviceConnection((ao.ChannelIndex + 1).ToString(), "PDP-BOB " + ao.BobIndex, ao.BobChannel.ToString(), ao.BobIndex.ToString(), "CT16s " + (Math.Ceiling(double.Parse((ao.ChannelIndex / 16).ToString())) + 1).ToString(), (ao.ChannelIndex % 16 + 1).ToString(), "Primary"));
                        }
                    }
                    // In CT16S mode without reduction, a second Secondary row is added for each
                    // output. The backup BOB number starts after PDXBOBCount and goes up by one at
                    // every ChannelIndex that is a multiple of 8.
                    if (_PRILALIO.CT16SCount != 0 && !_PRILALIO.Mode_8_1)
                    {
                        int backupbobcount = 0;
                        foreach (AudioOutput ao in _PRILALIO.Outputs)
                        {
                            // For example, with PDXBOBCount 2 and outputs listed by ChannelIndex
                            // 0–15, channels 0–7 map to "PDP-BOB 3" and channels 8–15 map to
                            // "PDP-BOB 4". The numbering follows the order of Outputs.
                            if (ao.ChannelIndex % 8 == 0)
                            {
                                backupbobcount++;
                            }
                            _Data.Add(new DeviceConnection((ao.ChannelIndex + 1).ToString(), "PDP-BOB " + (_PRILALIO.PDXBOBCount + backupbobcount).ToString(), ao.BobChannel.ToString(), ao.BobIndex.ToString(), "CT16s " + (Math.Ceiling(double.Parse((ao.ChannelIndex / 16).ToString())) + 1).ToString(), (ao.ChannelIndex % 16 + 1).ToString(), "Secondary"));
                        }
                    }
                }
                DevicesUIControl uic = new DevicesUIControl(_PRILALIO, _Data, _LOG, 800d);
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("Devices_Title_Short");
                pane.Tag = "Device_Summary";
                RadDocking.SetSerializationTag(pane, "Device_summary");
                _MainPane.Items.Add(pane);
            }
        }

        /// <summary>
        /// Opens the hardware IP pane, which gets the model, the log and MainData. The item is
        /// collapsed when there is no connection.
        /// </summary>
        private void HardwareIPs_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "HardwareIPs")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
                HardwareIPsControl uic = new HardwareIPsControl(_PRILALIO, _LOG, _Data);
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("HardwareIPs_Title_Short");
                pane.Tag = "HardwareIPs";
                RadDocking.SetSerializationTag(pane, "HardwareIPs");
                _MainPane.Items.Add(pane);
            }
        }

        /// <summary>
        /// Opens the device IP pane. As with the hardware IPs, the item is collapsed when there is
        /// no connection.
        /// </summary>
        private void DeviceIPs_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            bool found = false;
            foreach (RadPane item in _MainPane.Items)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "DeviceIPs")
                    {
                        found = true;
                        item.Focus();
                    }
                }
            }
            if (!found)
            {
                RadPane pane = new RadPane();
                DeviceIPsControl uic = new DeviceIPsControl(_PRILALIO, _LOG, _Data);
                pane.Content = uic;
                pane.Header = UITextLookupConverter.GetText("DeviceIPs_Title_Short");
                pane.Tag = "DeviceIPs";
                RadDocking.SetSerializationTag(pane, "DeviceIPs");
                _MainPane.Items.Add(pane);
            }
        }
        #endregion

        #region "error"
        /// <summary>
        /// Re-runs validation on the whole model and shows its errors on a new thread, so this
        /// handler returns without waiting for the message box. The GPZ and zones handlers below do
        /// the same.
        /// </summary>
        private void uicPSButtonUI_ErrorReceived(object sender, EventArgs e)
        {
            Validation validation = _PRILALIO.Validate();
            DisplayError d = new DisplayError(validation);
            Thread t = new Thread(d.Display);
            t.Start();
        }

        private void uicGPZUI_ErrorReceived(object sender, EventArgs e)
        {
            Validation validation = _PRILALIO.Validate();
            DisplayError d = new DisplayError(validation);
            Thread t = new Thread(d.Display);
            t.Start();
        }

        void uicZones_ErrorReceived(object sender, EventArgs e)
        {
            Validation validation = _PRILALIO.Validate();
            DisplayError d = new DisplayError(validation);
            Thread t = new Thread(d.Display);
            t.Start();
        }

        /// <summary>
        /// Holds one validation result and shows all of its errors in a single message box. Display
        /// is the thread entry point used by the error handlers.
        /// </summary>
        public class DisplayError
        {
            private Validation _Validation;
            
            /// <summary>
            /// Leaves _Validation null. Display then throws inside its try, and the exception is
            /// swallowed, so nothing is shown.
            /// </summary>
            public DisplayError()
            { }

            public DisplayError(Validation validation)
            {
                _Validation = validation;
            }

            public void Display()
            {
                try
                {
                    string errMsg = "";
                    // Each error is split on '|'. The first part is a text lookup key, and the
                    // second part, if present, is appended after " - ". For example, "Key|Zone 3"
                    // becomes "<text for Key> - Zone 3". Any parts after the second are dropped.
                    foreach (string error in _Validation.Errors)
                    {
                        string[] erry = error.Split(new Char[] { '|' });
                        if (erry.Length > 1)
                        {
                            errMsg += UITextLookupConverter.GetText(erry[0]) + " - " + erry[1] + "\n";
                        }
                        else
                        {
                            errMsg += UITextLookupConverter.GetText(erry[0]) + "\n";
                        }
                    }

                    MessageBox.Show(errMsg, UITextLookupConverter.GetText("Validation_Error_Title"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch
                { }
            }
        }
        #endregion

        #region "Events"
        /// <summary>
        /// Only acts when the tree is being hidden. It shows a modal error window only when the
        /// validation is invalid and the model's UseWizardValidation is true, and the main
        /// constructor sets that flag to false.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue) // control is becoming visible, just ignore
                return;
            // This is a new Validation object, not a result of _PRILALIO.Validate().
            Validation validation = new Validation();
            if (!validation.IsValid && _PRILALIO.UseWizardValidation)
            {
                // notify the error list
                ValidationErrorWindow validationErrorWindow = new ValidationErrorWindow(validation);
                validationErrorWindow.ShowDialog();
            }
        }
        #endregion
    }
}
