/*
 * Edits the message-playback part of one schedule action: which audio file or chime to play, which
 * zones it targets and how long to delay. The constructor copies every system audio file and chime
 * into the action, shows only those whose emergency flag matches the control's mode, and binds the
 * action as DataContext. Choosing a file writes its extension, name and ID into the action and
 * replaces the shared _AP player, which Play toggles and which is rebuilt whenever playback ends.
 * Zone checkboxes set ZoneInfo.IsSelected and then call updateZoneInfoList with the system zones.
 * Leaving the delay box raises ActionDelay.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Input;

using PRILALIO;
using PRILALIO.SystemControl.Helper;
using PRILALIO.Extensions;
using PRILALIO.Converters;

namespace PRILALIO.Controls.ScheduleUI
{
    public partial class AddMessagePlaybackControl : UserControl
   { 
        /// <summary>
        /// Supplies zones, audio files and chimes; only the three-argument constructor sets this
        /// and the other state fields.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        private ScheduleAction _ScheduleAction;
        /// <summary>
        /// Selected combo item, null until the first selection; Play_Click and the media handlers
        /// read it.
        /// </summary>
        private AudioFile _AudioFile;
        /// <summary>
        /// Combo subset: items whose IsEmergency equals _IsEmergency.
        /// </summary>
        private ObservableCollection<AudioFile> _DisplayAudioFiles = new ObservableCollection<AudioFile>();
        /// <summary>
        /// Player for the selected file; null when the selection is a system file, otherwise
        /// replaced on every selection and after every end of playback.
        /// </summary>
        private AudioPlayer _AP;
        private bool _IsEmergency = false;
        
        /// <summary>
        /// Delay text as it stood when the box last gained focus, readable from outside the
        /// control.
        /// </summary>
        public string _DelayTime;
        
     

        
        //******Delegates *************************************
        public delegate void ActionDelayDelegate(object sender, EventArgs e);
        /// <summary>
        /// Raised with empty EventArgs when the delay box loses focus; the new value is not passed.
        /// </summary>
        public event ActionDelayDelegate ActionDelay;
        
        public AddMessagePlaybackControl()
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            this.InitializeComponent();
        }

        

        public AddMessagePlaybackControl(PRILALIOObject prilalio, ScheduleAction scheduleaction, bool isEmergency)
        {
            StyleManager.ApplicationTheme = new SummerTheme();
           

            this.InitializeComponent();

           
            _PRILALIO = prilalio;
            _ScheduleAction = scheduleaction;
            _IsEmergency = isEmergency;

            // Refreshes the action's zone info against the system zones before the list view is
            // bound to it.
            _ScheduleAction.updateZoneInfoList(_PRILALIO.Zones);
            // The action's list is rebuilt from scratch, so reopening the control does not stack
            // duplicate entries.
            _ScheduleAction.AudioFiles.Clear();

            _DisplayAudioFiles.Clear();

            // For example, with _IsEmergency false, a file flagged IsEmergency goes into the
            // action's list but not into the combo.
            foreach (AudioFile AF in _PRILALIO.AudioFiles)
            {
               _ScheduleAction.AudioFiles.Add(AF);
               if(AF.IsEmergency == _IsEmergency)
                   _DisplayAudioFiles.Add(AF);
            }
            foreach (AudioFile AF in _PRILALIO.Chimes)
            {
                _ScheduleAction.AudioFiles.Add(AF);
                if (AF.IsEmergency == _IsEmergency)
                    _DisplayAudioFiles.Add(AF);
            }
            // OrderBy yields a Name-sorted view over _DisplayAudioFiles.
            radComboAudioFiles.ItemsSource = _DisplayAudioFiles.OrderBy(af => af.Name);

            
            listViewZones.ItemsSource = _ScheduleAction.ZoneInfoList.OrderBy(zi => zi.Name);
            this.DataContext = _ScheduleAction;

            // Stays disabled until a file that is not a system file is selected.
            btnPlay.IsEnabled = false;

            txtActionDelay.LostFocus +=new RoutedEventHandler(ActionDelaySec_LostFocus);
        }

        private void Play_Click(object sender, RoutedEventArgs e)
        {
            // The file must be named and exist on disk; otherwise a localized warning is shown.
            // The button toggles on isPlaying and swaps the image between Play and Stop.
            if (!string.IsNullOrEmpty(_AudioFile.FileName) && System.IO.File.Exists(_AudioFile.FileName))
            {
                if (_AP.isPlaying)
                {
                    _AP.Stop();
                    PlayImage.Source = new BitmapImage(new Uri("pack://application:,,,/IDX100 Designer;component/Images/Play_256x256.png"));
                }
                else
                {
                    _AP.Play();
                    PlayImage.Source = new BitmapImage(new Uri("pack://application:,,,/IDX100 Designer;component/Images/Stop_256x256.png"));
                }
            }
            else
            {
                var text = UITextLookupConverter.GetText("AddMessage_Playback_Please_Select_A_File");
                var caption = UITextLookupConverter.GetText("AddMessage_Playback_Add_Audio_File_Title");
                var button = MessageBoxButton.OK;
                var image = MessageBoxImage.Warning;
                MessageBox.Show(text, caption, button, image);
            }
        }

        /// <summary>
        /// Unchecking any zone clears select-all; checking one leaves select-all unchanged, even
        /// when every zone is then checked.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.IsFalse()) 
                chkSelectAllZones.IsChecked = false;
             
            _ScheduleAction.updateZoneInfoList(_PRILALIO.Zones);
        }

        /// <summary>
        /// Copies the select-all state onto every ZoneInfo, then refreshes the list the same way a
        /// single zone click does.
        /// </summary>
        private void chkSelectAllZones_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.IsTrue())
            {
                foreach (ScheduleAction.ZoneInfo ZI in _ScheduleAction.ZoneInfoList)
                    ZI.IsSelected = true;
            }
            else
            {
                foreach (ScheduleAction.ZoneInfo ZI in _ScheduleAction.ZoneInfoList)
                    ZI.IsSelected = false;
            }
            _ScheduleAction.updateZoneInfoList(_PRILALIO.Zones);
        }

        /// <summary>
        /// The selection is written into the action first, so it is recorded even when no player is
        /// created.
        /// </summary>
        private void radComboAudioFiles_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            _AudioFile = (AudioFile)radComboAudioFiles.SelectedItem;
            _ScheduleAction.AudioFileExtention = ((AudioFile)radComboAudioFiles.SelectedItem).FileExtension;
            _ScheduleAction.AudioFileName = ((AudioFile)radComboAudioFiles.SelectedItem).FileName;
            _ScheduleAction.AudioFileID = ((AudioFile)radComboAudioFiles.SelectedItem).ID;

            // The old player's handlers are detached before it is stopped and disposed, so its
            // events no longer reach this control.
            if (_AP != null)
            {
                _AP.MediaOpenedEvent -= new AudioPlayer.MediaOpenedEventHandler(_AP_MediaOpenedEvent);
                _AP.MediaEndedEventBubble -= new AudioPlayer.MediaEndedEventBubbleHandler(_AP_MediaEndedEvent);
                StopPlayback();
                _AP = null;
            }

            // System files get no player, and the Play button and image are Hidden, which keeps
            // their layout space.
            if (_AudioFile.IsNotSystemFile)
            {
                // A new player is made on every selection; the previous one was stopped and
                // disposed above.
                _AP = new AudioPlayer(((AudioFile)radComboAudioFiles.SelectedItem).FileName);
                _AP.MediaOpenedEvent += new AudioPlayer.MediaOpenedEventHandler(_AP_MediaOpenedEvent);
                _AP.MediaEndedEventBubble += new AudioPlayer.MediaEndedEventBubbleHandler(_AP_MediaEndedEvent);
               
                btnPlay.IsEnabled = true;
                btnPlay.Visibility = Visibility.Visible;
                PlayImage.Visibility = Visibility.Visible;
            }
            else
            {
                btnPlay.IsEnabled = false;
                btnPlay.Visibility = Visibility.Hidden;
                PlayImage.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Stores the opened media's length on the selected file; any exception is swallowed and
        /// LengthMS keeps its old value.
        /// </summary>
        private void _AP_MediaOpenedEvent(object sender, EventArgs e)
        {
            try
            {
                if (_AudioFile != null)
                    _AudioFile.LengthMS = _AP.GetMediaLength();
            }
            catch { }
           
        }

        private void _AP_MediaEndedEvent( object sender, EventArgs e)
        {
            // When playback ends the player is disposed and a fresh one is made for the next
            // Play click.
            StopPlayback();
            // Handlers are detached from the finished player before the field is overwritten, so
            // each new player is the only one wired to these methods.
            _AP.MediaOpenedEvent -= new AudioPlayer.MediaOpenedEventHandler(_AP_MediaOpenedEvent);
            _AP.MediaEndedEventBubble -= new AudioPlayer.MediaEndedEventBubbleHandler(_AP_MediaEndedEvent);
            _AP = new AudioPlayer(_AudioFile.FileName);
            _AP.MediaOpenedEvent += new AudioPlayer.MediaOpenedEventHandler(_AP_MediaOpenedEvent);
            _AP.MediaEndedEventBubble += new AudioPlayer.MediaEndedEventBubbleHandler(_AP_MediaEndedEvent);
        }

        private void ActionDelaySec_LostFocus(object sender, RoutedEventArgs e)
        {
            if (ActionDelay != null)
                ActionDelay(this, new EventArgs());
        }

        /// <summary>
        /// Records the text before editing begins.
        /// </summary>
        private void txtActionDelay_GotFocus(object sender, RoutedEventArgs e)
        {
            _DelayTime = ((TextBox)sender).Text;
        }

        /// <summary>
        /// Implement the setting of the Focus on tab for the UserControl 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            //Enter was pressed. 
            if (e.Key == Key.Enter)
            {
                // If the delay box has focus, moving focus also fires its LostFocus and thus
                // ActionDelay.
                nextTabKey();
            }
        }

        //////Prevent alpha characters from getting into Action Delay Sec////
        private void txtActionDelay_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the top-row and keypad digit keys, Backspace, Delete, arrows and Tab are
            // accepted, and pasted text is not filtered.
            if (e.Key != Key.D0 && e.Key != Key.D1 && e.Key != Key.D2 && e.Key != Key.D3 && e.Key != Key.D4 &&
                e.Key != Key.D5 && e.Key != Key.D6 && e.Key != Key.D7 && e.Key != Key.D8 && e.Key != Key.D9 &&
                e.Key != Key.NumPad0 && e.Key != Key.NumPad1 && e.Key != Key.NumPad2 && e.Key != Key.NumPad3 &&
                e.Key != Key.NumPad4 && e.Key != Key.NumPad5 && e.Key != Key.NumPad6 && e.Key != Key.NumPad7 &&
                e.Key != Key.NumPad8 && e.Key != Key.NumPad9 && e.Key != Key.Back && e.Key != Key.Delete &&
                e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Tab)
            {
                // Marking the key handled stops it from reaching the box, so no character is
                // entered.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Moves focus to the next element in tab order; it does nothing when the focused element
        /// is not a UIElement.
        /// </summary>
        private void nextTabKey()
        {
            // Set the focus to the next control when the enterkey is pressed.
            TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);

            // Gets the element with keyboard focus.
            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;

            // Change keyboard focus.
            if (elementWithFocus != null)
                elementWithFocus.MoveFocus(request);
        }

        /// <summary>
        /// Stops the player if it is playing, disposes it and resets the image to Play. Exceptions
        /// are swallowed, and _AP is not cleared here: callers either null or replace it.
        /// </summary>
        private void StopPlayback()
        {
            try
            {
                if (_AP != null)
                {
                    if (_AP.isPlaying)
                        _AP.Stop();

                    _AP.Dispose();

                    PlayImage.Source = new BitmapImage(new Uri("pack://application:,,,/IDX100 Designer;component/Images/Play_256x256.png"));
                }
            }
            catch {}
        }

        
    }
}
