/*
 * Runs a tabbed, multi-step wizard that fills in a PRILALIOObject, which is bound as the window's
 * DataContext and shared by reference with every step control placed in the step grids. The Next
 * and Previous handlers move between tabs by switching on the tab control's SelectedIndex: they
 * enable only the target tab, disable the one being left, and follow a shorter route through the
 * tabs when IsEN54 is set. Leaving step 1 for the first time creates DSPs, outputs, failover units
 * and amplifiers, then builds the step controls. Later passes only extend channels and failovers,
 * after comparing against a snapshot taken when Previous returned to step 1. Both buttons write a
 * temporary binary file on each press. Save validates, asks for a path and closes the window, and
 * Window_Closing then either logs warnings for empty collections or asks whether to save, discard
 * or stay.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using PRILALIO.Converters;
using PRILALIO.SystemControl;
using PRILALIO.SystemControl.Classes;
using PRILALIO.SystemControl.Controls;
using Telerik.Windows.Controls;

namespace PRILALIO.Windows
{
    public partial class Wizard
    {
        /// <summary>
        /// Localized labels for the paging-station button functions, built once in the constructor
        /// in a fixed order. The Next handler gives this same list instance to every paging-station
        /// button as its KeyFunctions, so the order here is the order shown to the user.
        /// </summary>
        private ObservableCollection<string> _keybuttons;
        /// <summary>
        /// Cabling rows for the final step. Next clears and refills this one instance each time it
        /// enters the last tab. loadStepControls passes the same instance to the devices control,
        /// so that control shows the refilled rows without being rebuilt.
        /// </summary>
        private ObservableCollection<DeviceConnection> _DeviceConnections;
        /// <summary>
        /// The configuration being edited. The step controls, the validation and every save call
        /// all read and write this single object.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        /// <summary>
        /// Set after the first loadStepControls call. From then on, only the step 3, 5, 6 and 10
        /// controls are rebuilt instead of all of them.
        /// </summary>
        private bool _ControlsLoaded;
        /// <summary>
        /// Set by UpdatePRILALIO. While false, leaving step 1 populates the object from scratch.
        /// Once true, leaving step 1 compares the current channel and failover settings with the
        /// _Tmp snapshot instead.
        /// </summary>
        private bool _ObjectLoaded;
        /// <summary>
        /// True only after RadButtonSave_Click has written the file successfully. Window_Closing
        /// checks it to decide between logging and asking the user what to do with unsaved data.
        /// </summary>
        private bool _PRILALIOSaved;
        /// <summary>
        /// Snapshot of Channels taken whenever Previous returns to step 1, and the starting value
        /// before that. Leaving step 1 again rejects any value below it. AddUpdateChannels(true)
        /// also uses it as the first channel index to append, so 16 here means outputs are added
        /// from index 16.
        /// </summary>
        private int _TmpChannels;
        /// <summary>
        /// Snapshot of HasFailover taken together with _TmpChannels. If it was true and failover
        /// has since been switched off, the change is reverted when leaving step 1.
        /// </summary>
        private bool _TmpFailover;
        /// <summary>
        /// Kept in a field so the Next handler can call UpdateData on it with the currently enabled
        /// control inputs before the step-10 tab is shown. loadStepControls replaces it on every
        /// call, so it always refers to the control currently inside Step10Grid.
        /// </summary>
        private PRILALIO.Controls.CtlInputandScheduleUI.CtlInputAndScheduleUIControl _uicCtiInputScheduleUI;
        /// <summary>
        /// Amplifier step control, created once by loadStepControls and placed in Step101Grid,
        /// which is the amplifier tab used on the EN54 route.
        /// </summary>
        private AmplifierUIControl _uicAmplifierUI;
        private EventLog _LOG;
        private MainData _Data;

        public Wizard()
            : this(null, null, null)
        {
        }

        /// <summary>
        /// InitializeComponent has to run before any named control is touched, because it connects
        /// those fields. _PRILALIO has to be assigned before ResetTabs, which reads IsEN54. The log
        /// and main data passed in are used from construction onward.
        /// </summary>
        public Wizard(EventLog eventLog, MainData mainData, PRILALIOObject prilalio)
        {
            // Starting snapshot value. It is only compared after _ObjectLoaded is set, and by then
            // Previous has usually replaced it with the real channel count.
            _TmpChannels = 1;
            _DeviceConnections = new ObservableCollection<DeviceConnection>();
            // The list order follows the PSFunctions members used to build each "PSButton_" lookup
            // key. Each entry is the localized text for that key.
            _keybuttons = new ObservableCollection<string>
            {
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Disabled),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.PTT),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Cancel),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.AllCall),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.MessagePlayback),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.EmergencyMessage),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.Chime),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.ControlOutput),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.ExecSchedule),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.BGSource),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.VolumeUp),
                UITextLookupConverter.GetText("PSButton_" + PSFunctions.VolumeDown)
            };
            // Assigned before InitializeComponent, which creates the Telerik controls from the
            // markup.
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            _PRILALIO = prilalio;
            _LOG = eventLog;
            _Data = mainData;
            // Binding the object here lets the step-1 fields, such as the project name, channel
            // count and EN54 check box, write straight into it.
            this.DataContext = _PRILALIO;
            // The object counts as changed from the moment the wizard opens, whether or not the
            // user edits anything.
            _PRILALIO.IsDirty = true;
            // The step-1 rows are numbered in code. With EN54 allowed, the EN54 question is row 3,
            // so the failover rows become 4, 5 and 6. Without it, the EN54 row is collapsed and
            // the failover rows shift up to 3, 4 and 5.
            if (_Data.IsEN54Allowed)
            {
                lblIsEN54.Visibility = Visibility.Visible;
                chkIsEN54.Visibility = Visibility.Visible;
                lblIsEN54.Content = "3. " + UITextLookupConverter.GetText("Wizard_S1_IsEn54");
                lblFailover.Content = "4. " + UITextLookupConverter.GetText("Wizard_S1_Failover");
                lblMode1Desc.Content = "5. " + UITextLookupConverter.GetText("Wizard_S1_Failover_Mode1_Description");
                lblMode2Desc.Content = "6. " + UITextLookupConverter.GetText("Wizard_S1_Failover_Mode2_Description");
            }
            else
            {
                lblIsEN54.Visibility = Visibility.Collapsed;
                chkIsEN54.Visibility = Visibility.Collapsed;
                lblFailover.Content = "3. " + UITextLookupConverter.GetText("Wizard_S1_Failover");
                lblMode1Desc.Content = "4. " + UITextLookupConverter.GetText("Wizard_S1_Failover_Mode1_Description");
                lblMode2Desc.Content = "5. " + UITextLookupConverter.GetText("Wizard_S1_Failover_Mode2_Description");
            }
            // Save stays hidden until Next reaches the final tab. Previous hides it again when
            // leaving that tab.
            RadButtonSave.Visibility = Visibility.Collapsed;
            _LOG.addInfoLogEvent("Log_Wizard_Started");
            // Sets the tab headers and visibility for the object's current IsEN54 value.
            ResetTabs();
        }

        /// <summary>
        /// Runs on every close attempt, including the one caused by setting DialogResult after a
        /// successful Save. A saved wizard only logs warnings for empty collections. An unsaved one
        /// asks the user: Cancel keeps the window open, No closes with a false result, and Yes
        /// validates and saves before closing.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The saved path never prompts. It accepts the close and records which collections are
            // still empty.
            if (_PRILALIOSaved)
            {
                DialogResult = true;
                if (_PRILALIO.PagingStations.Count == 0)
                    _LOG.addWarningLogEvent("Log_No_Paging_Station_Defined");
                if (_PRILALIO.Zones.Count == 0)
                    _LOG.addWarningLogEvent("Log_No_Zone_Defined");
                if (_PRILALIO.Schedules.Count == 0)
                    _LOG.addWarningLogEvent("Log_No_Schedule_Defined");
                if (_PRILALIO.AudioFiles.Count == 0)
                    _LOG.addWarningLogEvent("Log_No_AudioFile_Defined");
                if (_PRILALIO.Chimes.Count == 0)
                    _LOG.addWarningLogEvent("Log_No_Chime_Defined");
                _LOG.addInfoLogEvent("Log_Wizard_Data_Saved");
            }
            else
            {
                // The answer decides whether e.Cancel keeps the window open, whether the dialog
                // result is false, or whether a save is attempted first.
                MessageBoxResult result = MessageBox.Show(UITextLookupConverter.GetText("Wizard_ClosingMsg"), UITextLookupConverter.GetText("Wizard_ClosingTitle"), MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
                switch (result)
                {
                    case MessageBoxResult.Cancel:
                        e.Cancel = true;
                        break;
                    case MessageBoxResult.No:
                        DialogResult = false;
                        // Discarding also clears GlobalVar.IsValidate, just as a failed validation
                        // does further down.
                        GlobalVar.IsValidate = false;
                        break;
                    case MessageBoxResult.Yes:
                        {
                            // Validation runs before the file dialog, so an invalid configuration
                            // never reaches the save prompt.
                            Validation validation = _PRILALIO.Validate();
                            if (validation.IsValid)
                            {
                                // A Windows Forms save dialog is used from this WPF window, so the
                                // result is compared with the Forms DialogResult.OK value.
                                System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
                                dialog.Filter = UITextLookupConverter.GetText("Application_OpenFileType");
                                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    if (!_PRILALIO.saveBinaryFile(dialog.FileName))
                                    {
                                        MessageBox.Show(UITextLookupConverter.GetText("Wizard_FileSaveError"), UITextLookupConverter.GetText("Wizard_FileSaveErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Hand);
                                        // A failed write cancels the close, so the user stays in
                                        // the wizard with the data still in memory.
                                        e.Cancel = true;
                                        _LOG.addWarningLogEvent("Wizard_FileSaveError");
                                    }
                                    else
                                    {
                                        // Storing the path in the shared MainData lets the rest of
                                        // the program know which file now holds this
                                        // configuration.
                                        _Data.LoadedFilePath = dialog.FileName;
                                        _LOG.addInfoLogEvent("Log_Wizard_Data_Saved");
                                        DialogResult = true;
                                    }
                                }
                                else
                                {
                                    // Dismissing the save dialog counts as staying in the wizard,
                                    // not as discarding the data.
                                    e.Cancel = true;
                                }
                            }
                            else
                            {
                                // Each validation error is split at '|': the first part is a text
                                // key and the second is a detail. For example, "KeyA|Zone 3" adds
                                // a line made of the localized text for KeyA, then " - Zone 3". If
                                // an error has no '|', reading parts[1] throws. The empty catch
                                // then stops the loop and the message shows the errors collected
                                // before it.
                                string errors = "\n";
                                try
                                {
                                    foreach (string error in validation.Errors)
                                    {
                                        string[] parts = error.Split('|');
                                        errors = errors + "\n" + UITextLookupConverter.GetText(parts[0]) + " - " + parts[1];
                                    }
                                }
                                catch
                                {
                                }
                                MessageBox.Show(UITextLookupConverter.GetText("Wizard_FileSaveError_Validation_error") + errors, UITextLookupConverter.GetText("Wizard_FileSaveErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Hand);
                                // A close with invalid data is always cancelled, so the user can
                                // fix the errors in the wizard.
                                e.Cancel = true;
                                _LOG.addWarningLogEvent("Wizard_FileSaveError");
                                GlobalVar.IsValidate = false;
                            }
                        }
                        break;
                }
            }
            // This runs on every pass through the handler, including passes where e.Cancel keeps
            // the window open.
            _LOG.addInfoLogEvent("Log_Wizard_Closed");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the caret in the project name box, the first field of step 1, as soon as the
            // window is shown.
            txtProjectName.Focus();
        }

        /// <summary>
        /// Shared by the step-1 inputs. Pressing Return moves focus to the next control, so the
        /// user can move through the form with Enter as well as Tab.
        /// </summary>
        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                nextTabKey();
        }

        /// <summary>
        /// Moves focus from the control that currently has keyboard focus to the next one in tab
        /// order. It does nothing when the focused element is not a UIElement or nothing has focus.
        /// </summary>
        private void nextTabKey()
        {
            TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
            UIElement element = Keyboard.FocusedElement as UIElement;
            if (element != null)
                element.MoveFocus(request);
        }

        private void txtProjectName_Loaded(object sender, RoutedEventArgs e)
        {
            txtProjectName.Focus();
        }

        /// <summary>
        /// Publishes the current step number on the object. Normally the number is SelectedIndex +
        /// 1, so index 3 (tabStep4) gives 4. In EN54 projects, index 11 (tabStep11) gives 14
        /// instead of 12. Tab order by index is tabStep1 to tabStep10 at 0 to 9, tabStep101 at 10,
        /// tabStep11 at 11 and tabStep12 at 12.
        /// </summary>
        private void radTabControlMain_SelectionChanged(object sender, RoutedEventArgs e)
        {
            RadTabControl tabControl = (RadTabControl)sender;
            if (_PRILALIO.IsEN54 && tabControl.SelectedIndex == 11)
            {
                _PRILALIO.TabIndex = 14;
                return;
            }
            _PRILALIO.TabIndex = tabControl.SelectedIndex + 1;
        }

        /// <summary>
        /// Hooked to the paging-station button control in loadStepControls. It sends the user back
        /// to tabStep11, makes that the only enabled tab among its neighbours, shows Next and hides
        /// Save, and sets the step number to 12.
        /// </summary>
        private void uicPSButtonUI_ErrorReceived(object sender, EventArgs e)
        {
            tabStep10.IsEnabled = false;
            tabStep11.IsEnabled = true;
            tabStep12.IsEnabled = false;
            radTabControlMain.SelectedItem = tabStep11;
            RadButtonNext.Visibility = Visibility.Visible;
            RadButtonSave.Visibility = Visibility.Collapsed;
            _PRILALIO.TabIndex = 12;
            RadButtonNext.Visibility = Visibility.Visible;
            RadButtonSave.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Hooked to the GPZ control inside Step11EN54Grid. On the EN54 route, tabStep7 and
        /// tabStep101 come just before tabStep11, so both are disabled along with tabStep12 while
        /// the user is returned to tabStep11.
        /// </summary>
        private void uicGPZUI_ErrorReceived(object sender, EventArgs e)
        {
            tabStep7.IsEnabled = false;
            tabStep101.IsEnabled = false;
            tabStep11.IsEnabled = true;
            tabStep12.IsEnabled = false;
            radTabControlMain.SelectedItem = tabStep11;
            RadButtonNext.Visibility = Visibility.Visible;
            RadButtonSave.Visibility = Visibility.Collapsed;
            _PRILALIO.TabIndex = 12;
            RadButtonNext.Visibility = Visibility.Visible;
            RadButtonSave.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Hooked to the zones control. It returns the user to the zones tab (tabStep4, step number
        /// 4) and disables the tabs next to it on the active route: 3 and 5 on the normal route,
        /// and 1 and 7 on the EN54 route, where tabStep4 lies between those two.
        /// </summary>
        private void uicZones_ErrorReceived(object sender, EventArgs e)
        {
            if (!_PRILALIO.IsEN54)
            {
                tabStep3.IsEnabled = false;
                tabStep4.IsEnabled = true;
                tabStep5.IsEnabled = false;
                radTabControlMain.SelectedItem = tabStep4;
                _PRILALIO.TabIndex = 4;
                return;
            }
            tabStep1.IsEnabled = false;
            tabStep4.IsEnabled = true;
            tabStep7.IsEnabled = false;
            radTabControlMain.SelectedItem = tabStep4;
            _PRILALIO.TabIndex = 4;
        }

        /// <summary>
        /// Reverses the Next handler's move for the current index: it re-enables the previous tab
        /// on the active route, disables the current one and selects the previous one. The wait
        /// cursor is shown for the whole step, including the temporary save.
        /// </summary>
        private void RadButtonPrevious_Click(object sender, RoutedEventArgs e)
        {
            using (new WaitCursor(Cursors.Wait))
            {
                // Writes a working copy to a relative path, which resolves against the process's
                // current directory, before the tab changes.
                _PRILALIO.saveBinaryFile("_temp.idx");
                if (_PRILALIO.IsEN54)
                {
                    // EN54 route backwards: index 3 goes to 0, 6 to 3, 10 to 6, 11 to 10 and 12 to
                    // 11. The remaining cases handle tabs that ResetTabs collapses on this route.
                    switch (radTabControlMain.SelectedIndex)
                    {
                        // Already on the first tab: it stays selected and Previous is hidden,
                        // because there is nothing before it.
                        case 0:
                            radTabControlMain.SelectedItem = tabStep1;
                            RadButtonPrevious.Visibility = Visibility.Hidden;
                            break;
                        case 1:
                            tabStep1.IsEnabled = true;
                            tabStep2.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep1;
                            RadButtonPrevious.Visibility = Visibility.Hidden;
                            // Returning to step 1 takes the snapshot that the next Next press
                            // compares against. For example, with 16 channels saved here, setting
                            // 8 in step 1 will be rejected and reverted to 16.
                            _TmpChannels = _PRILALIO.Channels;
                            _TmpFailover = _PRILALIO.HasFailover;
                            break;
                        case 2:
                            tabStep2.IsEnabled = true;
                            tabStep3.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep2;
                            break;
                        case 3:
                            tabStep1.IsEnabled = true;
                            tabStep4.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep1;
                            _TmpChannels = _PRILALIO.Channels;
                            _TmpFailover = _PRILALIO.HasFailover;
                            break;
                        case 4:
                            tabStep4.IsEnabled = true;
                            tabStep5.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep4;
                            break;
                        case 5:
                            tabStep5.IsEnabled = true;
                            tabStep6.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep5;
                            break;
                        // On the EN54 route, the audio-file tab (tabStep7) follows the zones tab
                        // (tabStep4) directly, so going back from it skips tabs 5 and 6.
                        case 6:
                            tabStep4.IsEnabled = true;
                            tabStep7.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep4;
                            break;
                        case 7:
                            tabStep7.IsEnabled = true;
                            tabStep8.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep7;
                            break;
                        case 8:
                            tabStep8.IsEnabled = true;
                            tabStep9.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep8;
                            break;
                        case 9:
                            tabStep9.IsEnabled = true;
                            tabStep10.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep9;
                            break;
                        // From the amplifier tab (tabStep101, index 10), the EN54 route goes back
                        // to the audio-file tab.
                        case 10:
                            tabStep7.IsEnabled = true;
                            tabStep101.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep7;
                            break;
                        case 11:
                            tabStep101.IsEnabled = true;
                            tabStep11.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep101;
                            break;
                        // Leaving the final tab brings back Next and hides Save, which are swapped
                        // by Next when it enters the last tab.
                        case 12:
                            tabStep11.IsEnabled = true;
                            tabStep12.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep11;
                            RadButtonNext.Visibility = Visibility.Visible;
                            RadButtonSave.Visibility = Visibility.Collapsed;
                            break;
                    }
                }
                else
                {
                    switch (radTabControlMain.SelectedIndex)
                    {
                        case 0:
                            radTabControlMain.SelectedItem = tabStep1;
                            RadButtonPrevious.Visibility = Visibility.Hidden;
                            break;
                        case 1:
                            tabStep1.IsEnabled = true;
                            tabStep2.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep1;
                            RadButtonPrevious.Visibility = Visibility.Hidden;
                            _TmpChannels = _PRILALIO.Channels;
                            _TmpFailover = _PRILALIO.HasFailover;
                            break;
                        case 2:
                            tabStep2.IsEnabled = true;
                            tabStep3.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep2;
                            break;
                        case 3:
                            tabStep3.IsEnabled = true;
                            tabStep4.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep3;
                            break;
                        case 4:
                            tabStep4.IsEnabled = true;
                            tabStep5.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep4;
                            break;
                        case 5:
                            tabStep5.IsEnabled = true;
                            tabStep6.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep5;
                            break;
                        case 6:
                            tabStep6.IsEnabled = true;
                            tabStep7.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep6;
                            break;
                        case 7:
                            tabStep7.IsEnabled = true;
                            tabStep8.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep7;
                            break;
                        case 8:
                            tabStep8.IsEnabled = true;
                            tabStep9.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep8;
                            break;
                        case 9:
                            tabStep9.IsEnabled = true;
                            tabStep10.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep9;
                            break;
                        // On the normal route tabStep101 (index 10) is collapsed, so both index 10
                        // and tabStep11 (index 11) go back to tabStep10.
                        case 10:
                        case 11:
                            tabStep10.IsEnabled = true;
                            tabStep11.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep10;
                            break;
                        case 12:
                            tabStep11.IsEnabled = true;
                            tabStep12.IsEnabled = false;
                            radTabControlMain.SelectedItem = tabStep11;
                            RadButtonNext.Visibility = Visibility.Visible;
                            RadButtonSave.Visibility = Visibility.Collapsed;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Switching the EN54 option clears Mode_8_1 and disables every numbered step tab except
        /// step 1. ResetTabs then lays the tabs out again for the object's IsEN54 value, so the
        /// user has to move forward again with Next from step 1.
        /// </summary>
        private void chkIsEN54_Click(object sender, RoutedEventArgs e)
        {
            _PRILALIO.Mode_8_1 = false;
            tabStep1.IsEnabled = true;
            tabStep2.IsEnabled = false;
            tabStep3.IsEnabled = false;
            tabStep4.IsEnabled = false;
            tabStep5.IsEnabled = false;
            tabStep6.IsEnabled = false;
            tabStep7.IsEnabled = false;
            tabStep8.IsEnabled = false;
            tabStep9.IsEnabled = false;
            tabStep10.IsEnabled = false;
            tabStep11.IsEnabled = false;
            tabStep12.IsEnabled = false;
            ResetTabs();
        }

        /// <summary>
        /// Called from the constructor, from the EN54 check box and at the start of every Next
        /// press. It first makes steps 1–12 visible. On the EN54 route it then gives six numbered
        /// headers to tabStep1, 4, 7, 101, 11 and 12 and collapses the rest. On the normal route it
        /// gives all twelve headers and collapses tabStep101.
        /// </summary>
        private void ResetTabs()
        {
            tabStep1.Visibility = Visibility.Visible;
            tabStep2.Visibility = Visibility.Visible;
            tabStep3.Visibility = Visibility.Visible;
            tabStep4.Visibility = Visibility.Visible;
            tabStep5.Visibility = Visibility.Visible;
            tabStep6.Visibility = Visibility.Visible;
            tabStep7.Visibility = Visibility.Visible;
            tabStep8.Visibility = Visibility.Visible;
            tabStep9.Visibility = Visibility.Visible;
            tabStep10.Visibility = Visibility.Visible;
            tabStep11.Visibility = Visibility.Visible;
            tabStep12.Visibility = Visibility.Visible;
            if (_PRILALIO.IsEN54)
            {
                tabStep1.Header = UITextLookupConverter.GetText("WizardEN54_Step1");
                // Tabs 2 and 3 have blank headers on the EN54 route, in addition to being
                // collapsed below.
                tabStep2.Header = "";
                tabStep3.Header = "";
                tabStep4.Header = UITextLookupConverter.GetText("WizardEN54_Step2");
                tabStep7.Header = UITextLookupConverter.GetText("WizardEN54_Step3");
                tabStep101.Header = UITextLookupConverter.GetText("WizardEN54_Step4");
                tabStep11.Header = UITextLookupConverter.GetText("WizardEN54_Step5");
                tabStep12.Header = UITextLookupConverter.GetText("WizardEN54_Step6");
                tabStep2.Visibility = Visibility.Collapsed;
                tabStep3.Visibility = Visibility.Collapsed;
                tabStep5.Visibility = Visibility.Collapsed;
                tabStep6.Visibility = Visibility.Collapsed;
                tabStep8.Visibility = Visibility.Collapsed;
                tabStep9.Visibility = Visibility.Collapsed;
                tabStep10.Visibility = Visibility.Collapsed;
                // tabStep101 is shown only on the EN54 route. The normal branch below collapses
                // it.
                tabStep101.Visibility = Visibility.Visible;
                return;
            }
            tabStep1.Header = UITextLookupConverter.GetText("Wizard_Step1");
            tabStep2.Header = UITextLookupConverter.GetText("Wizard_Step2");
            tabStep3.Header = UITextLookupConverter.GetText("Wizard_Step3");
            tabStep4.Header = UITextLookupConverter.GetText("Wizard_Step4");
            tabStep5.Header = UITextLookupConverter.GetText("Wizard_Step5");
            tabStep6.Header = UITextLookupConverter.GetText("Wizard_Step6");
            tabStep7.Header = UITextLookupConverter.GetText("Wizard_Step7");
            tabStep8.Header = UITextLookupConverter.GetText("Wizard_Step8");
            tabStep9.Header = UITextLookupConverter.GetText("Wizard_Step9");
            tabStep10.Header = UITextLookupConverter.GetText("Wizard_Step10");
            tabStep11.Header = UITextLookupConverter.GetText("Wizard_Step11");
            tabStep12.Header = UITextLookupConverter.GetText("Wizard_Step12");
            tabStep101.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Used only on the EN54 route when leaving step 1 again. It creates the amplifier list if
        /// it is empty, then rewrites the primary and backup amp assignments on every existing
        /// output for the current channel count and mode.
        /// </summary>
        private void UpdateOutputAmplifiers()
        {
            int amplifierTotal = _PRILALIO.PrimaryAmplifierCount + _PRILALIO.BackupAmplifierCount;
            // Only an empty list is filled. Primaries come first as "Amplifier n", then backups as
            // "Amplifier-backup k", and the index runs on across both. For example, primary 2 and
            // backup 1 give Amplifier 1 (1), Amplifier 2 (2) and Amplifier-backup 1 (3).
            if (_PRILALIO.Amplifiers.Count == 0)
            {
                for (int index = _PRILALIO.Amplifiers.Count + 1; index < amplifierTotal + 1; index++)
                {
                    if (index <= _PRILALIO.PrimaryAmplifierCount)
                        _PRILALIO.Amplifiers.Add(new Amplifier("Amplifier " + index.ToString(), index));
                    else
                        _PRILALIO.Amplifiers.Add(new Amplifier("Amplifier-backup " + (index - _PRILALIO.PrimaryAmplifierCount).ToString(), index));
                }
            }
            int ampIndex = 0;
            int ampChannel = 0;
            int outputIndex = 0;
            int channelCount = 0;
            // Backup amplifier numbering starts right after the last primary. With 4 primaries,
            // the first backup index is 5.
            int backupIndex = _PRILALIO.PrimaryAmplifierCount + 1;
            for (int channel = 0; channel < _PRILALIO.Channels; channel++)
            {
                // Two channels per amplifier: channels 0 and 1 map to amp 1, and channels 2 and 3
                // to amp 2.
                ampIndex = Convert.ToInt32(Math.Ceiling((channel + 1) / 2f));
                ampChannel++;
                // In Mode_8_1 the amp channel wraps here, so it alternates 1, 2, 1, 2. This means
                // the inner check below never sees a value above 2, and backupIndex stays at its
                // starting value.
                if (ampChannel > 2 && _PRILALIO.Mode_8_1)
                    ampChannel = 1;
                outputIndex = channel;
                // Normal mode: the amp channel alternates 1, 2, and the backup index moves up
                // every second channel. With 4 primaries, channels 0 to 3 get (ampChannel,
                // ampIndex, backup) of (1,1,5), (2,1,5), (1,2,6) and (2,2,6). The backup channel
                // copies the primary channel.
                if (!_PRILALIO.Mode_8_1)
                {
                    if (ampChannel > 2)
                    {
                        ampChannel = 1;
                        backupIndex++;
                    }
                    ampIndex = Convert.ToInt32(Math.Ceiling((outputIndex + 1) / 2f));
                    // Channels beyond the current output count are skipped. Only outputs that
                    // already exist are reassigned, and none are created here.
                    if (channel < _PRILALIO.Outputs.Count)
                    {
                        _PRILALIO.Outputs[channel].AmpChannel = ampChannel;
                        _PRILALIO.Outputs[channel].AmpIndex = ampIndex;
                        _PRILALIO.Outputs[channel].AmpIndexBackup = backupIndex;
                        _PRILALIO.Outputs[channel].AmpChannelBackup = ampChannel;
                    }
                }
                else
                {
                    channelCount++;
                    if (channelCount > 8)
                    {
                        if (ampChannel > 2)
                        {
                            ampChannel = 1;
                            backupIndex++;
                        }
                        channelCount = 0;
                    }
                    if (channel < _PRILALIO.Outputs.Count)
                    {
                        _PRILALIO.Outputs[channel].AmpChannel = ampChannel;
                        _PRILALIO.Outputs[channel].AmpIndex = ampIndex;
                        _PRILALIO.Outputs[channel].AmpIndexBackup = backupIndex;
                        _PRILALIO.Outputs[channel].AmpChannelBackup = ampChannel;
                    }
                }
            }
        }

        /// <summary>
        /// Moves forward by SelectedIndex: it checks the current step where needed, prepares data
        /// for the next tab, then enables only that tab and selects it. ForceCursor and the
        /// WaitCursor block keep the wait cursor shown while the temporary save and any object
        /// population run.
        /// </summary>
        private void RadButtonNext_Click(object sender, RoutedEventArgs e)
        {
            this.ForceCursor = true;
            using (new WaitCursor(Cursors.Wait))
            {
                _PRILALIO.saveBinaryFile("_temp.idx");
                // Re-applies headers and visibility first, so a route change made in step 1 takes
                // effect before the switch below chooses the next tab.
                ResetTabs();
                if (_PRILALIO.IsEN54)
                {
                    switch (radTabControlMain.SelectedIndex)
                    {
                        case 0:
                            // A project name is required. The handler returns with focus in the
                            // name box, and the tabs stay as they were.
                            if (string.IsNullOrEmpty(txtProjectName.Text))
                            {
                                MessageBox.Show(UITextLookupConverter.GetText("Wizard_S1_ProjectNameRequired"), UITextLookupConverter.GetText("Wizard_S1_ProjectNameRequiredTitle"), MessageBoxButton.OK, MessageBoxImage.Hand);
                                txtProjectName.Focus();
                                return;
                            }
                            tabStep1.IsEnabled = false;
                            tabStep4.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep4;
                            RadButtonPrevious.Visibility = Visibility.Visible;
                            // The first exit from step 1 builds the object. Later exits reject a
                            // lower channel count or removed failover with a message and restore
                            // the snapshot values. Otherwise they append outputs for any added
                            // channels, reassign amplifiers, and add any missing failover units.
                            if (!_ObjectLoaded)
                            {
                                UpdatePRILALIO();
                                _LOG.addInfoLogEvent("Log_Load_PRILALIO_Objects");
                            }
                            else if (_TmpChannels > _PRILALIO.Channels || _TmpFailover && !_PRILALIO.HasFailover)
                            {
                                MessageBox.Show(UITextLookupConverter.GetText("Wizard_Channels_Failovers_Removed_Error_Message"), UITextLookupConverter.GetText("Wizard_Channels_Failovers_Removed_Data_Changed"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                _PRILALIO.Channels = _TmpChannels;
                                _PRILALIO.HasFailover = _TmpFailover;
                            }
                            else
                            {
                                // Channels are only appended. For example, a snapshot of 16 and a
                                // new value of 24 add outputs for channels 16 to 23.
                                if (_PRILALIO.Channels > _TmpChannels)
                                    UpdatePRILALIOChannels();
                                if (_PRILALIO.IsEN54)
                                    UpdateOutputAmplifiers();
                                AddFailovers();
                            }
                            // Set on every exit from step 1, whatever the branch above did.
                            _PRILALIO.UseWizardValidation = true;
                            // Builds all step controls on the first call and rebuilds only the
                            // input and output steps after that, so they match the current channel
                            // and DSP layout.
                            loadStepControls();
                            break;
                        // EN54 route forward: index 0 goes to tabStep4, 3 to tabStep7, 6 to
                        // tabStep101, 10 to tabStep11 and 11 to tabStep12.
                        case 3:
                            tabStep4.IsEnabled = false;
                            tabStep7.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep7;
                            break;
                        case 4:
                            tabStep5.IsEnabled = false;
                            tabStep6.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep6;
                            break;
                        case 5:
                            tabStep6.IsEnabled = false;
                            tabStep7.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep7;
                            break;
                        case 6:
                            tabStep7.IsEnabled = false;
                            tabStep101.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep101;
                            break;
                        case 7:
                            tabStep8.IsEnabled = false;
                            tabStep9.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep9;
                            break;
                        // Before the step-10 tab is shown, its control is given the control inputs
                        // enabled at this point.
                        case 8:
                            _uicCtiInputScheduleUI.UpdateData(_PRILALIO.getEnabledControlInputs);
                            tabStep9.IsEnabled = false;
                            tabStep10.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep10;
                            break;
                        case 9:
                            _uicCtiInputScheduleUI.UpdateData(_PRILALIO.getEnabledControlInputs);
                            tabStep10.IsEnabled = false;
                            tabStep101.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep101;
                            break;
                        case 10:
                            tabStep101.IsEnabled = false;
                            tabStep11.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep11;
                            break;
                        // Entering the final tab swaps Next for Save and rebuilds the cabling rows
                        // from scratch. Without any DSP the list stays empty.
                        case 11:
                            {
                                RadButtonNext.Visibility = Visibility.Collapsed;
                                RadButtonSave.Visibility = Visibility.Visible;
                                tabStep11.IsEnabled = false;
                                tabStep12.IsEnabled = true;
                                radTabControlMain.SelectedItem = tabStep12;
                                _DeviceConnections.Clear();
                                if (_PRILALIO.PDXDSPs.Count <= 0)
                                    break;
                                // In Mode_8_1 with CT16S units there is one secondary row per BOB.
                                // Even-numbered BOBs carry the odd channels and odd-numbered BOBs
                                // the even channels. Two BOBs share a CT16S unit (bob / 2) and six
                                // share a DSP (bob / 6), and an index beyond the unit count falls
                                // back to 0.
                                if (_PRILALIO.CT16SCount != 0 && _PRILALIO.Mode_8_1)
                                {
                                    int dspIndex = 0;
                                    int ct16sIndex = 0;
                                    int port = 1;
                                    for (int bob = 0; bob < _PRILALIO.PDXBOBCount; bob++)
                                    {
                                        string channels;
                                        if (bob % 2 == 0)
                                            channels = "1,3,5,7,9,11,13,15";
                                        else
                                            channels = "2,4,6,8,10,12,14,16";
                                        dspIndex = bob / 6;
                                        if (dspIndex >= _PRILALIO.PDXDSPCount)
                                            dspIndex = 0;
                                        ct16sIndex = bob / 2;
                                        if (ct16sIndex >= _PRILALIO.CT16SCount)
                                            ct16sIndex = 0;
                                        string dspName = _PRILALIO.PDXDSPs[dspIndex].Name;
                                        string ct16sName = _PRILALIO.CT16Ss[ct16sIndex].Name;
                                        string connector;
                                        // Ports 1–4 map to C-1 to C-4 and ports 5–6 map to D-1 and
                                        // D-2, then the count wraps. BOB 4 gets D-1, and BOB 6
                                        // gets C-1 on the second DSP.
                                        if (port < 5)
                                            connector = "C-" + port.ToString();
                                        else
                                            connector = "D-" + (port - 4).ToString();
                                        _DeviceConnections.Add(new DeviceConnection("", dspName, connector, "N/A", ct16sName, channels, "Secondary"));
                                        port++;
                                        if (port > 6)
                                            port = 1;
                                    }
                                }
                                // One primary row per output. Without CT16S the target is "Amp n"
                                // with n = ChannelIndex / 8 + 1. With CT16S it is "CT16s n" with n
                                // = ChannelIndex / 16 + 1. The target channel is ChannelIndex % 16
                                // + 1. For example, ChannelIndex 17 gives row "18" and channel 2,
                                // on Amp 3 or on CT16s 2.
                                foreach (AudioOutput output in _PRILALIO.Outputs)
                                {
                                    if (_PRILALIO.CT16SCount == 0)
                                        _DeviceConnections.Add(new DeviceConnection((output.ChannelIndex + 1).ToString(), "PDP-BOB " + output.BobIndex, output.BobChannel.ToString(), output.BobIndex.ToString(), "Amp " + (output.ChannelIndex / 8 + 1), (output.ChannelIndex % 16 + 1).ToString(), "Primary"));
                                    else
                                        _DeviceConnections.Add(new DeviceConnection((output.ChannelIndex + 1).ToString(), "PDP-BOB " + output.BobIndex, output.BobChannel.ToString(), output.BobIndex.ToString(), "CT16s " + (output.ChannelIndex / 16 + 1), (output.ChannelIndex % 16 + 1).ToString(), "Primary"));
                                }
                                // Secondary BOB rows are added only when CT16S units exist outside
                                // Mode_8_1. The Mode_8_1 secondary rows were already added above.
                                if (_PRILALIO.CT16SCount == 0 || _PRILALIO.Mode_8_1)
                                    break;
                                // Secondary BOB numbers continue after the primary BOBs. bobOffset
                                // goes up at each output whose ChannelIndex is a multiple of 8, so
                                // with 2 primary BOBs, channels 0–7 map to "PDP-BOB 3" and
                                // channels 8–15 to "PDP-BOB 4".
                                int bobOffset = 0;
                                foreach (AudioOutput output in _PRILALIO.Outputs)
                                {
                                    if (output.ChannelIndex % 8 == 0)
                                        bobOffset++;
                                    _DeviceConnections.Add(new DeviceConnection((output.ChannelIndex + 1).ToString(), "PDP-BOB " + (_PRILALIO.PDXBOBCount + bobOffset), output.BobChannel.ToString(), output.BobIndex.ToString(), "CT16s " + (output.ChannelIndex / 16 + 1), (output.ChannelIndex % 16 + 1).ToString(), "Secondary"));
                                }
                            }
                            break;
                    }
                }
                else
                {
                    // Normal route forward: each index moves one tab on, from tabStep1 up to
                    // tabStep10. Index 9 and index 10 (tabStep101, which is collapsed here) both
                    // lead to tabStep11.
                    switch (radTabControlMain.SelectedIndex)
                    {
                        case 0:
                            if (string.IsNullOrEmpty(txtProjectName.Text))
                            {
                                // The thread's UI culture is replaced only while this message box
                                // is built and shown. Both GetText lookups run under the replaced
                                // culture, and the previous culture is restored before focus
                                // returns to the name box.
                                CultureInfo previousUICulture = Thread.CurrentThread.CurrentUICulture;
                                Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CHS");
                                MessageBox.Show(this, UITextLookupConverter.GetText("Wizard_S1_ProjectNameRequired"), UITextLookupConverter.GetText("Wizard_S1_ProjectNameRequiredTitle"), MessageBoxButton.OK, MessageBoxImage.Hand);
                                Thread.CurrentThread.CurrentUICulture = previousUICulture;
                                txtProjectName.Focus();
                                return;
                            }
                            tabStep1.IsEnabled = false;
                            tabStep2.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep2;
                            RadButtonPrevious.Visibility = Visibility.Visible;
                            if (!_ObjectLoaded)
                            {
                                UpdatePRILALIO();
                                _LOG.addInfoLogEvent("Log_Load_PRILALIO_Objects");
                            }
                            else if (_TmpChannels > _PRILALIO.Channels || _TmpFailover && !_PRILALIO.HasFailover)
                            {
                                MessageBox.Show(UITextLookupConverter.GetText("Wizard_Channels_Failovers_Removed_Error_Message"), UITextLookupConverter.GetText("Wizard_Channels_Failovers_Removed_Data_Changed"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                _PRILALIO.Channels = _TmpChannels;
                                _PRILALIO.HasFailover = _TmpFailover;
                            }
                            else
                            {
                                // Unlike the EN54 route, the amplifier assignments are not
                                // rewritten here. Outputs on this route are created without amp
                                // data.
                                if (_PRILALIO.Channels > _TmpChannels)
                                    UpdatePRILALIOChannels();
                                AddFailovers();
                            }
                            _PRILALIO.UseWizardValidation = true;
                            loadStepControls();
                            break;
                        case 1:
                            tabStep2.IsEnabled = false;
                            tabStep3.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep3;
                            break;
                        case 2:
                            tabStep3.IsEnabled = false;
                            tabStep4.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep4;
                            break;
                        case 3:
                            tabStep4.IsEnabled = false;
                            tabStep5.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep5;
                            break;
                        case 4:
                            tabStep5.IsEnabled = false;
                            tabStep6.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep6;
                            break;
                        case 5:
                            tabStep6.IsEnabled = false;
                            tabStep7.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep7;
                            break;
                        case 6:
                            tabStep7.IsEnabled = false;
                            tabStep8.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep8;
                            break;
                        case 7:
                            tabStep8.IsEnabled = false;
                            tabStep9.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep9;
                            break;
                        // Before the control-input schedule step is shown, its control is updated
                        // with the control inputs enabled at this point.
                        case 8:
                            _uicCtiInputScheduleUI.UpdateData(_PRILALIO.getEnabledControlInputs);
                            tabStep9.IsEnabled = false;
                            tabStep10.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep10;
                            break;
                        case 9:
                        case 10:
                            {
                                tabStep10.IsEnabled = false;
                                tabStep11.IsEnabled = true;
                                radTabControlMain.SelectedItem = tabStep11;
                                // Builds two lists: emergency items and normal items. Each takes
                                // audio files first, then chimes, split by IsEmergency. The lists
                                // are rebuilt on every pass through this step, so changes made in
                                // the earlier file and chime steps show up on the buttons.
                                ObservableCollection<AudioFile> emergencyFiles = new ObservableCollection<AudioFile>();
                                foreach (AudioFile file in _PRILALIO.AudioFiles)
                                {
                                    if (file.IsEmergency)
                                        emergencyFiles.Add(file);
                                }
                                foreach (AudioFile chime in _PRILALIO.Chimes)
                                {
                                    if (chime.IsEmergency)
                                        emergencyFiles.Add(chime);
                                }
                                ObservableCollection<AudioFile> normalFiles = new ObservableCollection<AudioFile>();
                                foreach (AudioFile file in _PRILALIO.AudioFiles)
                                {
                                    if (!file.IsEmergency)
                                        normalFiles.Add(file);
                                }
                                foreach (AudioFile chime in _PRILALIO.Chimes)
                                {
                                    if (!chime.IsEmergency)
                                        normalFiles.Add(chime);
                                }
                                // Every button on every paging station gets the same list
                                // instances, the station as its owner, the currently enabled
                                // inputs and outputs, and the schedules. Its zone info is also
                                // refreshed from the current zones before the button step opens.
                                foreach (PagingStation station in _PRILALIO.PagingStations)
                                {
                                    foreach (PagingStationButton button in station.Buttons)
                                    {
                                        button.ButtonInfo.EmergencyMessages = emergencyFiles;
                                        button.ButtonInfo.KeyFunctions = _keybuttons;
                                        button.ButtonInfo.AudioFiles = normalFiles;
                                        button.ButtonInfo.DisplayPSName = "";
                                        button.ButtonInfo.DeviceOwner = station.Name;
                                        button.ButtonInfo.PagingStation = station;
                                        button.ButtonInfo.PagingStationButton = button;
                                        button.ButtonInfo.AudioInputs = _PRILALIO.getEnabledAudioInputs;
                                        button.ButtonInfo.SystemControlOutputs = _PRILALIO.getEnabledControlOutputs;
                                        button.ButtonInfo.Schedules = _PRILALIO.Schedules;
                                        button.Action.updateZoneInfoList(_PRILALIO.Zones);
                                    }
                                }
                            }
                            break;
                        // Final tab on the normal route: Save replaces Next, and the cabling list
                        // is rebuilt from DSP inputs, any CT16S links and the outputs.
                        case 11:
                            RadButtonNext.Visibility = Visibility.Collapsed;
                            RadButtonSave.Visibility = Visibility.Visible;
                            tabStep11.IsEnabled = false;
                            tabStep12.IsEnabled = true;
                            radTabControlMain.SelectedItem = tabStep12;
                            _DeviceConnections.Clear();
                            if (_PRILALIO.PDXDSPs.Count > 0)
                            {
                                foreach (PDXDSP dsp in _PRILALIO.PDXDSPs)
                                {
                                    foreach (AudioInput input in dsp.Inputs)
                                    {
                                        string inputConnector;
                                        // DSP inputs 1–4 map to connectors A-1 to A-4, and input 5
                                        // and above map to B-(n-4). For example, input 6 maps to
                                        // B-2.
                                        if (input.Input < 5)
                                            inputConnector = "A-" + input.Input.ToString();
                                        else
                                            inputConnector = "B-" + (input.Input - 4).ToString();
                                        _DeviceConnections.Add(new DeviceConnection("", input.Name, "1", "N/A", dsp.Name, inputConnector, ""));
                                    }
                                    // A DSP with exactly six inputs also gets PDC left and right
                                    // audio rows on B-3 and B-4, the two B connectors after B-2.
                                    if (dsp.Inputs.Count() == 6)
                                    {
                                        _DeviceConnections.Add(new DeviceConnection("", "PDC Audio Left", "1", "N/A", dsp.Name, "B-3", ""));
                                        _DeviceConnections.Add(new DeviceConnection("", "PDC Audio Right", "2", "N/A", dsp.Name, "B-4", ""));
                                    }
                                }
                                // In Mode_8_1 with CT16S units, each unit gets two secondary rows,
                                // odd channels then even channels, on consecutive ports. Three
                                // units share a DSP (ct16s / 3). Unit 0 uses C-1 and C-2, unit 1
                                // uses C-3 and C-4, unit 2 uses D-1 and D-2, and unit 3 starts
                                // again at C-1 on the second DSP.
                                if (_PRILALIO.CT16SCount != 0 && _PRILALIO.Mode_8_1)
                                {
                                    int dspIndex = 0;
                                    int ct16sIndex = 0;
                                    int port = 1;
                                    for (int ct16s = 0; ct16s < _PRILALIO.CT16SCount; ct16s++)
                                    {
                                        dspIndex = ct16s / 3;
                                        if (dspIndex >= _PRILALIO.PDXDSPCount)
                                            dspIndex = 0;
                                        ct16sIndex = ct16s;
                                        if (ct16sIndex >= _PRILALIO.CT16SCount)
                                            ct16sIndex = 0;
                                        string dspName = _PRILALIO.PDXDSPs[dspIndex].Name;
                                        string ct16sName = _PRILALIO.CT16Ss[ct16sIndex].Name;
                                        string connector;
                                        if (port < 5)
                                            connector = "C-" + port.ToString();
                                        else
                                            connector = "D-" + (port - 4).ToString();
                                        string channels = "1,3,5,7,9,11,13,15";
                                        _DeviceConnections.Add(new DeviceConnection("", dspName, connector, "N/A", ct16sName, channels, "Secondary"));
                                        port++;
                                        if (port < 5)
                                            connector = "C-" + port.ToString();
                                        else
                                            connector = "D-" + (port - 4).ToString();
                                        channels = "2,4,6,8,10,12,14,16";
                                        _DeviceConnections.Add(new DeviceConnection("", dspName, connector, "N/A", ct16sName, channels, "Secondary"));
                                        port++;
                                        if (port > 6)
                                            port = 1;
                                    }
                                }
                                // Primary output rows use the same Amp/CT16s numbering as on the
                                // EN54 route.
                                foreach (AudioOutput output in _PRILALIO.Outputs)
                                {
                                    if (_PRILALIO.CT16SCount == 0)
                                        _DeviceConnections.Add(new DeviceConnection((output.ChannelIndex + 1).ToString(), "PDP-BOB " + output.BobIndex, output.BobChannel.ToString(), output.BobIndex.ToString(), "Amp " + (output.ChannelIndex / 8 + 1), (output.ChannelIndex % 16 + 1).ToString(), "Primary"));
                                    else
                                        _DeviceConnections.Add(new DeviceConnection((output.ChannelIndex + 1).ToString(), "PDP-BOB " + output.BobIndex, output.BobChannel.ToString(), output.BobIndex.ToString(), "CT16s " + (output.ChannelIndex / 16 + 1), (output.ChannelIndex % 16 + 1).ToString(), "Primary"));
                                }
                                // The secondary BOB rows are numbered after the primary BOBs, as
                                // on the EN54 route.
                                if (_PRILALIO.CT16SCount != 0 && !_PRILALIO.Mode_8_1)
                                {
                                    int bobOffset = 0;
                                    foreach (AudioOutput output in _PRILALIO.Outputs)
                                    {
                                        if (output.ChannelIndex % 8 == 0)
                                            bobOffset++;
                                        _DeviceConnections.Add(new DeviceConnection((output.ChannelIndex + 1).ToString(), "PDP-BOB " + (_PRILALIO.PDXBOBCount + bobOffset), output.BobChannel.ToString(), output.BobIndex.ToString(), "CT16s " + (output.ChannelIndex / 16 + 1), (output.ChannelIndex % 16 + 1).ToString(), "Secondary"));
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Validates the object and shows any errors without saving. A valid object is written to a
        /// path the user picks, and the window closes with a true result. Any exception is reported
        /// and logged instead of escaping the handler. The finally block puts back the arrow cursor
        /// on every path, including after the wait cursor set before writing.
        /// </summary>
        private void RadButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    Validation validation = _PRILALIO.Validate();
                    if (!validation.IsValid)
                    {
                        // The failure key is inserted at the front, so it appears above the
                        // individual errors in the display.
                        validation.Errors.Insert(0, "System_Save_failed");
                        SystemTree.DisplayError displayError = new SystemTree.DisplayError(validation);
                        // The error display runs on a separate background thread, so this handler
                        // returns at once. Because the thread is a background thread, it does not
                        // keep the process alive on exit.
                        new Thread(new ThreadStart(displayError.Display)) { IsBackground = true, Name = "Error Display" }.Start();
                    }
                    else
                    {
                        System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
                        dialog.Filter = UITextLookupConverter.GetText("Application_OpenFileType");
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            this.Cursor = Cursors.Wait;
                            // A failed write leaves _PRILALIOSaved false and the window open, so
                            // closing later still prompts the user.
                            if (!_PRILALIO.saveBinaryFile(dialog.FileName))
                            {
                                using (new WaitCursor(Cursors.Wait))
                                {
                                    MessageBox.Show(UITextLookupConverter.GetText("Wizard_FileSaveError"), UITextLookupConverter.GetText("Wizard_FileSaveErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                                _LOG.addWarningLogEvent("Log_Save_Binary_File_Failed");
                            }
                            else
                            {
                                _PRILALIOSaved = true;
                                _Data.LoadedFilePath = dialog.FileName;
                                _LOG.addInfoLogEvent("Log_Save_Binary_File_Succeeded");
                                // Setting DialogResult closes the window. _PRILALIOSaved tells
                                // Window_Closing to skip the unsaved-data prompt.
                                DialogResult = true;
                                Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(UITextLookupConverter.GetText("Wizard_FileSaveError"), UITextLookupConverter.GetText("Wizard_FileSaveErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    _LOG.addErrorLogEvent("Log_Save_File_Failed", ex.ToString(), "Wizard");
                }
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Full population on the first exit from step 1, in this order: DSPs, outputs from channel
        /// 0, failover units, then amplifiers (EN54 only). Setting _ObjectLoaded makes later exits
        /// from step 1 use the snapshot comparison.
        /// </summary>
        private void UpdatePRILALIO()
        {
            CreateCorrectNumberOfPDXDSP();
            AddUpdateChannels(false);
            AddFailovers();
            AddAmplifiers();
            _ObjectLoaded = true;
        }

        /// <summary>
        /// Channel growth only: outputs are appended from _TmpChannels onward and missing failover
        /// units are added. Amplifiers are left to the caller's UpdateOutputAmplifiers on the EN54
        /// route.
        /// </summary>
        private void UpdatePRILALIOChannels()
        {
            CreateCorrectNumberOfPDXDSP();
            AddUpdateChannels(true);
            AddFailovers();
        }

        /// <summary>
        /// Only EN54 projects get amplifiers. Numbering continues from the current list, so
        /// existing entries are kept. For example, with 2 existing, 3 primaries and 2 backups, it
        /// adds Amplifier 3 (3), Amplifier-backup 1 (4) and Amplifier-backup 2 (5).
        /// </summary>
        private void AddAmplifiers()
        {
            if (_PRILALIO.IsEN54)
            {
                int amplifierTotal = _PRILALIO.PrimaryAmplifierCount + _PRILALIO.BackupAmplifierCount;
                for (int index = _PRILALIO.Amplifiers.Count + 1; index < amplifierTotal + 1; index++)
                {
                    if (index <= _PRILALIO.PrimaryAmplifierCount)
                        _PRILALIO.Amplifiers.Add(new Amplifier("Amplifier " + index.ToString(), index));
                    else
                        _PRILALIO.Amplifiers.Add(new Amplifier("Amplifier-backup " + (index - _PRILALIO.PrimaryAmplifierCount).ToString(), index));
                }
            }
        }

        /// <summary>
        /// Brings the DSP list up to a requested count of 1 or 2, naming each "PDP-DSP n" and
        /// filling its inputs and outputs. Existing DSPs are never removed. Any other pair of
        /// counts, such as 1 requested with 2 present, leaves the list unchanged.
        /// </summary>
        private void CreateCorrectNumberOfPDXDSP()
        {
            if (_PRILALIO.PDXDSPCount == 1 && _PRILALIO.PDXDSPs.Count == 0)
            {
                _PRILALIO.PDXDSPs.Add(new PDXDSP("PDP-DSP 1", 1));
                _PRILALIO.PDXDSPs[0].PopulateInputOutputs();
                return;
            }
            if (_PRILALIO.PDXDSPCount == 2 && _PRILALIO.PDXDSPs.Count == 0)
            {
                _PRILALIO.PDXDSPs.Add(new PDXDSP("PDP-DSP 1", 1));
                _PRILALIO.PDXDSPs[0].PopulateInputOutputs();
                _PRILALIO.PDXDSPs.Add(new PDXDSP("PDP-DSP 2", 2));
                _PRILALIO.PDXDSPs[1].PopulateInputOutputs();
                return;
            }
            if (_PRILALIO.PDXDSPCount == 2 && _PRILALIO.PDXDSPs.Count == 1)
            {
                _PRILALIO.PDXDSPs.Add(new PDXDSP("PDP-DSP 2", 2));
                _PRILALIO.PDXDSPs[1].PopulateInputOutputs();
            }
        }

        /// <summary>
        /// Appends one output per missing channel, only while Outputs has fewer entries than
        /// Channels. With update false it starts at channel 0. With update true it starts at
        /// _TmpChannels and continues the BOB channel count from there. For example, _TmpChannels
        /// 12 gives bobChannel 4 here, so channel 12 becomes BOB channel 5.
        /// </summary>
        private void AddUpdateChannels(bool update)
        {
            int dspIndex = 0;
            int channelIndex = 0;
            int bobIndex = 0;
            int bobChannel = 0;
            int ampChannel = 0;
            int ampIndex = 0;
            int channelCount = 0;
            int backupIndex = _PRILALIO.PrimaryAmplifierCount + 1;
            int ct16sIndex = 0;
            int channel = 0;
            if (update)
            {
                channel = _TmpChannels;
                bobChannel = _TmpChannels % 8;
            }
            if (_PRILALIO.Outputs.Count < _PRILALIO.Channels)
            {
                for (; channel < _PRILALIO.Channels; channel++)
                {
                    // BOB channels cycle from 1 to 8, and each BOB holds eight channels. Channel 9
                    // is BOB 2, channel 2 (ceil(10 / 8) = 2).
                    bobChannel++;
                    if (bobChannel > 8)
                        bobChannel = 1;
                    ampIndex = Convert.ToInt32(Math.Ceiling((channel + 1) / 2f));
                    // Channels below MaxChannelsPerDSP go to the first DSP and all later ones to
                    // the second.
                    if (channel < _PRILALIO.MaxChannelsPerDSP)
                        dspIndex = 0;
                    else
                        dspIndex = 1;
                    channelIndex = channel;
                    bobIndex = Convert.ToInt32(Math.Ceiling((channelIndex + 1) / 8f));
                    // The CT unit index groups channels by 8 with CT8S and by 16 with CT16S.
                    // Channel 9 is unit 2 with CT8S and unit 1 with CT16S.
                    if (_PRILALIO.UseCT8S)
                        ct16sIndex = Convert.ToInt32(Math.Ceiling((channelIndex + 1) / 8f));
                    else
                        ct16sIndex = Convert.ToInt32(Math.Ceiling((channelIndex + 1) / 16f));
                    if (_PRILALIO.IsEN54)
                    {
                        // Same rule as UpdateOutputAmplifiers: the amp channel alternates 1, 2,
                        // and the backup index moves up every second channel, starting after the
                        // last primary amplifier.
                        if (!_PRILALIO.Mode_8_1)
                        {
                            ampChannel++;
                            if (ampChannel > 2)
                            {
                                ampChannel = 1;
                                backupIndex++;
                            }
                            ampIndex = Convert.ToInt32(Math.Ceiling((channelIndex + 1) / 2f));
                            _PRILALIO.Outputs.Add(new AudioOutput("System Output " + (channel + 1).ToString(), dspIndex, channelIndex, bobIndex, bobChannel, ampIndex, ampChannel, backupIndex, ampChannel, ct16sIndex));
                        }
                        else
                        {
                            // In Mode_8_1 the amp channel starts at 0 and moves up once per nine
                            // channels. Traced from channel 0, outputs 1–8 get amp channel 0,
                            // outputs 9–17 get 1, outputs 18–26 get 2, and output 27 wraps to 1
                            // and moves the backup index up.
                            channelCount++;
                            if (channelCount > 8)
                            {
                                ampChannel++;
                                if (ampChannel > 2)
                                {
                                    ampChannel = 1;
                                    backupIndex++;
                                }
                                channelCount = 0;
                            }
                            _PRILALIO.Outputs.Add(new AudioOutput("System Output " + (channel + 1).ToString(), dspIndex, channelIndex, bobIndex, bobChannel, ampIndex, ampChannel, backupIndex, ampChannel, ct16sIndex));
                        }
                    }
                    else
                    {
                        // Outside EN54, outputs carry only DSP and BOB placement, with no
                        // amplifier fields.
                        _PRILALIO.Outputs.Add(new AudioOutput("System Output " + (channel + 1).ToString(), dspIndex, channelIndex, bobIndex, bobChannel));
                    }
                }
            }
        }

        /// <summary>
        /// Used only when failover is on. It appends CT units from the current count up to
        /// CT16SCount, named "CT8S n" with 8 channels each when UseCT8S is set, or "CT16S n" with
        /// 16 otherwise. Existing units keep their names and channel size even if the CT8S option
        /// changes.
        /// </summary>
        private void AddFailovers()
        {
            if (_PRILALIO.HasFailover)
            {
                int channelsPerUnit = 16;
                string namePrefix = "CT16S ";
                if (_PRILALIO.UseCT8S)
                {
                    channelsPerUnit = 8;
                    namePrefix = "CT8S ";
                }
                for (int index = _PRILALIO.CT16Ss.Count + 1; index < _PRILALIO.CT16SCount + 1; index++)
                    _PRILALIO.CT16Ss.Add(new CT16S(namePrefix + index.ToString(), index, channelsPerUnit));
            }
        }

        /// <summary>
        /// The first call creates one control per step grid, all sharing the same object, and hooks
        /// the zones, paging-button and GPZ error events to the handlers that move the user back.
        /// Later calls replace only the audio input, control input, control output and
        /// control-input schedule controls, building each from collections read again from the
        /// object.
        /// </summary>
        private void loadStepControls()
        {
            if (!_ControlsLoaded)
            {
                PRILALIO.Controls.PagingStationUI.PagingStationUIControl pagingStations = new PRILALIO.Controls.PagingStationUI.PagingStationUIControl(_LOG, _PRILALIO);
                Step2Grid.Children.Add(pagingStations);
                PRILALIO.Controls.InputsUI.InputsUIControl inputs = new PRILALIO.Controls.InputsUI.InputsUIControl(_PRILALIO.getAudioInputs);
                Step3Grid.Children.Add(inputs);
                PRILALIO.Controls.ZonesUI.ZonesUIControl zones = new PRILALIO.Controls.ZonesUI.ZonesUIControl(_PRILALIO);
                zones.ErrorReceived += uicZones_ErrorReceived;
                Step4Grid.Children.Add(zones);
                PRILALIO.Controls.ControlInputsUI.ControlInputsUIControl controlInputs = new PRILALIO.Controls.ControlInputsUI.ControlInputsUIControl(_PRILALIO.getControlInputs);
                Step5Grid.Children.Add(controlInputs);
                PRILALIO.Controls.ControlOutputsUI.ControlOutputsUIControl controlOutputs = new PRILALIO.Controls.ControlOutputsUI.ControlOutputsUIControl(_PRILALIO.getControlOutputs);
                Step6Grid.Children.Add(controlOutputs);
                PRILALIO.Controls.MessagesUI.MessagesUIControl audioFiles = new PRILALIO.Controls.MessagesUI.MessagesUIControl(_PRILALIO, _PRILALIO.AudioFiles, _LOG, _Data, UITextLookupConverter.GetText("Wizard_AudioFiles"), false);
                Step7Grid.Children.Add(audioFiles);
                PRILALIO.Controls.MessagesUI.MessagesUIControl chimes = new PRILALIO.Controls.MessagesUI.MessagesUIControl(_PRILALIO, _PRILALIO.Chimes, _LOG, _Data, UITextLookupConverter.GetText("Wizard_Chimes"), true);
                Step8Grid.Children.Add(chimes);
                PRILALIO.Controls.ScheduleUI.SchedulesUIControl schedules = new PRILALIO.Controls.ScheduleUI.SchedulesUIControl(_PRILALIO, _LOG);
                Step9Grid.Children.Add(schedules);
                _uicCtiInputScheduleUI = new PRILALIO.Controls.CtlInputandScheduleUI.CtlInputAndScheduleUIControl(_PRILALIO.getEnabledControlInputs);
                // Stored in a field so the Next handler can refresh it before the step-10 tab is
                // shown.
                Step10Grid.Children.Add(_uicCtiInputScheduleUI);
                _uicAmplifierUI = new AmplifierUIControl(_PRILALIO, _LOG);
                Step101Grid.Children.Add(_uicAmplifierUI);
                PRILALIO.Controls.PSButtonsUI.PSButtonsUIControl psButtons = new PRILALIO.Controls.PSButtonsUI.PSButtonsUIControl(_PRILALIO);
                psButtons.ErrorReceived += uicPSButtonUI_ErrorReceived;
                Step11Grid.Children.Add(psButtons);
                PRILALIO.Controls.GPZUI.GPZUIControl gpz = new PRILALIO.Controls.GPZUI.GPZUIControl(_LOG, _PRILALIO);
                gpz.ErrorReceivedFromGPZ += uicGPZUI_ErrorReceived;
                // The GPZ control sits in a separate grid inside the step-11 tab, and its error
                // event returns the user to that tab.
                Step11EN54Grid.Children.Add(gpz);
                // Receives the shared connection list that the Next handler clears and refills
                // when it enters the final tab.
                PRILALIO.Controls.DevicesUI.DevicesUIControl devices = new PRILALIO.Controls.DevicesUI.DevicesUIControl(_PRILALIO, _DeviceConnections, _LOG);
                Step12Grid.Children.Add(devices);
                _ControlsLoaded = true;
                _LOG.addInfoLogEvent("Log_Wizard_Controls_Loaded");
                return;
            }
            // Each grid is cleared before its new control is added, so only one control sits in
            // the grid at a time.
            Step3Grid.Children.Clear();
            PRILALIO.Controls.InputsUI.InputsUIControl newInputs = new PRILALIO.Controls.InputsUI.InputsUIControl(_PRILALIO.getAudioInputs);
            Step3Grid.Children.Add(newInputs);
            Step5Grid.Children.Clear();
            PRILALIO.Controls.ControlInputsUI.ControlInputsUIControl newControlInputs = new PRILALIO.Controls.ControlInputsUI.ControlInputsUIControl(_PRILALIO.getControlInputs);
            Step5Grid.Children.Add(newControlInputs);
            Step6Grid.Children.Clear();
            PRILALIO.Controls.ControlOutputsUI.ControlOutputsUIControl newControlOutputs = new PRILALIO.Controls.ControlOutputsUI.ControlOutputsUIControl(_PRILALIO.getControlOutputs);
            Step6Grid.Children.Add(newControlOutputs);
            Step10Grid.Children.Clear();
            _uicCtiInputScheduleUI = new PRILALIO.Controls.CtlInputandScheduleUI.CtlInputAndScheduleUIControl(_PRILALIO.getEnabledControlInputs);
            Step10Grid.Children.Add(_uicCtiInputScheduleUI);
        }

        private void btnDebugSave_Click(object sender, RoutedEventArgs e)
        {
            // The DataContext is detached while the file is written to a fixed path, and
            // reattached afterward whether or not the write succeeded.
            this.DataContext = null;
            if (!_PRILALIO.saveBinaryFile("c:\\Wizard.idx"))
                MessageBox.Show(UITextLookupConverter.GetText("Wizard_FileSaveError"), UITextLookupConverter.GetText("Wizard_FileSaveErrorTitle"), MessageBoxButton.OK, MessageBoxImage.Hand);
            this.DataContext = _PRILALIO;
        }

        private void btnDebugSaveXML_Click(object sender, RoutedEventArgs e)
        {
            // '+' is replaced with '.' in the generated XML. The text is then parsed with
            // XmlResolver set to null, so no external resources are resolved during loading, and
            // written to a fixed path.
            string xml = _PRILALIO.getXMLString().Replace("+", ".");
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(xml);
            document.Save("c:\\Wizard.xml");
        }
    }
}
