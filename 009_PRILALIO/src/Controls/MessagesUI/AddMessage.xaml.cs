/*
 * Dialog window that collects one new audio file entry, bound through its data context to the
 * AudioFile passed in. Picking an .mp3 or .wav file fills the entry's file name, extension and
 * folder, and its display name when that is empty. An AudioPlayer opened on the picked file
 * supplies the length and lets the user play or stop it. Saving needs a file name and a passing
 * Validate against the given collection, and then closes the dialog with DialogResult true, while
 * Cancel closes it with false. The player is replaced on each pick and disposed when the window
 * closes.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using PRILALIO.Extensions;
using Telerik.Windows.Controls;
using Microsoft.Win32;
using PRILALIO.SystemControl.Helper;
using System.ComponentModel;
using PRILALIO.Converters;


namespace PRILALIO.Controls.MessagesUI
{
    /// <summary>
    /// Interaction logic for AddMessage.xaml
    /// </summary>
    public partial class AddMessage : Window
    {
        /// <summary>
        /// Collection the new entry is validated against; the second constructor replaces it with
        /// the caller's collection.
        /// </summary>
        private ObservableCollection<AudioFile> _Audiofiles;
        PRILALIO.AudioFile _NewAudioFile;
        AudioPlayer _AP;
        public AddMessage() 
        {
            _Audiofiles = new ObservableCollection<AudioFile>();
            StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor sets _NewAudioFile and the data context, which the save, open and
        /// play handlers all read.
        /// </summary>
        public AddMessage(AudioFile NewAudioFile, ObservableCollection<AudioFile> audiofiles)
        {
            _Audiofiles = new ObservableCollection<AudioFile>();
            StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
            _NewAudioFile = NewAudioFile;
            _Audiofiles = audiofiles;
            this.DataContext = _NewAudioFile;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void radButtonSaveMessage_Click(object sender, RoutedEventArgs e)
        {

            // An empty file name is rejected here, before Validate runs, and the dialog stays
            // open.
            if (String.IsNullOrEmpty(_NewAudioFile.FileName))
            {
                MessageBox.Show(UITextLookupConverter.GetText("AuduioFileAdd_FileNameRequired"), UITextLookupConverter.GetText("AudioFileAdd_Required_Field"), MessageBoxButton.OK);
                return;
            }
            // Validate receives the caller's collection, so the entry is judged together with the
            // files already in it.
            Validation results = _NewAudioFile.Validate(_Audiofiles);
            if (results.IsValid)
            {
                // Setting DialogResult to true makes the caller's ShowDialog return true; on
                // failure the errors are shown modally and this dialog stays open for corrections.
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                ValidationErrorWindow vew = new ValidationErrorWindow(results);
                vew.ShowDialog();
            }

        }

        private void radButtonCancelMessage_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void radButtonFileOpen_Click(object sender, RoutedEventArgs e)
        {
            var d = new OpenFileDialog();
            d.Filter = "Audio File Sources (*.mp3, *.wav)|*.mp3;*.wav";
            if (d.ShowDialog().IsTrue())
            {
                // FileName holds the full path; FileExtension below gets the extension with its
                // leading dot, e.g. ".wav", and FilePath gets the folder.
                _NewAudioFile.FileName = d.FileName;
                // The name is filled in only when no name is set yet, so a name the caller already
                // supplied is kept even when a different file is picked.
                if (String.IsNullOrEmpty(_NewAudioFile.Name))
                {
                    _NewAudioFile.Name = Path.GetFileName(d.FileName);
                }
                _NewAudioFile.FileExtension = Path.GetExtension(d.FileName);
                _NewAudioFile.FilePath = Path.GetDirectoryName(d.FileName);
                try
                {
                    this.Cursor = Cursors.Wait;
                    // The previous player is unhooked, stopped and disposed before a new one is
                    // made, so only the current file's player can update LengthMS.
                    if (_AP != null)
                    {
                        _AP.MediaOpenedEvent -= new AudioPlayer.MediaOpenedEventHandler(_AP_MediaOpenedEvent);
                        _AP.Stop();
                        _AP.Dispose();
                    }
                    _AP = new AudioPlayer(_NewAudioFile.FileName);
                    _AP.MediaOpenedEvent += new AudioPlayer.MediaOpenedEventHandler(_AP_MediaOpenedEvent);
                    // The length is read right away and read again when the player raises
                    // MediaOpenedEvent.
                    _NewAudioFile.LengthMS = _AP.GetMediaLength();
                    btnPlay.IsEnabled = true;
                }
                finally
                {
                    // This runs even when AudioPlayer throws, so the wait cursor is always
                    // cleared; in that case btnPlay keeps its previous state.
                    this.Cursor = Cursors.Arrow;
                }
            }
        }

        void _AP_MediaOpenedEvent(object sender, EventArgs e)
        {
            _NewAudioFile.LengthMS = _AP.GetMediaLength();
        }

        private void Play_Click(object sender, RoutedEventArgs e)
        {
            if ((!String.IsNullOrEmpty(_NewAudioFile.FileName)) && (File.Exists(_NewAudioFile.FileName)))
            {

                // Each click toggles playback: a playing file is stopped, otherwise playback
                // starts, and the image changes to show what the next click will do.
                if(_AP.isPlaying)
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
                MessageBoxResult messageBoxResult = MessageBox.Show("Please select a file.", "Add Audio File", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Closing unhooks the handler and stops and disposes the player, so playback does not go
        /// on after the dialog is gone.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_AP != null)
            {
                _AP.MediaOpenedEvent -= new AudioPlayer.MediaOpenedEventHandler(_AP_MediaOpenedEvent);
                _AP.Stop();
                _AP.Dispose();
            }
        }
    }
}
