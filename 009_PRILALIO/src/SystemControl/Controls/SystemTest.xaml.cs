/*
 * A WPF user control that lists the configured devices and zones of a PRILALIOObject and lets the
 * operator ping, locate and test them. The constructor builds three observable status lists and
 * binds them to list views. It fills two audio file combo boxes by matching the server's file list
 * against the configuration's audio files and chimes, then starts a background ping of every
 * pingable device. Click handlers turn the clicked row into an index and store it in shared fields
 * that the ping, locate and test routines read, some of which run on background threads. A zone
 * test sends the chosen file to the zone, then a background loop polls heard-audio flags from the
 * server and, with failover, from each CT16S device's XML page until the file's length has passed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PRILALIO.Converters;
using PRILALIO.Networking;
using Telerik.Windows.Controls;
using System.Net;
using System.Threading;
using System.ServiceModel;

namespace PRILALIO.SystemControl.Controls
{
    /// <summary>
    /// Interaction logic for SystemTest.xaml
    /// </summary>
    public partial class SystemTest : UserControl
    {
        /// <summary>
        /// Rows of the system test list, one per device, in the order GetIntialSystemStatus adds
        /// them. Click handlers use the row position in lvSystemTest as an index into this
        /// collection, so the two must stay in the same order.
        /// </summary>
        private ObservableCollection<SystemStatus> _Status;
        /// <summary>
        /// Rows of the zone test list, one per zone in _PRILALIO.Zones order. ZoneTest_Click and
        /// CheckHeardAudio use the same index into this collection and into _PRILALIO.Zones.
        /// </summary>
        private ObservableCollection<ZoneStatus> _ZoneStatus;
        /// <summary>
        /// Rows of the audio test list, parallel to _ZoneStatus but holding separate ZoneStatus
        /// objects. They share only the name, ID and OutputInfo list of each zone.
        /// </summary>
        private ObservableCollection<ZoneStatus> _AudioStatus;
        /// <summary>
        /// Items of radComboAudioFiles, the zone test combo. The constructor puts only the chimes
        /// with one of two specific library names here.
        /// </summary>
        private ObservableCollection<AudioFile> _ZoneFileInfos;
        /// <summary>
        /// Items of radComboAudioFiles2, the audio test combo: matched non-emergency audio files
        /// plus the remaining matched chimes.
        /// </summary>
        private ObservableCollection<AudioFile> _AudioFileInfos;
        #region Fields

        /// <summary>
        /// Milliseconds CheckHeardAudio waits before each poll. For a 10000 ms file, after the
        /// first fixed 1000 ms wait, at most about (10000 - 1000) / 250 = 36 polls run, fewer when
        /// each poll's requests take time.
        /// </summary>
        const int _SleepTime = 250;
        
        /// <summary>
        /// Configuration whose device and zone lists feed the status rows. ZoneTest_Click and
        /// TestAudio also write a zone's AudioFileID into it.
        /// </summary>
        PRILALIOObject _PRILALIO;
        /// <summary>
        /// Zone row index set by ZoneTest_Click just before it starts the CheckHeardAudio thread,
        /// which reads it once at its start.
        /// </summary>
        int _ZoneIndex;
        int _AudioTestZoneIndex;
        /// <summary>
        /// Row of _Status that RunSingleTest, Locate_Click and Primary_Click act on. Starts at -1
        /// until a row is clicked or TestAll sets it.
        /// </summary>
        int _SelectedIndex;
        EventLog _LOG;
        MainData _MainData;
        /// <summary>
        /// SelectedValue text of the zone test combo. Empty means no file is chosen; otherwise
        /// ZoneTest_Click parses it with new Guid, so it has to be GUID text.
        /// </summary>
        string _FileID = "";
        /// <summary>
        /// SelectedValue text of the audio test combo, used the same way by AudioTest_Click and
        /// TestAudio.
        /// </summary>
        string _audibleFileId = "";

        #endregion
        #region Constructor

        /// <summary>
        /// Designer-style constructor: it builds only the file collections and the UI. _PRILALIO,
        /// _LOG, _MainData and the status lists stay null, and no list view is bound.
        /// </summary>
        public SystemTest()
        {
            _ZoneFileInfos = new ObservableCollection<AudioFile>();
            _AudioFileInfos = new ObservableCollection<AudioFile>();
            // Set before InitializeComponent, so the Telerik controls created there are built
            // under this application theme.
            StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
            _SelectedIndex = -1;
        }

        /// <summary>
        /// Main constructor. The order matters: the status lists are filled and bound first, the
        /// combos are filled from the server's file list next, and the ping thread starts last,
        /// after _Status is complete, because PingAll walks it by index.
        /// </summary>
        public SystemTest(PRILALIOObject prilalio, EventLog log, MainData mainData)
        {
            _ZoneFileInfos = new ObservableCollection<AudioFile>();
            _AudioFileInfos = new ObservableCollection<AudioFile>();
            StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
            _SelectedIndex = -1;
            _PRILALIO = prilalio;
            _LOG = log;
            _MainData = mainData;

            // Filled before the zone lists so the system list is complete before any binding
            // happens.
            _Status = new ObservableCollection<SystemStatus>();
            GetIntialSystemStatus();
            _ZoneStatus = new ObservableCollection<ZoneStatus>();
            _AudioStatus = new ObservableCollection<ZoneStatus>();
            GetIntialZoneStatus();

            // Each list view shows its collection directly, so row i in a list view is item i of
            // the bound collection. The click handlers depend on this.
            lvSystemTest.ItemsSource = _Status;
            lvZoneTest.ItemsSource = _ZoneStatus;
            lvAudioTest.ItemsSource = _AudioStatus;

            // Blocking request to the connected server for the names of its audio files. A null
            // result is treated as a failed request: only a warning is logged and both combos stay
            // empty.
            List< string > fileList = PRILALIOSocketClient.GetAudioFiles( _MainData.ConnectedServer, _LOG );
            // Without failover, the column at index 4 of myGridView is removed from the system
            // test view.
            if ( !_PRILALIO.HasFailover )
            {
                myGridView.Columns.RemoveAt( 4 );
            }
            if ( fileList == null )
            {
                _LOG.addWarningLogEvent( "Log_GetAudioFiles_Failed_Server" );
            }
            else
            {
                // Each server file name is matched first against the configuration's audio files
                // and then against its chimes. Both searches run for every name, so an ID present
                // in both lists can be added from each.
                foreach ( string fileName in fileList )
                {
                    //look in regular audio files first
                    foreach ( AudioFile file in _PRILALIO.AudioFiles )
                    {
                        try
                        {
                            if ( file == null ) continue;
                            // The ID is compared with the part of the file name before the first
                            // dot; for example, "abc.wav" compares as "abc". Emergency files are
                            // left out. Any exception while matching one file, for example a null
                            // ID, is swallowed and only that file is skipped.
                            if ( file.ID.ToString() == fileName.Split( '.' )[0] && !file.IsEmergency )
                            {
                                _AudioFileInfos.Add( file );
                                break;
                            }
                        }
                        catch { }
                    }

                    //then look in chimes
                    foreach ( AudioFile file in _PRILALIO.Chimes )
                    {
                        try
                        {
                            if ( file == null ) continue;
                            // Chimes use the same ID rule and the same emergency exclusion as
                            // regular audio files.
                            if ( file.ID.ToString() == fileName.Split( '.' )[0] && !file.IsEmergency )
                            {
                                //intercept the annoucements and add them to the zone audion files box
                                if ( file.LibraryName == "00000000-0000-0000-0000-000000000001.wav" || file.LibraryName == "00000000-0000-0000-0000-000000000002.wav" )
                                {
                                    _ZoneFileInfos.Add( file );
                                    break;
                                }
                                // Any other matching chime goes into the audio test combo instead.
                                _AudioFileInfos.Add( file );
                                break;
                            }
                        }
                        catch { }
                    }
                }
            }
            // Bound after filling; because the collections are observable, later additions would
            // also appear in the combos.
            radComboAudioFiles.ItemsSource = _ZoneFileInfos;
            radComboAudioFiles2.ItemsSource = _AudioFileInfos;

            //do the ping when the control opens right away, so the users don't have to click it all the time
            Thread thread = new Thread( PingAll );
            // A background thread does not keep the process alive once the window's foreground
            // threads end.
            thread.IsBackground = true;
            thread.Name = "PingAll";
            thread.Start();
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Adds one SystemStatus per device in a fixed order: CT16S units, PDXDSPs, paging
        /// stations, and then, only for EN54 systems, amplifiers and GPZs. A device with an empty
        /// or null IP gets CanPing and CanLocateTest set to false and the no-IP text in both status
        /// columns. Other devices only get CanPing true; CanLocateTest is left at its default until
        /// a successful ping sets it. Does nothing when _PRILALIO is null.
        /// </summary>
        private void GetIntialSystemStatus()
        {
            if ( _PRILALIO != null )
            {
                int index = 0;

                #region CT16S

                foreach ( CT16S ct16s in _PRILALIO.CT16Ss )
                {
                    SystemStatus system = new SystemStatus();
                    system.DeviceName = ct16s.Name;
                    // UseCT8S changes only the description text; the row's DeviceType stays CT16S,
                    // so the same ping, test and locate paths apply.
                    if ( _PRILALIO.UseCT8S )
                    {
                        system.Description = UITextLookupConverter.GetText( "System_Test_CT8S" );
                    }
                    else
                    {
                        system.Description = UITextLookupConverter.GetText( "System_Test_CT16S" );
                    }

                    system.TestState = null;
                    system.DeviceType = DeviceTypeEnum.CT16S;
                    system.DeviceIP = ct16s.IP;
                    // Only an empty or null IP counts as missing here. Text such as "None" still
                    // gets CanPing true and is rejected later by PingTest.
                    if ( string.IsNullOrEmpty( system.DeviceIP ) )
                    {
                        system.CanPing = false;
                        system.CanLocateTest = false;
                        system.TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        system.PingStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                    }
                    else
                    {
                        system.CanPing = true;
                        system.TestStatus = UITextLookupConverter.GetText( "System_Test_Not_Tested" );
                        system.PingStatus = UITextLookupConverter.GetText( "System_Test_Not_Pinged" );
                    }
                    index++;
                    _Status.Add( system );
                }

                #endregion

                #region PDXDSP

                foreach ( PDXDSP dsp in _PRILALIO.PDXDSPs )
                {
                    SystemStatus system = new SystemStatus();
                    system.DeviceName = dsp.Name;
                    system.Description = UITextLookupConverter.GetText( "System_Test_PDXDSP" );
                    system.TestState = null;
                    system.DeviceType = DeviceTypeEnum.DSP;
                    system.DeviceIP = dsp.IP;
                    if ( string.IsNullOrEmpty( system.DeviceIP ) )
                    {
                        system.CanPing = false;
                        system.CanLocateTest = false;
                        system.PingStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        system.TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                    }
                    else
                    {
                        system.CanPing = true;
                        system.TestStatus = UITextLookupConverter.GetText( "System_Test_Not_Tested" );
                        system.PingStatus = UITextLookupConverter.GetText( "System_Test_Not_Pinged" );
                    }

                    _Status.Add( system );
                }

                #endregion

                #region Paging Stations

                foreach ( PagingStation ps in _PRILALIO.PagingStations )
                {
                    SystemStatus system = new SystemStatus();
                    system.DeviceName = ps.Name;
                    system.Description = UITextLookupConverter.GetText( "System_Test_Paging_Station" );
                    system.TestState = null;
                    system.DeviceType = DeviceTypeEnum.PagingStation;
                    system.DeviceIP = ps.IP;
                    if ( string.IsNullOrEmpty( system.DeviceIP ) )
                    {
                        system.CanPing = false;
                        system.CanLocateTest = false;
                        system.PingStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        system.TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                    }
                    else
                    {
                        system.CanPing = true;
                        system.TestStatus = UITextLookupConverter.GetText( "System_Test_Not_Tested" );
                        system.PingStatus = UITextLookupConverter.GetText( "System_Test_Not_Pinged" );
                    }

                    _Status.Add( system );
                }

                #endregion

                #region Amplifiers and GPZs

                // Amplifier and GPZ rows exist only in EN54 configurations; other systems never
                // list them.
                if ( _PRILALIO.IsEN54 )
                {
                    foreach ( Amplifier amp in _PRILALIO.Amplifiers )
                    {
                        SystemStatus system = new SystemStatus();
                        system.DeviceName = amp.Name;
                        system.Description = UITextLookupConverter.GetText( "System_Test_Amplifier" );
                        system.TestState = null;
                        system.DeviceType = DeviceTypeEnum.Amplifier;
                        system.DeviceIP = amp.IP;
                        if ( string.IsNullOrEmpty( system.DeviceIP ) )
                        {
                            system.CanPing = false;
                            system.CanLocateTest = false;
                            system.PingStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                            system.TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        }
                        else
                        {
                            system.CanPing = true;
                            system.TestStatus = UITextLookupConverter.GetText( "System_Test_Not_Tested" );
                            system.PingStatus = UITextLookupConverter.GetText( "System_Test_Not_Pinged" );
                        }

                        _Status.Add( system );
                    }

                    foreach ( GPZ gpz in _PRILALIO.GPZs )
                    {
                        SystemStatus system = new SystemStatus();
                        system.DeviceName = gpz.Name;
                        system.Description = UITextLookupConverter.GetText( "System_Test_GPZ" );
                        system.TestState = null;
                        system.DeviceType = DeviceTypeEnum.GPZ;
                        system.DeviceIP = gpz.IP;
                        if ( string.IsNullOrEmpty( system.DeviceIP ) )
                        {
                            system.CanPing = false;
                            system.CanLocateTest = false;
                            system.PingStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                            system.TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        }
                        else
                        {
                            system.CanPing = true;
                            system.TestStatus = UITextLookupConverter.GetText( "System_Test_Not_Tested" );
                            system.PingStatus = UITextLookupConverter.GetText( "System_Test_Not_Pinged" );
                        }

                        _Status.Add( system );
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Builds two rows per zone: one for the zone test list and one for the audio test list.
        /// Only the zone test row gets the failover flag, the not-tested text, a null PC
        /// heard-audio value and the per-output CT16S heard-audio entries that CheckHeardAudio
        /// fills in.
        /// </summary>
        private void GetIntialZoneStatus()
        {
            if ( _PRILALIO != null )
            {
                foreach ( Zone zone in _PRILALIO.Zones )
                {
                    ZoneStatus info = new ZoneStatus();
                    ZoneStatus audio = new ZoneStatus();
                    info.Name = zone.Name;
                    audio.Name = zone.Name;
                    info.ID = zone.ID;
                    audio.ID = zone.ID;
                    // Both rows point to the zone's own OutputInfoList, so a change to an output's
                    // selection in the configuration is seen through either row.
                    info.OuputInfo = zone.OutputInfoList;
                    audio.OuputInfo = zone.OutputInfoList;
                    info.TestState = null;
                    audio.TestState = null;
                    info.HasFailover = _PRILALIO.HasFailover;
                    info.TestStatus = UITextLookupConverter.GetText( "System_Test_Not_Tested" );
                    info.PCHeardAudio = null;

                    // Adds one HeardAudioValue per selected output, in output order.
                    // CheckHeardAudio depends on this order, because it advances its entry index
                    // only on selected outputs. OutputNumber is 1-based: ChannelIndex 0 becomes
                    // output 1.
                    foreach ( PRILALIOObject.OutputInfo outputInfo in info.OuputInfo )
                    {
                        if ( outputInfo.IsSelected )
                        {
                            bool? heardValue = null;
                            HeardAudioValue value = new HeardAudioValue();
                            value.HeardAudio = heardValue;
                            value.OutputNumber = outputInfo.ChannelIndex + 1;
                            info.CT16SHeardAudio.Add( value );
                        }
                    }

                    _ZoneStatus.Add( info );
                    _AudioStatus.Add( audio );
                }
            }
        }

        /// <summary>
        /// Called from TestAll_Click on the UI thread, which is why it can set the wait cursor. For
        /// each row it sets _SelectedIndex and then calls RunSingleTest, which reads that field.
        /// Rows with CanLocateTest false are skipped; the flag turns true only after a successful
        /// ping. A thread abort or interrupt ends the loop; any other exception skips the row. The
        /// finally block restores the cursor on every exit path.
        /// </summary>
        private void TestAll()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                for ( int index = 0; index < _Status.Count; index++ )
                {
                    try
                    {
                        _SelectedIndex = index;
                        if ( _Status[_SelectedIndex].CanLocateTest )
                        {
                            RunSingleTest();
                        }
                    }
                    catch ( System.Threading.ThreadAbortException ) { return; }
                    catch ( System.Threading.ThreadInterruptedException ) { return; }
                    catch { }
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Tests a single device
        /// </summary>
        private void RunSingleTest()
        {
            // Tests the row at _SelectedIndex as it is when this method runs; started from
            // Test_Click on a new thread, it reads the field at that moment. DSP, CT16S and paging
            // station rows go to their own test method. Amplifier, GPZ and None rows do nothing.
            // An unusable IP clears TestState and shows the no-IP text instead.
            try
            {
                string IP;
                IPAddress address;
                switch ( _Status[_SelectedIndex].DeviceType )
                {
                    case DeviceTypeEnum.DSP:
                        IP = _Status[_SelectedIndex].DeviceIP;

                        // "None" is treated like a missing IP. IPAddress.TryParse also accepts
                        // short forms such as "10.1", so each test method checks again for exactly
                        // four dotted parts.
                        if ( string.IsNullOrEmpty( IP ) || IP == "None" || !IPAddress.TryParse( IP, out address ) )
                        {
                            _Status[_SelectedIndex].TestState = null;
                            _Status[_SelectedIndex].TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        }
                        else
                        {
                            if ( _Status[_SelectedIndex].CanLocateTest )
                            {
                                TestDSP( _Status[_SelectedIndex] );
                            }
                        }
                        break;
                    case DeviceTypeEnum.CT16S:
                        IP = _Status[_SelectedIndex].DeviceIP;

                        if ( string.IsNullOrEmpty( IP ) || IP == "None" || !IPAddress.TryParse( IP, out address ) )
                        {
                            _Status[_SelectedIndex].TestState = null;
                            _Status[_SelectedIndex].TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        }
                        else
                        {
                            if ( _Status[_SelectedIndex].CanLocateTest )
                            {
                                TestCT16S( _Status[_SelectedIndex] );
                            }
                        }
                        break;
                    case DeviceTypeEnum.PagingStation:
                        IP = _Status[_SelectedIndex].DeviceIP;

                        if ( string.IsNullOrEmpty( IP ) || IP == "None" || !IPAddress.TryParse( IP, out address ) )
                        {
                            _Status[_SelectedIndex].TestState = null;
                            _Status[_SelectedIndex].TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        }
                        else
                        {
                            if ( _Status[_SelectedIndex].CanLocateTest )
                            {
                                TestPS( _Status[_SelectedIndex] );
                            }
                        }
                        break;
                    case DeviceTypeEnum.Amplifier:
                        break;
                    case DeviceTypeEnum.GPZ:
                        break;
                    case DeviceTypeEnum.None:
                        break;
                }
            }
            catch ( ThreadAbortException ex )
            {
                // Thread abort and interrupt are rethrown so TestAll's loop can stop. Other
                // exceptions have no handler here and go up to the caller.
                throw ex;
            }
            catch ( ThreadInterruptedException ex )
            {
                throw ex;
            }
        }

        /// <summary>
        /// Pings the rows one after another on the calling thread, which is a background thread
        /// when started from the constructor or PingAll_Click. Only rows with CanPing true are
        /// pinged. An abort or interrupt stops the pass; any other exception skips that row.
        /// </summary>
        private void PingAll()
        {
            for ( int index = 0; index < _Status.Count; index++ )
            {
                try
                {
                    if ( _Status[index].CanPing )
                    {
                        PingTest( _Status[index] );
                    }
                }
                catch ( System.Threading.ThreadAbortException )
                {
                    break;
                }
                catch ( System.Threading.ThreadInterruptedException )
                {
                    break;
                }
                catch { }
            }
        }

        /// <summary>
        /// Pings an object in the status list.
        /// </summary>
        /// <param name="status"></param>
        private void PingTest( SystemStatus status )
        {
            // Updates the row's ping text, PingState and CanLocateTest from one ICMP echo. For a
            // CT16S that answers, it also rewrites the description with the count of channels
            // reporting failover state "1". Thread abort and interrupt are rethrown; other
            // exceptions are logged.
            string IP = status.DeviceIP;
            try
            {
                IPAddress address;
                // An unusable IP disables locate and test for the row and sets PingState to null
                // rather than false.
                if ( string.IsNullOrEmpty( IP ) || IP == "None" || !IPAddress.TryParse( IP, out address ) )
                {
                    status.PingStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                    status.PingState = null;
                    status.CanLocateTest = false;
                }
                else
                {
                    IP = status.DeviceIP;
                    // Needs exactly four dot-separated parts. For example, "10.1" passes TryParse
                    // but splits into 2 parts, so the invalid-IP message box is shown and the row
                    // is left unchanged.
                    int count = IP.Split( '.' ).Length;
                    if ( IPAddress.TryParse( IP, out address ) == false || count != 4 )
                    {
                        MessageBox.Show( UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), MessageBoxButton.OK );
                        return;
                    }

                    System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
                    System.Net.NetworkInformation.PingReply reply;
                    try
                    {
                        IPAddress ipAddress = IPAddress.Parse( IP );
                        // Echo request with a 100 ms timeout, sent to the address parsed by
                        // TryParse above.
                        reply = pingSender.Send( address, 100 );
                        if ( reply.Status == System.Net.NetworkInformation.IPStatus.Success )
                        {
                            status.PingStatus = UITextLookupConverter.GetText( "System_Test_Pinged" );
                            // CanLocateTest true is what lets TestAll, and the row's Locate and
                            // Test actions, use the device.
                            status.PingState = true;
                            status.CanLocateTest = true;

                            //if the device is a CT16 then lets determine whether it is using failover or not
                            if ( status.DeviceType == DeviceTypeEnum.CT16S )
                            {
                                // Counts Channel elements whose FailoverState attribute is "1". A
                                // channel with a missing attribute or a Number that does not parse
                                // is skipped by the empty catch. For example, 3 channels with "1"
                                // give the description "... Using 3 of 16 Primary Inputs". If
                                // loading the page throws, the catch below shows the failed text,
                                // while PingState and CanLocateTest keep the true values set
                                // above.
                                System.Xml.Linq.XDocument xndoc = System.Xml.Linq.XDocument.Load( "http://" + IP + "/lhyh.htm" );
                                System.Xml.Linq.XElement root = xndoc.Root;
                                int count1 = 0;
                                foreach ( System.Xml.Linq.XElement xe1 in xndoc.Root.Elements( "Channel" ) )
                                {
                                    try
                                    {
                                        int number = int.Parse( xe1.Attribute( "Number" ).Value );
                                        if ( xe1.Attribute( "FailoverState" ).Value == "1" )
                                        {
                                            count1++;
                                        }
                                    }
                                    catch ( ThreadAbortException ex )
                                    {
                                        throw ex;
                                    }
                                    catch ( ThreadInterruptedException ex )
                                    {
                                        throw ex;
                                    }
                                    catch ( Exception )
                                    {
                                    }
                                }
                                status.Description = UITextLookupConverter.GetText( "System_Test_CT16S" ) + " Using " + count1.ToString() + " of 16 Primary Inputs";
                            }

                            _LOG.addInfoLogEvent( "Log_Test_Ping_Succeed" );

                        }
                        else
                        {
                            // A reply that is not Success shows the "not pinged" text, and
                            // PingState false disables Locate and Test.
                            status.PingStatus = UITextLookupConverter.GetText( "System_Test_Not_Pinged" );
                            status.PingState = false;
                            status.CanLocateTest = false;
                            _LOG.addWarningLogEvent( "Log_Test_Ping_Failed" );
                        }
                    }
                    catch ( ThreadAbortException ex )
                    {
                        throw ex;
                    }
                    catch ( ThreadInterruptedException ex )
                    {
                        throw ex;
                    }
                    catch ( Exception ex )
                    {
                        // Any other error during the echo or the CT16S page read shows the failed
                        // text. PingState and CanLocateTest keep whatever values they held before.
                        status.PingStatus = UITextLookupConverter.GetText( "System_Test_Failed" );
                        _LOG.addErrorLogEvent( "Log_Test_Ping_Failed", ex.ToString(), "PingTest" );
                    }
                    finally
                    {
                        // Ping is disposable, so it is disposed on every exit from the inner try.
                        if ( pingSender != null ) pingSender.Dispose();
                        pingSender = null;
                        reply = null;
                    }
                }
            }
            catch ( ThreadAbortException ex )
            {
                throw ex;
            }
            catch ( ThreadInterruptedException ex )
            {
                throw ex;
            }
            catch ( Exception ex )
            {
                // Logs errors from outside the echo block, for example from showing the invalid-IP
                // message box.
                _LOG.addErrorLogEvent( "Log_Test_Ping_Failed", ex.ToString(), "Ping Test" );
            }
        }

        /// <summary>
        /// Tell a DSP to run it's LED light routine
        /// </summary>
        /// <param name="status"></param>
        private void LocateDSP( SystemStatus status )
        {
            // Used by Locate_Click for both DSP and GPZ rows. After the same four-part IP check as
            // the test methods, it asks the connected server to verify the device through
            // VerifyHiQNetDeviceIP, and shows a message box when that returns false. Thread abort
            // and interrupt are rethrown; other errors are only logged.
            try
            {
                string IP = status.DeviceIP;
                IPAddress address;
                int count = IP.Split( '.' ).Length;
                if ( IPAddress.TryParse( IP, out address ) == false || count != 4 )
                {
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), MessageBoxButton.OK );
                    return;
                }

                bool success = PRILALIOSocketClient.VerifyHiQNetDeviceIP( _MainData.ConnectedServer, _LOG, IP );
                if ( !success )
                {
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_LocateDSP_Failed" ), UITextLookupConverter.GetText( "System_Test_LocateDSP_Failed" ), MessageBoxButton.OK );
                }
            }
            catch ( ThreadAbortException ex )
            {
                throw ex;
            }
            catch ( ThreadInterruptedException ex )
            {
                throw ex;
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "System_Test_LocateDSP_Failed", ex.ToString(), "Locate_DSP_Click" );
            }
        }

        private void LocatePS( SystemStatus status )
        {
            // Same shape as LocateDSP, but it asks the server to verify a paging station through
            // VerifyPagingStationIP.
            try
            {
                string IP = status.DeviceIP;
                IPAddress address;
                int count = IP.Split( '.' ).Length;
                if ( IPAddress.TryParse( IP, out address ) == false || count != 4 )
                {
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), MessageBoxButton.OK );
                    return;
                }

                bool success = PRILALIOSocketClient.VerifyPagingStationIP( _MainData.ConnectedServer, _LOG, IP );
                if ( !success )
                {
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_LocatePS_Failed" ), UITextLookupConverter.GetText( "System_Test_LocatePS_Failed" ), MessageBoxButton.OK );
                }
            }
            catch ( ThreadAbortException ex )
            {
                throw ex;
            }
            catch ( ThreadInterruptedException ex )
            {
                throw ex;
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "System_Test_LocatePS_Failed", ex.ToString(), "Locate_PS_Click" );
            }
        }

        private void LocateAmplifier( SystemStatus status )
        {
            // Uses the same server verification call as LocateDSP. A false result shows the paging
            // station failure text, and errors are logged under the paging station keys.
            try
            {
                string IP = status.DeviceIP;
                IPAddress address;
                int count = IP.Split( '.' ).Length;
                if ( IPAddress.TryParse( IP, out address ) == false || count != 4 )
                {
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), MessageBoxButton.OK );
                    return;
                }

                bool success = PRILALIOSocketClient.VerifyHiQNetDeviceIP( _MainData.ConnectedServer, _LOG, IP );
                if ( !success )
                {
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_LocatePS_Failed" ), UITextLookupConverter.GetText( "System_Test_LocatePS_Failed" ), MessageBoxButton.OK );
                }
            }
            catch ( ThreadAbortException ex )
            {
                throw ex;
            }
            catch ( ThreadInterruptedException ex )
            {
                throw ex;
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "System_Test_LocatePS_Failed", ex.ToString(), "Locate_PS_Click" );
            }
        }

        private void LocateCT16S( SystemStatus status )
        {
            // Locates a CT16S by toggling its first channels through the device's HTTP interface.
            // Each toggle URL is requested twice, 100 ms apart, so the channel switches over and
            // then back. Every reply has to be exactly "<result>OK</result>\r\n". A failed first
            // request is logged and that channel's second request is skipped, but the loop goes on
            // to the next channel. Log entries reuse the TestCT16S message keys.
            try
            {
                string IP = status.DeviceIP;
                IPAddress address;
                int count = IP.Split( '.' ).Length;
                if ( IPAddress.TryParse( IP, out address ) == false || count != 4 )
                {
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), MessageBoxButton.OK );
                    return;
                }

                using ( WebClient client = new WebClient() )
                {
                    string baseURL = "http://" + IP;

                    // index runs 1, 2, 3, so only three channels are toggled, against 16 in
                    // TestCT16S.
                    for ( int index = 1; index < 4; index++ )
                    {
                        string html1 = baseURL + "/setvalue.htm?togglechannel=" + index;
                        string result = client.DownloadString( html1 );
                        if ( result != "<result>OK</result>\r\n" )
                        {
                            _LOG.addErrorLogEvent( "System_Test_TestCT16S_Failed", "CT16S Channel: " + index + " Did not go to backup input", "SystemTest_TestCT16S" );
                        }
                        else
                        {
                            Thread.Sleep( 100 );
                            result = client.DownloadString( html1 );
                            if ( result != "<result>OK</result>\r\n" )
                            {
                                _LOG.addErrorLogEvent( "System_Test_TestCT16S_Failed", "CT16S Channel: " + index + " Did not return to primary input", "SystemTest_TestCT16S" );
                            }
                            Thread.Sleep( 100 );
                        }
                    }
                }
            }
            catch ( ThreadAbortException ex )
            {
                throw ex;
            }
            catch ( ThreadInterruptedException ex )
            {
                throw ex;
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "System_Test_LocateCT16_Failed", ex.ToString(), "Locate_CT16S_Click" );
            }
        }

        /// <summary>
        /// Perform a DSP communication test
        /// </summary>
        /// <param name="status"></param>
        private void TestDSP( SystemStatus status )
        {
            // Asks the connected server to run a communication test with the DSP at this IP.
            // TestStatus is set to the tested text whatever the result. TestState becomes true or
            // false from the reply, and false also shows a message box. Any exception is logged
            // and leaves TestState unchanged.
            try
            {
                string IP = status.DeviceIP;
                IPAddress address;
                int count = IP.Split( '.' ).Length;
                if ( IPAddress.TryParse( IP, out address ) == false || count != 4 )
                {
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), MessageBoxButton.OK );
                    return;
                }

                bool success = PRILALIOSocketClient.TestDSP( _MainData.ConnectedServer, _LOG, IP );
                status.TestStatus = UITextLookupConverter.GetText( "System_Test_Tested" );
                if ( !success )
                {
                    status.TestState = false;
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_TestDSP_Failed" ), UITextLookupConverter.GetText( "System_Test_TestDSP_Failed" ), MessageBoxButton.OK );
                }
                else
                {
                    status.TestState = true;
                }
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "System_Test_TestDSP_Failed", ex.ToString(), "Locate_PS_Click" );
            }
        }

        /// <summary>
        /// Perform a comm test on a paging station
        /// </summary>
        /// <param name="status"></param>
        private void TestPS( SystemStatus status )
        {
            // Same as TestDSP, using the server's paging station test call and the paging station
            // failure text.
            try
            {
                string IP = status.DeviceIP;
                IPAddress address;
                int count = IP.Split( '.' ).Length;
                if ( IPAddress.TryParse( IP, out address ) == false || count != 4 )
                {
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), MessageBoxButton.OK );
                    return;
                }


                bool success = PRILALIOSocketClient.TestPagingStation( _MainData.ConnectedServer, _LOG, IP );
                status.TestStatus = UITextLookupConverter.GetText( "System_Test_Tested" );
                if ( !success )
                {
                    status.TestState = false;
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_TestPS_Failed" ), UITextLookupConverter.GetText( "System_Test_TestPS_Failed" ), MessageBoxButton.OK );
                }
                else
                {
                    status.TestState = true;
                }
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "System_Test_TestPS_Failed", ex.ToString(), "Locate_PS_Click" );
            }
        }

        /// <summary>
        /// Locates a CT16S and tests it primary and backup connects
        /// </summary>
        /// <param name="status"></param>
        private void TestCT16S( SystemStatus status )
        {
            // Toggles CT16S channels 1 to 16 over HTTP, twice each with 100 ms pauses, and stops
            // at the first reply that is not the exact OK text. For example, if channel 5's first
            // request fails, that failure is logged, success becomes false, the loop ends after
            // index 5, channels 6 to 16 are not touched, and TestState is false. An HTTP or other
            // exception also sets TestState to false.
            try
            {
                string IP = status.DeviceIP;
                IPAddress address;
                int count = IP.Split( '.' ).Length;
                if ( IPAddress.TryParse( IP, out address ) == false || count != 4 )
                {
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), UITextLookupConverter.GetText( "System_Test_Invalid_IP" ), MessageBoxButton.OK );
                    return;
                }

                bool success = true;
                status.TestStatus = UITextLookupConverter.GetText( "System_Test_Tested" );
                using ( WebClient client = new WebClient() )
                {
                    string baseURL = "http://" + IP;

                    // The success check ends the loop early, so at most one failure is logged per
                    // run.
                    for ( int index = 1; index < 17 && success != false; index++ )
                    {
                        string html1 = baseURL + "/setvalue.htm?togglechannel=" + index;
                        string result = client.DownloadString( html1 );
                        if ( result != "<result>OK</result>\r\n" )
                        {
                            _LOG.addErrorLogEvent( "System_Test_TestCT16S_Failed", "CT16S Channel: " + index + " Did not go to backup input", "SystemTest_TestCT16S" );
                            success = false;
                        }
                        else
                        {
                            Thread.Sleep( 100 );
                            result = client.DownloadString( html1 );
                            if ( result != "<result>OK</result>\r\n" )
                            {
                                _LOG.addErrorLogEvent( "System_Test_TestCT16S_Failed", "CT16S Channel: " + index + " Did not return to primary input", "SystemTest_TestCT16S" );
                                success = false;
                            }
                            Thread.Sleep( 100 );
                        }
                    }
                }

                status.TestState = success;
            }
            catch ( Exception ex )
            {
                status.TestState = false;
                _LOG.addErrorLogEvent( "System_Test_TestCT16S_Failed", ex.ToString(), "SystemTest_TestCT16S" );
            }
        }

        /// <summary>
        /// Runs on the thread started by ZoneTest_Click after the server accepted a zone test. It
        /// polls until the audio file's length has passed or until every heard-audio flag is true.
        /// Flags are three-state: null means no answer yet, false means an answer without audio,
        /// and true means audio was heard. true is never changed back, and false only replaces
        /// null. The result is TestState true when the PC and every selected CT16S output heard
        /// audio, and false otherwise.
        /// </summary>
        private void CheckHeardAudio()
        {
            try
            {
                bool receivedHeardAudio;
                // Copied once at the start, so a later ZoneTest_Click changing _ZoneIndex does not
                // switch this run to another zone.
                int zoneIndex = _ZoneIndex;
                ZoneStatus status = _ZoneStatus[zoneIndex];

                AudioFile audioFile = _PRILALIO.GetAudioFile( status.AudioFileID );
                DateTime started = DateTime.Now;
                // The deadline is counted from the start of the method. For example, LengthMS 5000
                // gives a deadline 5 s later, and the first fixed 1000 ms wait uses part of that
                // time.
                DateTime endTime = started.AddMilliseconds( audioFile.LengthMS );
                Thread.Sleep( 1000 );

                while ( DateTime.Now < endTime )
                {
                    Thread.Sleep( _SleepTime );
                    // The server reports the PC flag for the zone taken from the configuration at
                    // the same index. A null reply leaves status.PCHeardAudio as it is.
                    bool? pcHeardAudio = PRILALIOSocketClient.GetPCHeardAudioValue( _MainData.ConnectedServer, _LOG, _PRILALIO.Zones[zoneIndex] );
                    if ( pcHeardAudio != null )
                    {
                        if ( pcHeardAudio == false )
                        {
                            if ( status.PCHeardAudio == null )
                            {
                                status.PCHeardAudio = false;
                            }
                        }
                        if ( pcHeardAudio == true )
                        {
                            status.PCHeardAudio = true;
                        }
                    }

                    // Without failover this stays true, so only the PC flag decides the result.
                    receivedHeardAudio = true;
                    if ( _PRILALIO.HasFailover )
                    {
                        // Counts selected outputs only, matching the order in which
                        // GetIntialZoneStatus built CT16SHeardAudio.
                        int index = 0;
                        foreach ( PRILALIOObject.OutputInfo info in status.OuputInfo )
                        {
                            int address;
                            int number;
                            int ct16sIndex;
                            if ( info.IsSelected )
                            {
                                address = info.ChannelIndex;
                                // Output channels map onto CT16S units in blocks of 16. For
                                // example, ChannelIndex 35 gives ct16sIndex 35 / 16 = 2, the third
                                // unit, and number (35 % 16) + 1 = 4, its fourth channel.
                                number = ( info.ChannelIndex % 16 ) + 1;
                                ct16sIndex = info.ChannelIndex / 16;
                                // An output whose unit index is out of range, whose unit is null
                                // or whose unit has no IP is never queried. Its entry keeps its
                                // value, which the all-true check below counts as not heard while
                                // it is null.
                                if ( _PRILALIO.CT16SCount > ct16sIndex && _PRILALIO.CT16Ss[ct16sIndex] != null && !string.IsNullOrEmpty( _PRILALIO.CT16Ss[ct16sIndex].IP ) )
                                {
                                    // Entries already true are not requested again; the condition
                                    // as a whole is true whenever the value is not true.
                                    if ( status.CT16SHeardAudio[index].HeardAudio != true || status.CT16SHeardAudio[index].HeardAudio == null )
                                    {
                                        //I don't have a reference to the CT16S object that connects to this output info
                                        //so I have to manually search the _PRILALIO.CT16Ss array
                                        System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load( "http://" + _PRILALIO.CT16Ss[ct16sIndex].IP + "/lhyh.htm" );
                                        System.Xml.Linq.XElement root = doc.Root;
                                        int test = 1;
                                        // Channel elements are matched by their position, counted
                                        // from 1, not by their Number attribute.
                                        foreach ( System.Xml.Linq.XElement xe1 in doc.Root.Elements( "Channel" ) )
                                        {
                                            if ( number == test )
                                            {
                                                try
                                                {
                                                    // A HeardAudio value of 1 marks the output as heard.
                                                    // Any other value only turns a null entry into
                                                    // false. A missing or unparsable attribute is logged
                                                    // and leaves the entry unchanged.
                                                    int heardAudio = int.Parse( xe1.Attribute( "HeardAudio" ).Value );
                                                    if ( heardAudio == 1 )
                                                    {
                                                        status.CT16SHeardAudio[index].HeardAudio = true;
                                                    }
                                                    else if ( status.CT16SHeardAudio[index].HeardAudio == null )
                                                    {
                                                        status.CT16SHeardAudio[index].HeardAudio = false;
                                                    }
                                                }
                                                catch ( Exception ex )
                                                {
                                                    _LOG.addErrorLogEvent( "System_Test_CheckHeardAudio", ex.ToString(), "Unable to read from device " + _PRILALIO.CT16Ss[ct16sIndex].IP );
                                                }
                                            }
                                            test++;
                                        }
                                        Thread.Sleep( 10 );
                                    }
                                }
                                index++;
                            }
                        }

                        // All entries have to be true; a single null or false entry makes
                        // receivedHeardAudio false for this poll.
                        foreach ( HeardAudioValue value in status.CT16SHeardAudio )
                        {
                            if ( value.HeardAudio != true )
                            {
                                receivedHeardAudio = false;
                                break;
                            }
                        }
                    }


                    // When both the PC and every CT16S entry are true, the test passes and polling
                    // ends early.
                    if ( receivedHeardAudio )
                    {
                        if ( status.PCHeardAudio == true )
                        {
                            status.TestState = true;
                            break;
                        }
                    }

                }

                // After the deadline, or after the early break, the same rule is checked once more
                // to give the final result.
                receivedHeardAudio = true;
                if ( _PRILALIO.HasFailover )
                {
                    foreach ( HeardAudioValue value in status.CT16SHeardAudio )
                    {
                        if ( value.HeardAudio != true )
                        {
                            receivedHeardAudio = false;
                            break;
                        }
                    }
                }

                if ( receivedHeardAudio )
                {
                    if ( status.PCHeardAudio == true )
                    {
                        status.TestState = true;
                        return;
                    }
                }
                // Reached when any flag is not true at the end, including outputs that were never
                // queried.
                status.TestState = false;


            }
            catch ( ThreadInterruptedException ) {}
            catch ( ThreadAbortException ) { }
            catch ( Exception ex )
            {
                // Other errors, for example a null audio file, are logged and TestState keeps its
                // current value. A thread abort or interrupt is ignored in the same way.
                _LOG.addErrorLogEvent( "System_Test_CheckHeardAudio", ex.ToString(), "SystemTest_CheckHeardAudio" );
            }
        }

        #endregion

        #region Events

        #region System Test Events

        /// <summary>
        /// TestAll runs on the UI thread here, so the wait cursor stays until every row has been
        /// tested.
        /// </summary>
        private void TestAll_Click( object sender, RoutedEventArgs e )
        {
            TestAll();
        }

        /// <summary>
        /// Each click starts its own background thread for a full ping pass.
        /// </summary>
        private void PingAll_Click( object sender, RoutedEventArgs e )
        {
            Thread thread = new Thread( PingAll );
            thread.IsBackground = true;
            thread.Name = "Ping All";
            thread.Start();
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element to its ListViewItem, takes that row's
        /// index in lvSystemTest, and tests the row on a background thread. If the click did not
        /// come from inside a row, nothing happens.
        /// </summary>
        private void Test_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                DependencyObject dep = (DependencyObject)e.OriginalSource;
                while ( ( dep != null ) && !( dep is ListViewItem ) )
                {
                    dep = VisualTreeHelper.GetParent( dep );
                }
                if ( dep == null )
                    return;

                int index = this.lvSystemTest.ItemContainerGenerator.IndexFromContainer( dep );

                // Stored in the field, not passed to the thread; RunSingleTest reads
                // _SelectedIndex when it runs.
                _SelectedIndex = index;

                Thread thread = new Thread( RunSingleTest );
                thread.IsBackground = true;
                thread.Name = "Run Single Test";
                thread.Start();

                return;
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "System_Test_Test_Failed", ex.ToString(), "Test_Click" );
            }
        }

        /// <summary>
        /// Same row lookup as Test_Click, but PingTest runs on the UI thread, so the row's ping
        /// result is set when the handler returns.
        /// </summary>
        private void Ping_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                DependencyObject dep = (DependencyObject)e.OriginalSource;
                while ( ( dep != null ) && !( dep is ListViewItem ) )
                {
                    dep = VisualTreeHelper.GetParent( dep );
                }
                if ( dep == null )
                    return;

                int index = this.lvSystemTest.ItemContainerGenerator.IndexFromContainer( dep );

                _SelectedIndex = index;
                PingTest( _Status[_SelectedIndex] );

                return;
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "Log_Test_Ping_Failed", ex.ToString(), "Ping_Click" );
            }
        }

        /// <summary>
        /// Locates the clicked device according to its type. DSP and GPZ rows share LocateDSP, and
        /// None does nothing. Unlike RunSingleTest, it does not check CanLocateTest. An unusable IP
        /// clears TestState and shows the no-IP text in the test column.
        /// </summary>
        private void Locate_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                string IP;
                IPAddress address;

                DependencyObject dep = (DependencyObject)e.OriginalSource;

                while ( ( dep != null ) && !( dep is ListViewItem ) )
                {
                    dep = VisualTreeHelper.GetParent( dep );
                }

                if ( dep == null )
                    return;

                int index = this.lvSystemTest.ItemContainerGenerator.IndexFromContainer( dep );

                _SelectedIndex = index;

                switch ( _Status[_SelectedIndex].DeviceType )
                {
                    case DeviceTypeEnum.DSP:
                    case DeviceTypeEnum.GPZ:
                        IP = _Status[_SelectedIndex].DeviceIP;

                        if ( string.IsNullOrEmpty( IP ) || IP == "None" || !IPAddress.TryParse( IP, out address ) )
                        {
                            _Status[_SelectedIndex].TestState = null;
                            _Status[_SelectedIndex].TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        }
                        else
                        {
                            LocateDSP( _Status[_SelectedIndex] );
                        }
                        break;
                    case DeviceTypeEnum.CT16S:
                        IP = _Status[_SelectedIndex].DeviceIP;

                        if ( string.IsNullOrEmpty( IP ) || IP == "None" || !IPAddress.TryParse( IP, out address ) )
                        {
                            _Status[_SelectedIndex].TestState = null;
                            _Status[_SelectedIndex].TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        }
                        else
                        {
                            LocateCT16S( _Status[_SelectedIndex] );
                        }
                        break;
                    case DeviceTypeEnum.PagingStation:
                        IP = _Status[_SelectedIndex].DeviceIP;

                        if ( string.IsNullOrEmpty( IP ) || IP == "None" || !IPAddress.TryParse( IP, out address ) )
                        {
                            _Status[_SelectedIndex].TestState = null;
                            _Status[_SelectedIndex].TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        }
                        else
                        {
                            LocatePS( _Status[_SelectedIndex] );
                        }
                        break;
                    case DeviceTypeEnum.Amplifier:
                        IP = _Status[_SelectedIndex].DeviceIP;

                        if ( string.IsNullOrEmpty( IP ) || IP == "None" || !IPAddress.TryParse( IP, out address ) )
                        {
                            _Status[_SelectedIndex].TestState = null;
                            _Status[_SelectedIndex].TestStatus = UITextLookupConverter.GetText( "System_Test_No_IP" );
                        }
                        else
                        {
                            LocateAmplifier( _Status[_SelectedIndex] );
                        }
                        break;
                    case DeviceTypeEnum.None:
                        break;
                }

                return;
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "System_Test_Locate_Failed", ex.ToString(), "Locate_Click" );
            }
        }

        #endregion

        #region Zone Test Events

        /// <summary>
        /// Starts a zone test for the clicked row of lvZoneTest using the file chosen in the zone
        /// combo. The file ID is written into the configuration's zone and the row before the
        /// server's TestZone call. A null reply marks the test failed. Any other reply resets the
        /// heard-audio flags and starts CheckHeardAudio. Errors, including file ID text that is not
        /// a GUID, are logged.
        /// </summary>
        private void ZoneTest_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                DependencyObject dep = (DependencyObject)e.OriginalSource;

                while ( ( dep != null ) && !( dep is ListViewItem ) )
                {
                    dep = VisualTreeHelper.GetParent( dep );
                }

                if ( dep == null )
                    return;

                int index = this.lvZoneTest.ItemContainerGenerator.IndexFromContainer( dep );

                // Must be set before the thread below starts, because CheckHeardAudio reads it at
                // its start.
                _ZoneIndex = index;

                _LOG.addInfoLogEvent( "Log_Test_Zone" );

                if ( _FileID.Length > 0 )
                {
                    _PRILALIO.Zones[index].AudioFileID = new Guid( _FileID );
                    _ZoneStatus[index].AudioFileID = _PRILALIO.Zones[index].AudioFileID;
                    bool? success = PRILALIOSocketClient.TestZone( _MainData.ConnectedServer, _LOG, _PRILALIO.Zones[index] );

                    // The tested text is set before the reply is checked, so it also appears when
                    // the test fails.
                    _ZoneStatus[index].TestStatus = UITextLookupConverter.GetText( "System_Test_Tested" );
                    if ( success != null )
                    {
                        // Clearing every flag to null matters, because CheckHeardAudio turns a
                        // flag false only from null and never turns a true flag back.
                        _ZoneStatus[index].TestState = null;
                        _ZoneStatus[index].PCHeardAudio = null;

                        foreach ( HeardAudioValue value in _ZoneStatus[index].CT16SHeardAudio )
                        {
                            value.HeardAudio = null;
                        }

                        Thread thread = new Thread( CheckHeardAudio );
                        thread.IsBackground = true;
                        thread.Name = "Check Heard Audio";
                        thread.Start();

                    }
                    else
                    {
                        _ZoneStatus[index].TestState = false;
                    }
                }
                else
                {
                    MessageBox.Show( UITextLookupConverter.GetText( "System_Test_No_Audio_File_Selected" ), UITextLookupConverter.GetText( "System_Test_Select_Audio_File" ), MessageBoxButton.OK );
                }

                return;
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "Log_Error_Zone_Test_Error", ex.ToString(), "ZoneTest_Click" );
            }
        }

        private void radComboAudioFiles_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            // Stores the selected value's text and enables or disables the Test action on every
            // zone row depending on whether it is empty.
            _FileID = ((RadComboBox)sender).SelectedValue.ToString();
            bool canTest = false;
            if ( !string.IsNullOrEmpty( _FileID ) )
            {
                canTest = true;
            }
            foreach ( ZoneStatus zone in _ZoneStatus )
            {
                zone.CanTest = canTest;
            }
        }

        #endregion

        #region Audio Test Events

        /// <summary>
        /// Audio test for the clicked row of lvAudioTest. Unlike ZoneTest_Click, it sends the file
        /// and does not check for heard audio or record any result.
        /// </summary>
        private void AudioTest_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                int index = GetListIndex( (DependencyObject)e.OriginalSource );

                if ( index > -1 )
                {
                    if ( _audibleFileId.Length > 0 )
                    {
                        TestAudio( _audibleFileId, index );
                    }
                    else
                    {
                        MessageBox.Show(
                            UITextLookupConverter.GetText( "System_Test_No_Audio_File_Selected" ),
                            UITextLookupConverter.GetText( "System_Test_Select_Audio_File" ),
                            MessageBoxButton.OK
                            );
                    }
                }
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "Log_Error_Zone_Test_Error", ex.ToString(), "ZoneTest_Click" );
            }
        }

        /// <summary>
        /// Writes the file ID into the configuration's zone at listIndex and into the matching
        /// audio row, then asks the server to test that zone. The reply is not used. new Guid
        /// throws on text that is not a GUID, and AudioTest_Click catches that.
        /// </summary>
        private void TestAudio( string fileId, int listIndex )
        {
            _AudioTestZoneIndex = listIndex;

            _LOG.addInfoLogEvent( "Log_Test_Zone" );

            _PRILALIO.Zones[listIndex].AudioFileID = new Guid( fileId );
            _AudioStatus[listIndex].AudioFileID = _PRILALIO.Zones[listIndex].AudioFileID;

            PRILALIOSocketClient.TestZone( _MainData.ConnectedServer, _LOG, _PRILALIO.Zones[listIndex] );
        }

        /// <summary>
        /// Same walk up to the enclosing ListViewItem as the other handlers, but against
        /// lvAudioTest. Returns -1 when the element is not inside a row.
        /// </summary>
        private int GetListIndex( DependencyObject dep )
        {
            int index = -1;

            while ( ( dep != null ) && !( dep is ListViewItem ) )
            {
                dep = VisualTreeHelper.GetParent( dep );
            }

            if ( dep == null )
                return -1;

            index = this.lvAudioTest.ItemContainerGenerator.IndexFromContainer( dep );
            return index;
        }

        /// <summary>
        /// Same as the zone combo handler, but it updates the audio test rows and _audibleFileId.
        /// </summary>
        private void radComboAudioFiles2_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            _audibleFileId = ((RadComboBox)sender).SelectedValue.ToString();
            bool canTest = false;
            if ( !string.IsNullOrEmpty( _audibleFileId ) )
            {
                canTest = true;
            }
            foreach ( ZoneStatus zone in _AudioStatus )
            {
                zone.CanTest = canTest;
            }
        }

        #endregion

        #region FailOver State Functions

        /// <summary>
        /// Tells the CT16S to restore its primary inputs back to on and the connected objects to restore their primary outputs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Primary_Click( object sender, RoutedEventArgs e )
        {
            // Sends the device at the clicked row a restoreall request over HTTP. Then it asks the
            // server to restore failover through FailOverRestore, even when the device's reply was
            // not the exact OK text. Last, it reloads the device page to refresh the row's "Using
            // N of 16" description. Any HTTP, XML or server error goes to the single catch at the
            // end.
            try
            {
                DependencyObject dep = (DependencyObject)e.OriginalSource;

                while ( ( dep != null ) && !( dep is ListViewItem ) )
                {
                    dep = VisualTreeHelper.GetParent( dep );
                }

                if ( dep == null )
                    return;

                int index = this.lvSystemTest.ItemContainerGenerator.IndexFromContainer( dep );

                _SelectedIndex = index;
                string IP = _Status[_SelectedIndex].DeviceIP;
                //we only need to ping the CT16S's because it if the CT16S goes back to primary inputs, then everything 
                //else will be in Primary State too because they are all connected
                string URLAddress = "http://" + IP;
                using ( WebClient client = new WebClient() )
                {
                    string html1 = URLAddress + "/setvalue.htm?restoreall=true";
                    string result = client.DownloadString( html1 );
                    if ( result != "<result>OK</result>\r\n" )
                    {
                        MessageBox.Show( UITextLookupConverter.GetText( "System_Test_Restore_Failed" ), UITextLookupConverter.GetText( "System_Test_Restore_Failed" ), MessageBoxButton.OK );
                    }

                    // A false result is only logged as a warning; no message box is shown.
                    bool success = PRILALIOSocketClient.FailOverRestore( _MainData.ConnectedServer, _LOG, _Status[_SelectedIndex].DeviceIP );
                    if ( !success )
                    {
                        _LOG.addWarningLogEvent( "Log_FailOver_Restore" );
                    }
                }

                //refresh the page
                System.Xml.Linq.XDocument xmldoc = System.Xml.Linq.XDocument.Load( "http://" + IP + "/lhyh.htm" );
                System.Xml.Linq.XElement root = xmldoc.Root;
                {
                    // Same count as in PingTest: channels whose FailoverState attribute is "1".
                    // Channels with missing or unparsable attributes are skipped.
                    int count5 = 0;
                    foreach ( System.Xml.Linq.XElement xe1 in xmldoc.Root.Elements( "Channel" ) )
                    {
                        try
                        {
                            int number = int.Parse( xe1.Attribute( "Number" ).Value );
                            if ( xe1.Attribute( "FailoverState" ).Value == "1" )
                            {
                                count5++;
                            }
                        }
                        catch ( ThreadAbortException ex )
                        {
                            throw ex;
                        }
                        catch ( ThreadInterruptedException ex )
                        {
                            throw ex;
                        }
                        catch ( Exception )
                        {
                        }
                    }
                    _Status[_SelectedIndex].Description = UITextLookupConverter.GetText( "System_Test_CT16S" ) + " Using " + count5.ToString() + " of 16 Primary Inputs";
                }

                return;
            }
            catch ( Exception ex )
            {
                _LOG.addErrorLogEvent( "Log_FailOver_Restore_Error", ex.ToString(), "Log_FailOver_Restore" );
            }
        }
        #endregion

        #endregion
    }
}
