/*
 * A dialog that lets the user raise a PRILALIOObject's channel count and turn failover on, but
 * refuses to lower the count or turn failover off. When OK passes that check,
 * UpdatePRILALIOChannels appends an AudioOutput for each new channel, adds any missing PDXDSP and
 * CT16S units, and AddFailovers adds failover units. The dialog then closes with DialogResult
 * true. Pressing Return in a field moves focus to the next control.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using PRILALIO;

namespace PRILALIO.SystemControl.Windows
{
    /// <summary>
    /// Interaction logic for AddChannels_Failover.xaml
    /// </summary>
    public partial class AddChannels_Failover : Window
    {
        /// <summary>
        /// OK changes this object directly; it is not a copy.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        private EventLog _LOG;
        public AddChannels_Failover(PRILALIOObject prilalio, EventLog log)
        {
            InitializeComponent();
            _PRILALIO = prilalio;
            _LOG = log;
            numChannels.Value = _PRILALIO.Channels;
            // Setting the minimum to the current count stops the spinner from going below it, and
            // the OK handler checks the count again.
            numChannels.Minimum = _PRILALIO.Channels;
            HasFailover.IsChecked = _PRILALIO.HasFailover;
            this.DataContext = _PRILALIO;
        }

        /// <summary>
        /// Return works like Tab here, so the user can move through the fields with Enter.
        /// </summary>
        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                nextTabKey();
            }
        }

        private void nextTabKey()
        {
            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
            if (keyboardFocus != null)
            {
                keyboardFocus.MoveFocus(tRequest);
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            int localChannels = 0;
            // If the value's text is not a whole number, TryParse leaves localChannels at 0, and
            // the check below then counts that as removing channels whenever channels already
            // exist.
            int.TryParse(numChannels.Value.ToString(), out localChannels);
            // Removing channels or turning failover off is rejected. The controls are reset to the
            // object's current values and the dialog stays open.
            if (_PRILALIO.Channels > localChannels || (!HasFailover.IsChecked.Value && _PRILALIO.HasFailover))
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("Wizard_Channels_Failovers_Removed_Error_Message"),
                    Converters.UITextLookupConverter.GetText("Wizard_Channels_Failovers_Removed_Data_Changed"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                numChannels.Value = _PRILALIO.Channels;
                HasFailover.IsChecked = _PRILALIO.HasFailover;
            }
            else
            {
                // Outputs are added only when the count strictly increases; an unchanged count
                // skips the update.
                if (numChannels.Value > (double)_PRILALIO.Channels)
                {
                    UpdatePRILALIOChannels(localChannels);
                }
                // Failover units are added only when failover is newly switched on.
                if (HasFailover.IsChecked.Value && !_PRILALIO.HasFailover)
                {
                    AddFailovers();
                }
                this.DialogResult = true;
                this.Close();
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Stores the new channel total and creates any PDXDSPs that PDXDSPCount asks for but the
        /// list lacks. It then appends one AudioOutput for each index from the old total up to the
        /// new one, and if failover is on, fills CT16Ss up to CT16SCount.
        /// </summary>
        private void UpdatePRILALIOChannels(int NumNewChannels)
        {
            try
            {
                // The old total is saved so the loop starts at the first new channel and the
                // existing outputs stay as they are.
                int PreChannelTotal = _PRILALIO.Channels;
                _PRILALIO.Channels = NumNewChannels;

                // Only three gaps are filled: none to one, none to two, and one to two. Any other
                // combination adds no DSP.
                if (_PRILALIO.PDXDSPCount == 1 && _PRILALIO.PDXDSPs.Count == 0)
                {
                    _PRILALIO.PDXDSPs.Add(new PDXDSP("PDP-DSP 1", 1));
                    _PRILALIO.PDXDSPs[0].PopulateInputOutputs();
                }
                else if (_PRILALIO.PDXDSPCount == 2 && _PRILALIO.PDXDSPs.Count == 0)
                {
                    _PRILALIO.PDXDSPs.Add(new PDXDSP("PDP-DSP 1", 1));
                    _PRILALIO.PDXDSPs[0].PopulateInputOutputs();

                    _PRILALIO.PDXDSPs.Add(new PDXDSP("PDP-DSP 2", 2));
                    _PRILALIO.PDXDSPs[1].PopulateInputOutputs();
                }
                else if (_PRILALIO.PDXDSPCount == 2 && _PRILALIO.PDXDSPs.Count == 1)
                {
                    _PRILALIO.PDXDSPs.Add(new PDXDSP("PDP-DSP 2", 2));
                    _PRILALIO.PDXDSPs[1].PopulateInputOutputs();
                }

                int PDPDSPNum = 0;
                int SourceChannelNum = 0;
                int teENum = 0;
                int chEnNum = 0;
                int stNum = 0;
                int Y2Cat6Num = 0;
                int MixerNum = 0;
                // Hubs are numbered after the primary amplifiers; with two primary amplifiers the
                // first hub is 3.
                int HubNumber = _PRILALIO.PrimaryAmplifierCount + 1;
                int MonitorGroupNum = 0;
                int i = PreChannelTotal;

                // chEnNum continues the 1 to 8 cycle of the existing channels. With 10 channels it
                // starts at 2, so the first new channel gets 3; with 16 it starts at 0 and the
                // first new channel gets 1.
                chEnNum = PreChannelTotal % 8;
                for (i = PreChannelTotal; i < _PRILALIO.Channels; i++)
                {
                    chEnNum++;
                    if (chEnNum > 8)
                        chEnNum = 1;

                    // Pairs up channels: indexes 0 and 1 give 1, and indexes 2 and 3 give 2.
                    Y2Cat6Num = Convert.ToInt32(Math.Ceiling((float)(i + 1) / 2));
                    // stNum starts at 0 on every call, so the first new channel always gets 1,
                    // whatever the existing count.
                    stNum++;
                    if (stNum > 2)
                        stNum = 1;
                    // Indexes below MaxChannelsPerDSP go to DSP index 0, and the rest go to index
                    // 1.
                    if (i < _PRILALIO.MaxChannelsPerDSP)
                        PDPDSPNum = 0;
                    else
                        PDPDSPNum = 1;
                    if (i < _PRILALIO.MaxChannelsPerDSP)
                        PDPDSPNum = 0;
                    else
                        PDPDSPNum = 1;
                    SourceChannelNum = i;
                    // Groups channels in eights: index 7 gives 1 and index 8 gives 2.
                    teENum = Convert.ToInt32(Math.Ceiling((float)(SourceChannelNum + 1) / 8));
                    // A monitor group covers 8 channels with CT8S units and 16 otherwise, so index
                    // 15 falls in group 2 or group 1.
                    if (_PRILALIO.UseCT8S)
                        MonitorGroupNum = Convert.ToInt32(Math.Ceiling((float)(SourceChannelNum + 1) / 8));
                    else
                        MonitorGroupNum = Convert.ToInt32(Math.Ceiling((float)(SourceChannelNum + 1) / 16));
                    // EN54 outputs use the longer constructor, which also takes Y2Cat6Num, stNum,
                    // HubNumber and MonitorGroupNum; other systems pass only the first five
                    // values.
                    if (_PRILALIO.IsEN54)
                    {
                        if (!_PRILALIO.Mode_8_1)
                        {
                            // In this mode stNum alternates 1 and 2 per channel, and each return
                            // to 1 moves to the next hub after the primary amplifiers.
                            if (stNum == 1 && i > PreChannelTotal)
                            {
                                // The i > PreChannelTotal test keeps the first new channel on the
                                // starting hub. Starting at hub 3, the first two new channels use
                                // hub 3 and the next two use hub 4.
                                HubNumber++;
                            }

                            Y2Cat6Num = Convert.ToInt32(Math.Ceiling((float)(SourceChannelNum + 1) / 2));
                            _PRILALIO.Outputs.Add(new AudioOutput("System Output " + (i + 1).ToString(), PDPDSPNum, SourceChannelNum, teENum, chEnNum,
                                Y2Cat6Num, stNum, HubNumber, stNum, MonitorGroupNum));
                        }
                        else
                        {
                            MixerNum++;
                            if (MixerNum > 8)
                            {
                                if (stNum > 2)
                                {
                                    stNum = 1;
                                    HubNumber++;
                                }
                                MixerNum = 0;
                            }
                            _PRILALIO.Outputs.Add(new AudioOutput("System Output " + (i + 1).ToString(), PDPDSPNum, SourceChannelNum, teENum, chEnNum,
                                Y2Cat6Num, stNum, HubNumber, stNum, MonitorGroupNum));
                        }
                    }
                    else
                        _PRILALIO.Outputs.Add(new AudioOutput("System Output " + (i + 1).ToString(), PDPDSPNum, SourceChannelNum, teENum, chEnNum));
                }

                // When failover is already on, adding channels also adds CT16S units up to
                // CT16SCount.
                if (_PRILALIO.HasFailover)
                {

                    int CT16DefaultCHaNenz = 16;
                    string CTBSModelName = "CT16S ";
                    if (_PRILALIO.UseCT8S)
                    {
                        CT16DefaultCHaNenz = 8;
                        CTBSModelName = "CT8S ";
                    }
                    // Numbering continues from the existing list: with 2 units and a CT16SCount of
                    // 4, units 3 and 4 are added, and if the list already reaches the count, none
                    // are.
                    for (int i2 = _PRILALIO.CT16Ss.Count + 1; i2 < _PRILALIO.CT16SCount + 1; i2++)
                    {
                        _PRILALIO.CT16Ss.Add(new CT16S(CTBSModelName + i2.ToString(), i2, CT16DefaultCHaNenz));
                    }
                }


            }
            catch (Exception ex)
            {
                // The exception is logged, not rethrown, so the OK handler goes on and closes with
                // true even if the object was only partly updated.
                _LOG.addErrorLogEvent("Log_UDP_Message_Recieved_Error",
                                                      ex.ToString(), "UDPListener_MessageReceived");
            }
        }
        /// <summary>
        /// Sets HasFailover and adds CT16S or CT8S units up to CT16SCount, numbered the same way as
        /// in the channel update.
        /// </summary>
        private void AddFailovers()
        {
            _PRILALIO.HasFailover = true;
            if (_PRILALIO.HasFailover)
            {

                int CT16DefaultCHaNenz = 16;
                string CTBSModelName = "CT16S ";
                if (_PRILALIO.UseCT8S)
                {
                    CT16DefaultCHaNenz = 8;
                    CTBSModelName = "CT8S ";
                }
                for (int i2 = _PRILALIO.CT16Ss.Count + 1; i2 < _PRILALIO.CT16SCount + 1; i2++)
                {
                    _PRILALIO.CT16Ss.Add(new CT16S(CTBSModelName + i2.ToString(), i2, CT16DefaultCHaNenz));
                }
            }
        }
    }
}
