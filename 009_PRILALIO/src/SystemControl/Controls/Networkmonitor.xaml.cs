/*
 * Shows live status for one kind of device and refreshes it from a background thread every five
 * seconds. The constructor picks a layout by DeviceTypeEnum, builds the status objects (channel
 * list, CT16S status, paging station status) and hands those same objects to the display controls.
 * It then starts the poll thread. Each round of UpdateStatus calls the fetch method for the device
 * type, which overwrites fields on those shared objects in place rather than replacing them. The
 * layout must exist before the thread starts, because the paging station poll reads
 * _PagingStationStatus[0].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;
using System.Threading;
using PRILALIO;
using PRILALIO.Controls;
using PRILALIO.Controls.ZPM;
using PRILALIO.Controls.ZPMex;
using System.ServiceModel;
using System.Windows.Threading;
using PRILALIO.Networking;

namespace PRILALIO.SystemControl.Controls
{
    /// <summary>
    /// Interaction logic for NetworkMonitor.xaml
    /// </summary>
    public partial class NetworkMonitor : UserControl, IDisposable
    {
        /// <summary>
        /// Receives the warning events written when a server status request returns null.
        /// </summary>
        private EventLog _LOG;
        /// <summary>
        /// Source of the device lists and counts (Outputs, CT16Ss, PagingStations and the PDX
        /// counts), read both when building the layout and on every poll round.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        /// <summary>
        /// Provides ConnectedServer, the server asked for BOB channel status and paging station
        /// status.
        /// </summary>
        private MainData _MainData;
        /// <summary>
        /// Pause in milliseconds after each poll round, whether the round succeeded or not.
        /// </summary>
        private const int refreshTime = 5000;
        /// <summary>
        /// Polling thread; created once by the full constructor and set back to null by Dispose.
        /// </summary>
        private Thread _UpdateStatus;
        private DeviceTypeEnum _DeviceType;
        /// <summary>
        /// Means different things per type: for CT16S it is the number of units laid out (the first
        /// _DeviceIndex entries of CT16Ss), for PagingStation it is the index into PagingStations
        /// and is also sent with the status request.
        /// </summary>
        private int _DeviceIndex;
        /// <summary>
        /// BOB only: one entry per audio output, shared with the OutputChannels control and updated
        /// in place by GetChannelStatus.
        /// </summary>
        private OutputChannelData _ChannelData = new OutputChannelData();
        /// <summary>
        /// Holds a single entry for the PagingStation type; every reader uses index 0.
        /// </summary>
        private List<PagingStationStatus> _PagingStationStatus = new List<PagingStationStatus>();    
        
        /// <summary>
        /// Only applies the theme and loads the XAML: no fields are set and no poll thread is
        /// started, so Dispose has nothing to stop.
        /// </summary>
        public NetworkMonitor()
        {
            // ApplicationTheme is static, so this sets the theme for every Telerik control in the
            // application, and it is set before InitializeComponent builds this control's
            // children.
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
        
            InitializeComponent();
        
        }

        /// <summary>
        /// BOB and CT16S fill pnlControls1 and hide gridLabel and pnlControls, while PagingStation
        /// fills gridLabel and pnlControls and hides MonScrollViewer1 and pnlControls1. Any other
        /// type, such as DSP, gets no content but still starts polling.
        /// </summary>
        public NetworkMonitor(EventLog log, PRILALIOObject prilalio, MainData mainData, DeviceTypeEnum deviceType, int deviceIndex)
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            
            
            InitializeComponent();
            
            _LOG = log;
            _PRILALIO = prilalio;
            _MainData = mainData;
            _DeviceType = deviceType;
            _DeviceIndex = deviceIndex;

           
            if (_DeviceType == DeviceTypeEnum.BOB)
            {
                gridLabel.Visibility = System.Windows.Visibility.Collapsed;
                pnlControls.Visibility = System.Windows.Visibility.Collapsed;
                
                // Entries follow the order of _PRILALIO.Outputs; names start from the local
                // outputs and signals start Stopped with an empty tip until the first successful
                // poll overwrites them by position.
                foreach (AudioOutput audioOutput in _PRILALIO.Outputs)
                {                   
                    SingleChannelData channelData = new SingleChannelData();
                    channelData.Name = audioOutput.Name;
                    channelData.Signal = LightState.Stopped;
                    channelData.SignalTip = "";
                    _ChannelData.Channels.Add(channelData);
                }

                // The control receives _ChannelData itself, so the in-place writes in
                // GetChannelStatus reach the same objects it was given.
                OutputChannels outputChannels = new OutputChannels(_ChannelData);

                pnlControls1.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlControls1.Children.Add(outputChannels);

            }

            else if (_DeviceType == DeviceTypeEnum.CT16S)
            {
                gridLabel.Visibility = System.Windows.Visibility.Collapsed;
                pnlControls.Visibility = System.Windows.Visibility.Collapsed;


                // Reads CT16Ss[0] to CT16Ss[_DeviceIndex - 1], so _DeviceIndex must not exceed the
                // list length; with 0 nothing is added.
                for (int l = 0; l < _DeviceIndex; l++)
                {
                    TextBlock CT16SLabel = new TextBlock();
                    CT16SLabel.Text = _PRILALIO.CT16Ss[l].Name + " :";
                    CT16SLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    CT16SLabel.FontSize = 18;
                    CT16SLabel.FontWeight = FontWeights.Bold;
                    pnlControls1.Children.Add(CT16SLabel);

                    // A fresh status object replaces any earlier one before the control is built,
                    // so the control and GetCT16SStatus both work on this instance.
                    _PRILALIO.CT16Ss[l].Status = new PRILALIO.CT16SStatus();
                    CT16SControl c = new CT16SControl(_PRILALIO.CT16Ss[l]);

                    // Re-set on each pass; the panel stacks label, control, label, control from
                    // top to bottom.
                    pnlControls1.Orientation = System.Windows.Controls.Orientation.Vertical;
                    pnlControls1.Children.Add(c);
                }
            }

            else if (_DeviceType == DeviceTypeEnum.PagingStation)
            {
                MonScrollViewer1.Visibility = System.Windows.Visibility.Collapsed;
                pnlControls1.Visibility = System.Windows.Visibility.Collapsed;

                // Here _DeviceIndex selects one station, for example 2 means PagingStations[2].
                int index = _DeviceIndex;

                TextBlock psLabel = new TextBlock();
                psLabel.Text = _PRILALIO.PagingStations[index].Name + " :";
                psLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                psLabel.FontSize = 18;
                psLabel.FontWeight = FontWeights.Bold;
                gridLabel.Children.Add(psLabel);


                pnlControls.HorizontalAlignment = HorizontalAlignment.Left;
                pnlControls.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                pnlControls.Orientation = System.Windows.Controls.Orientation.Horizontal;

                // The status is built with the station's extender count, and the loop below reads
                // ExtenderStatus[0] to ExtenderStatus[count - 1] from it.
                PagingStationStatus status = new PagingStationStatus(_PRILALIO.PagingStations[index].ExtenderCount);
                _PagingStationStatus.Add(status);

                // The main panel control comes first in the horizontal row, followed by one
                // control per extender.
                ZPMControl mainControl = new ZPMControl(_PagingStationStatus[0].MainStatus);
                pnlControls.Children.Add(mainControl);

                for (int x = 0; x < _PRILALIO.PagingStations[index].ExtenderCount; x++)
                {
                    ZPMexControl exControl = new ZPMexControl(_PagingStationStatus[0].ExtenderStatus[x]);
                    exControl.Padding = new Thickness(5, 0, 0, 0);
                    pnlControls.Children.Add(exControl);
                }

                MonScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;

                // Horizontal scrolling is only offered when extenders widen the row: with
                // ExtenderCount 0 the bar stays hidden, with 3 it appears as needed; vertical
                // scrolling is hidden in both cases.
                if (_PRILALIO.PagingStations[index].ExtenderCount > 0)
                {
                    MonScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                    MonScrollViewer.IsEnabled = true;
                }

                else
                {
                    MonScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
            }


            //start status monitor
            if (_UpdateStatus == null)
            {
                // Started last, after the layout above has created the status objects the first
                // poll writes into; as a background thread it does not keep the process alive on
                // exit.
                _UpdateStatus = new Thread(UpdateStatus);
                _UpdateStatus.IsBackground = true;
                _UpdateStatus.Name = "Update Status";
                _UpdateStatus.Start();
            }
        }
     
        /// <summary>
        /// Lets an undisposed control still stop its thread; Dispose catches every exception, so
        /// none leaves the finalizer.
        /// </summary>
        ~NetworkMonitor()
        {
            Dispose();
        }

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                if (_UpdateStatus != null)
                {
                    // Waits at most 10 ms; because the loop spends nearly all its time in a 5000
                    // ms sleep, the join usually times out and the thread is aborted, which
                    // UpdateStatus catches to end quietly.
                    if (!_UpdateStatus.Join(10))
                    {
                        _UpdateStatus.Abort();
                    }
                    // Cleared so a later call, such as the finalizer after an explicit Dispose,
                    // skips the stop step.
                    _UpdateStatus = null;
                }
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Polls once, then sleeps refreshTime (5000 ms), repeatedly. A failed poll (e.g. one
        /// unreachable unit) is skipped; only an abort or interrupt ends the loop.
        /// </summary>
        private void UpdateStatus()
        {
            try
            {
                while (true)
                {
                    try
                    {
                        // The device type is fixed at construction, so every round takes the same
                        // branch; the first exception in a round ends that round.
                        switch (_DeviceType)
                        {
                            case DeviceTypeEnum.DSP:
                                for (int i = 0; i < _PRILALIO.PDXDSPCount; i++)
                                {
                                    GetDSPStatus(_PRILALIO.PDXDSPs[i]);
                                }
                                break;
                            case DeviceTypeEnum.BOB:
                                // GetChannelStatus takes no device argument and refreshes all of
                                // _ChannelData, so with PDXBOBCount 3 the same fetch runs three
                                // times per round, and with 0 it never runs.
                                for (int i = 0; i < _PRILALIO.PDXBOBCount; i++)
                                {
                                    GetChannelStatus();
                                }
                                break;
                            case DeviceTypeEnum.CT16S:
                                // Polls all CT16SCount units, a count separate from the
                                // _DeviceIndex units laid out in the constructor; if the second of
                                // three units cannot be loaded, the third is not polled until the
                                // next round.
                                for (int j = 0; j < _PRILALIO.CT16SCount; j++)
                                {
                                    GetCT16SStatus(_PRILALIO.CT16Ss[j]);
                                }
                                break;
                            case DeviceTypeEnum.PagingStation:
                                // The single paging station entry created in the constructor.
                                GetPagingStationStatus(_PagingStationStatus[0]);
                                break;
                        }
                    }
                    catch (ThreadInterruptedException) { throw; }
                    catch (Exception) { }
                    // Outside the inner try, so a failed round still waits the full 5000 ms; an
                    // interrupt during this sleep throws ThreadInterruptedException, which the
                    // outer catch turns into the end of the loop.
                    Thread.Sleep(refreshTime);
                }
            }
            catch (ThreadAbortException) { }
            catch (ThreadInterruptedException) { }
            catch(Exception) { }

        }

        /// <summary>
        /// Fills the sixteen numbered failover fields from the unit's XML page. A failed load
        /// throws out of this method and ends this poll; a bad channel element only skips
        /// that channel.
        /// </summary>
        private void GetCT16SStatus(CT16S ct16s)
        {

            // A synchronous HTTP GET of a status page addressed by the unit's IP, so a slow unit
            // holds up the whole poll thread; no status field has been written yet if it throws.
            XDocument xmlDoc = XDocument.Load("http://" + ct16s.IP + "/lhyh.htm");
            XElement root = xmlDoc.Root;

            // These carry from one channel to the next, but both branches below set all three
            // before they are used, so no value leaks between channels.
            bool isFailed = false;
            string tipOne = "";
            string tipTwo = "";

            // Only direct Channel children of the root are read; with none, no status field is
            // touched.
            foreach (XElement channel in xmlDoc.Root.Elements("Channel"))
            {
                try
                {
                    // A missing Number attribute gives a NullReferenceException and non-numeric
                    // text a FormatException, both caught below.
                    int channelNum = int.Parse(channel.Attribute("Number").Value);



                    // Only the exact text "1" means the primary source is in use; "0", "2" or any
                    // other value marks the channel as failed, and a missing attribute throws.
                    if (channel.Attribute("FailoverState").Value == "1")
                    {
                        isFailed = false;
                        tipOne = "Channel not using Backup Audio Source";
                        tipTwo = "Channel using Primary Audio Source";

                    }
                    else
                    {
                        isFailed = true;
                        tipOne = "Channel using Backup Audio Source";
                        tipTwo = "Channel not using Primary Audio Source";

                    }

                    // Power and Reset are written for every channel that parses, so a page whose
                    // Channel elements all fail leaves them as they were.
                    ct16s.Status.Power = true;
                    ct16s.Status.PowerTip = "Power On";

                    ct16s.Status.Reset = false;
                    ct16s.Status.ResetTip = "Not Reset";

                    // Each number 1 to 16 sets the Failed, Normal and both tip fields of its own
                    // slot, with Normal always the opposite of Failed; for example Number 3 with
                    // FailoverState "0" sets Failed3 true and Normal3 false. A number outside 1 to
                    // 16 updates only Power and Reset.
                    switch (channelNum)
                    {
                        case 1:
                            ct16s.Status.Failed1 = isFailed;
                            ct16s.Status.Normal1 = !isFailed;
                            ct16s.Status.FailedTip1 = tipOne;
                            ct16s.Status.NormalTip1 = tipTwo;
                            break;
                        case 2:
                            ct16s.Status.Failed2 = isFailed;
                            ct16s.Status.Normal2 = !isFailed;
                            ct16s.Status.FailedTip2 = tipOne;
                            ct16s.Status.NormalTip2 = tipTwo;
                            break;
                        case 3:
                            ct16s.Status.Failed3 = isFailed;
                            ct16s.Status.Normal3 = !isFailed;
                            ct16s.Status.FailedTip3 = tipOne;
                            ct16s.Status.NormalTip3 = tipTwo;
                            break;
                        case 4:
                            ct16s.Status.Failed4 = isFailed;
                            ct16s.Status.Normal4 = !isFailed;
                            ct16s.Status.FailedTip4 = tipOne;
                            ct16s.Status.NormalTip4 = tipTwo;
                            break;
                        case 5:
                            ct16s.Status.Failed5 = isFailed;
                            ct16s.Status.Normal5 = !isFailed;
                            ct16s.Status.FailedTip5 = tipOne;
                            ct16s.Status.NormalTip5 = tipTwo;
                            break;
                        case 6:
                            ct16s.Status.Failed6 = isFailed;
                            ct16s.Status.Normal6 = !isFailed;
                            ct16s.Status.FailedTip6 = tipOne;
                            ct16s.Status.NormalTip6 = tipTwo;
                            break;
                        case 7:
                            ct16s.Status.Failed7 = isFailed;
                            ct16s.Status.Normal7 = !isFailed;
                            ct16s.Status.FailedTip7 = tipOne;
                            ct16s.Status.NormalTip7 = tipTwo;
                            break;
                        case 8:
                            ct16s.Status.Failed8 = isFailed;
                            ct16s.Status.Normal8 = !isFailed;
                            ct16s.Status.FailedTip8 = tipOne;
                            ct16s.Status.NormalTip8 = tipTwo;
                            break;
                        case 9:
                            ct16s.Status.Failed9 = isFailed;
                            ct16s.Status.Normal9 = !isFailed;
                            ct16s.Status.FailedTip9 = tipOne;
                            ct16s.Status.NormalTip9 = tipTwo;
                            break;
                        case 10:
                            ct16s.Status.Failed10 = isFailed;
                            ct16s.Status.Normal10 = !isFailed;
                            ct16s.Status.FailedTip10 = tipOne;
                            ct16s.Status.NormalTip10 = tipTwo;
                            break;
                        case 11:
                            ct16s.Status.Failed11 = isFailed;
                            ct16s.Status.Normal11 = !isFailed;
                            ct16s.Status.FailedTip11 = tipOne;
                            ct16s.Status.NormalTip11 = tipTwo;
                            break;
                        case 12:
                            ct16s.Status.Failed12 = isFailed;
                            ct16s.Status.Normal12 = !isFailed;
                            ct16s.Status.FailedTip12 = tipOne;
                            ct16s.Status.NormalTip12 = tipTwo;
                            break;
                        case 13:
                            ct16s.Status.Failed13 = isFailed;
                            ct16s.Status.Normal13 = !isFailed;
                            ct16s.Status.FailedTip13 = tipOne;
                            ct16s.Status.NormalTip13 = tipTwo;
                            break;
                        case 14:
                            ct16s.Status.Failed14 = isFailed;
                            ct16s.Status.Normal14 = !isFailed;
                            ct16s.Status.FailedTip14 = tipOne;
                            ct16s.Status.NormalTip14 = tipTwo;
                            break;
                        case 15:
                            ct16s.Status.Failed15 = isFailed;
                            ct16s.Status.Normal15 = !isFailed;
                            ct16s.Status.FailedTip15 = tipOne;
                            ct16s.Status.NormalTip15 = tipTwo;
                            break;
                        case 16:
                            ct16s.Status.Failed16 = isFailed;
                            ct16s.Status.Normal16 = !isFailed;
                            ct16s.Status.FailedTip16 = tipOne;
                            ct16s.Status.NormalTip16 = tipTwo;
                            break;
                    }
                }
                catch (ThreadAbortException tex)
                {
                    // Abort and interrupt are passed up so UpdateStatus can end its loop.
                    throw tex;
                }
                catch (ThreadInterruptedException exit)
                {
                    throw exit;
                }
                catch (Exception)
                {

                }
            }
        }

        private void GetDSPStatus(PDXDSP dsp)
        { }

        private void GetChannelStatus()
        {
            // Asks the connected server for the current output channel list; a null reply means
            // the request failed.
            OutputChannelData outputChannelData = PRILALIOSocketClient.GetOutputChannelStatus(_MainData.ConnectedServer, _LOG);
            if (outputChannelData == null)
            {
                // The argument is a log key; the shown channels keep their previous values until a
                // later poll succeeds.
                _LOG.addWarningLogEvent("Log_GetOutputChannelStatus_Failed_Server");
                return;
            }

            int channelIndex = 0;

            // Copies by position, not by name: with 4 local channels and 3 from the server,
            // channel 4 keeps its old values; with 5 from the server, the fifth is ignored. Names
            // are overwritten too, so the server's names replace those taken from Outputs.
            foreach(SingleChannelData channel in _ChannelData.Channels)
            {
                if (channelIndex < outputChannelData.Channels.Count)
                {
                    channel.Name = outputChannelData.Channels[channelIndex].Name;
                    channel.Signal = outputChannelData.Channels[channelIndex].Signal;
                    channel.SignalTip = outputChannelData.Channels[channelIndex].SignalTip;
                }
                channelIndex++;
            }
        }

        private void GetPagingStationStatus(PagingStationStatus ps)
        {
            // Requests the status of the station at _DeviceIndex; a null reply leaves ps unchanged
            // and only logs a warning.
            PagingStationStatus psStatus = PRILALIOSocketClient.GetPagingStationStatus(_MainData.ConnectedServer, _LOG,_DeviceIndex);
            if (psStatus == null)
            {
                _LOG.addWarningLogEvent("Log_GetBOBStatus_Failed_Server");
                return;
            }

            // Buttons 1 to 15 of the main panel take their labels, lights and tips from the reply,
            // while ButtonX1 and ButtonX2 always get fixed values: "Power", Red, "Power On" and
            // "Status", Stopped, "No Error".
            ps.MainStatus.Button1.ButtonLabel = psStatus.MainStatus.Button1.ButtonLabel;
            ps.MainStatus.Button2.ButtonLabel = psStatus.MainStatus.Button2.ButtonLabel;
            ps.MainStatus.Button3.ButtonLabel = psStatus.MainStatus.Button3.ButtonLabel;
            ps.MainStatus.Button4.ButtonLabel = psStatus.MainStatus.Button4.ButtonLabel;
            ps.MainStatus.Button5.ButtonLabel = psStatus.MainStatus.Button5.ButtonLabel;
            ps.MainStatus.Button6.ButtonLabel = psStatus.MainStatus.Button6.ButtonLabel;
            ps.MainStatus.Button7.ButtonLabel = psStatus.MainStatus.Button7.ButtonLabel;
            ps.MainStatus.Button8.ButtonLabel = psStatus.MainStatus.Button8.ButtonLabel;
            ps.MainStatus.Button9.ButtonLabel = psStatus.MainStatus.Button9.ButtonLabel;
            ps.MainStatus.Button10.ButtonLabel = psStatus.MainStatus.Button10.ButtonLabel;
            ps.MainStatus.Button11.ButtonLabel = psStatus.MainStatus.Button11.ButtonLabel;
            ps.MainStatus.Button12.ButtonLabel = psStatus.MainStatus.Button12.ButtonLabel;
            ps.MainStatus.Button13.ButtonLabel = psStatus.MainStatus.Button13.ButtonLabel;
            ps.MainStatus.Button14.ButtonLabel = psStatus.MainStatus.Button14.ButtonLabel;
            ps.MainStatus.Button15.ButtonLabel = psStatus.MainStatus.Button15.ButtonLabel;
            ps.MainStatus.ButtonX1.ButtonLabel = "Power";
            ps.MainStatus.ButtonX2.ButtonLabel = "Status";

            ps.MainStatus.Button1.Light = psStatus.MainStatus.Button1.Light;
            ps.MainStatus.Button2.Light = psStatus.MainStatus.Button2.Light;
            ps.MainStatus.Button3.Light = psStatus.MainStatus.Button3.Light;
            ps.MainStatus.Button4.Light = psStatus.MainStatus.Button4.Light;
            ps.MainStatus.Button5.Light = psStatus.MainStatus.Button5.Light;
            ps.MainStatus.Button6.Light = psStatus.MainStatus.Button6.Light;
            ps.MainStatus.Button7.Light = psStatus.MainStatus.Button7.Light;
            ps.MainStatus.Button8.Light = psStatus.MainStatus.Button8.Light;
            ps.MainStatus.Button9.Light = psStatus.MainStatus.Button9.Light;
            ps.MainStatus.Button10.Light = psStatus.MainStatus.Button10.Light;
            ps.MainStatus.Button11.Light = psStatus.MainStatus.Button11.Light;
            ps.MainStatus.Button12.Light = psStatus.MainStatus.Button12.Light;
            ps.MainStatus.Button13.Light = psStatus.MainStatus.Button13.Light;
            ps.MainStatus.Button14.Light = psStatus.MainStatus.Button14.Light;
            ps.MainStatus.Button15.Light = psStatus.MainStatus.Button15.Light;
            ps.MainStatus.ButtonX1.Light = LightState.Red;
            ps.MainStatus.ButtonX2.Light = LightState.Stopped;

            ps.MainStatus.Button1.LightTip = psStatus.MainStatus.Button1.LightTip;
            ps.MainStatus.Button2.LightTip = psStatus.MainStatus.Button2.LightTip;
            ps.MainStatus.Button3.LightTip = psStatus.MainStatus.Button3.LightTip;
            ps.MainStatus.Button4.LightTip = psStatus.MainStatus.Button4.LightTip;
            ps.MainStatus.Button5.LightTip = psStatus.MainStatus.Button5.LightTip;
            ps.MainStatus.Button6.LightTip = psStatus.MainStatus.Button6.LightTip;
            ps.MainStatus.Button7.LightTip = psStatus.MainStatus.Button7.LightTip;
            ps.MainStatus.Button8.LightTip = psStatus.MainStatus.Button8.LightTip;
            ps.MainStatus.Button9.LightTip = psStatus.MainStatus.Button9.LightTip;
            ps.MainStatus.Button10.LightTip = psStatus.MainStatus.Button10.LightTip;
            ps.MainStatus.Button11.LightTip = psStatus.MainStatus.Button11.LightTip;
            ps.MainStatus.Button12.LightTip = psStatus.MainStatus.Button12.LightTip;
            ps.MainStatus.Button13.LightTip = psStatus.MainStatus.Button13.LightTip;
            ps.MainStatus.Button14.LightTip = psStatus.MainStatus.Button14.LightTip;
            ps.MainStatus.Button15.LightTip = psStatus.MainStatus.Button15.LightTip;
            ps.MainStatus.ButtonX1.LightTip = "Power On";
            ps.MainStatus.ButtonX2.LightTip = "No Error";

            int exCounter = 0;

            // Walks the local extenders and reads the reply's extender at the same position; if
            // the reply holds fewer extenders, the index runs past its end and throws, leaving
            // earlier extenders updated and the rest untouched until a later round.
            foreach (PagingStationExtenderStatus psExStatus in ps.ExtenderStatus)
            {
                // Extenders copy buttons 1 to 10 only and have no fixed buttons.
                psExStatus.Button1.ButtonLabel = psStatus.ExtenderStatus[exCounter].Button1.ButtonLabel;
                psExStatus.Button2.ButtonLabel = psStatus.ExtenderStatus[exCounter].Button2.ButtonLabel;
                psExStatus.Button3.ButtonLabel = psStatus.ExtenderStatus[exCounter].Button3.ButtonLabel;
                psExStatus.Button4.ButtonLabel = psStatus.ExtenderStatus[exCounter].Button4.ButtonLabel;
                psExStatus.Button5.ButtonLabel = psStatus.ExtenderStatus[exCounter].Button5.ButtonLabel;
                psExStatus.Button6.ButtonLabel = psStatus.ExtenderStatus[exCounter].Button6.ButtonLabel;
                psExStatus.Button7.ButtonLabel = psStatus.ExtenderStatus[exCounter].Button7.ButtonLabel;
                psExStatus.Button8.ButtonLabel = psStatus.ExtenderStatus[exCounter].Button8.ButtonLabel;
                psExStatus.Button9.ButtonLabel = psStatus.ExtenderStatus[exCounter].Button9.ButtonLabel;
                psExStatus.Button10.ButtonLabel = psStatus.ExtenderStatus[exCounter].Button10.ButtonLabel;

                psExStatus.Button1.Light = psStatus.ExtenderStatus[exCounter].Button1.Light;
                psExStatus.Button2.Light = psStatus.ExtenderStatus[exCounter].Button2.Light;
                psExStatus.Button3.Light = psStatus.ExtenderStatus[exCounter].Button3.Light;
                psExStatus.Button4.Light = psStatus.ExtenderStatus[exCounter].Button4.Light;
                psExStatus.Button5.Light = psStatus.ExtenderStatus[exCounter].Button5.Light;
                psExStatus.Button6.Light = psStatus.ExtenderStatus[exCounter].Button6.Light;
                psExStatus.Button7.Light = psStatus.ExtenderStatus[exCounter].Button7.Light;
                psExStatus.Button8.Light = psStatus.ExtenderStatus[exCounter].Button8.Light;
                psExStatus.Button9.Light = psStatus.ExtenderStatus[exCounter].Button9.Light;
                psExStatus.Button10.Light = psStatus.ExtenderStatus[exCounter].Button10.Light;

                psExStatus.Button1.LightTip = psStatus.ExtenderStatus[exCounter].Button1.LightTip;
                psExStatus.Button2.LightTip = psStatus.ExtenderStatus[exCounter].Button2.LightTip;
                psExStatus.Button3.LightTip = psStatus.ExtenderStatus[exCounter].Button3.LightTip;
                psExStatus.Button4.LightTip = psStatus.ExtenderStatus[exCounter].Button4.LightTip;
                psExStatus.Button5.LightTip = psStatus.ExtenderStatus[exCounter].Button5.LightTip;
                psExStatus.Button6.LightTip = psStatus.ExtenderStatus[exCounter].Button6.LightTip;
                psExStatus.Button7.LightTip = psStatus.ExtenderStatus[exCounter].Button7.LightTip;
                psExStatus.Button8.LightTip = psStatus.ExtenderStatus[exCounter].Button8.LightTip;
                psExStatus.Button9.LightTip = psStatus.ExtenderStatus[exCounter].Button9.LightTip;
                psExStatus.Button10.LightTip = psStatus.ExtenderStatus[exCounter].Button10.LightTip;
                exCounter++;
            }
        }
    }
}
