/*
 * Manages a list of message or chime audio files in a WPF user control and keeps each entry's
 * IsLoaded flag in step with the file list that PRILALIOSocketClient.GetAudioFiles returns for the
 * connected server. The constructor drops null entries, marks entries whose LibraryName matches a
 * server file name, binds the collection to listViewAudioFiles and sets the emergency and
 * life-safety controls by the IsChime flag. Adding picks a local file, makes its name unique,
 * validates it, measures its length and, when connected, uploads it; deleting a loaded entry
 * removes it on the server first. One AudioPlayer in _AP serves both preview playback and length
 * measurement, and StopPlayback runs on selection change, focus loss and media end. Name edits are
 * checked on focus loss against the other entries, and the life-safety checkbox edits
 * _PRILALIO.LifeSafetyMessageList.
 */
using System;
using System.Threading; 
using System.Windows.Media.Imaging;
using System.Xml.Schema;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
 
using PRILALIO;
using PRILALIO.SystemControl.Helper;
using PRILALIO.Extensions;
using System.Windows.Controls.Primitives;
using System.Net.Sockets;
using System.Runtime;
using System.Threading;
using System.Collections.ObjectModel;
using PRILALIO.Base;
using PRILALIO.SystemControl;
using System.Collections.Generic;
using System.Linq;
using PRILALIO.Converters;
namespace PRILALIO.Controls.MessagesUI
{
    /// <summary>
    /// Interaction logic for MessagesUI.xaml
    /// </summary>
    public partial class MessagesUIControl : UserControl
    {
        /// <summary>
        /// The bound list. When the caller passes a collection it is used as the same object, so
        /// adds and removes here change the caller's collection too.
        /// </summary>
        private ObservableCollection<AudioFile> _AudioFiles;
        /// <summary>
        /// Entry being built by the Add button. Play_Click sets it to null so that the media-opened
        /// handler stops writing lengths into it.
        /// </summary>
        AudioFile _NewAudioFile;
        /// <summary>
        /// Entry picked for re-upload by ButtonLoad_Click.
        /// </summary>
        AudioFile _AudioFile;              
        AddMessage winAddmessage;
        /// <summary>
        /// Single player used both for preview and for reading a new file's length; replaced in
        /// Play_Click and radButtonAdd_Click, stopped and disposed in StopPlayback.
        /// </summary>
        AudioPlayer _AP;
        MainData _Data;
        PRILALIO.EventLog _Log;        
        /// <summary>
        /// Holds whatever the last fetch in UpdateLoadedFiles returned, null included.
        /// </summary>
        List<String> _ServerFiles;
        PRILALIOObject _PRILALIO;
        /// <summary>
        /// Selects the chime texts, hides the life-safety controls, and is copied onto each
        /// uploaded DataFile as isChime.
        /// </summary>
        bool _IsChime;
        /// <summary>
        /// Name box text captured when the box got focus; TextBox_LostFocus restores it or uses it
        /// as the base for a new unique name.
        /// </summary>
        string _FileName;

        /// <summary>
        /// Sets the styling and initializes the component
        /// </summary>
        public MessagesUIControl()
        {
            // This constructor leaves _AudioFiles, _Data, _Log and _PRILALIO null, so the handlers
            // that use them need the other constructor.
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the control for managing messages
        /// </summary>
        /// <param name="AudioFiles">The collection of audio files</param>
        /// <param name="log">The log causing the Messaging Control</param>
        /// <param name="mainData">The network parameters from the rest of the IDX</param>
        /// <param name="Title">What type of messages are about to be managed?</param>
        /// <param name="IsChime">Are we managing chime Audio Files?</param>
        public MessagesUIControl(PRILALIOObject prilalio , ObservableCollection<AudioFile> AudioFiles, EventLog log, MainData mainData, String Title, bool IsChime)  
        {            
            // _Log is set first because the null-removal loop below logs through it.
            _Log = log;
            // Removes null entries in place. i is stepped back after RemoveAt so that the item
            // which moved into slot i is checked too. Example: [a, null, null, b] removes at index
            // 1 twice and logs index 1 both times.
            for (int i = 0; AudioFiles != null && i < AudioFiles.Count; i++)
            {
                if (AudioFiles[i] == null)
                {
                    AudioFiles.RemoveAt(i);
                    _Log.addWarningLogEvent("Log_audiofile_Null_Detected", "Removing Null Audio File at index: " + i);
                    i--;
                }
            }
            // The theme is applied before InitializeComponent builds the XAML controls that the
            // code below uses.
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
            _PRILALIO = prilalio;
            _IsChime = IsChime;
            _Data = mainData;
            // A null collection becomes a new empty one, and no server query is made.
            if (AudioFiles == null)
                _AudioFiles = new ObservableCollection<AudioFile>();
            else
            {
                _AudioFiles = AudioFiles;
                // Asks the connected server for its file list. A null result means the query
                // failed; the collection is still bound, but IsLoaded keeps its incoming values.
                List<String> Audiofiles = PRILALIO.Networking.PRILALIOSocketClient.GetAudioFiles(_Data.ConnectedServer, _Log);
                if (Audiofiles != null)
                {
                    foreach (AudioFile file in _AudioFiles)
                    {
                        if (file != null)
                        {
                            foreach (String item in Audiofiles)
                            {
                                // Server entries may carry a path, so only the file-name part is
                                // compared with LibraryName, exactly and case-sensitively. Flags
                                // are only set to true here, never cleared.
                                String FileName = Path.GetFileName(item);
                                if (file.LibraryName == FileName)
                                {
                                    file.IsLoaded = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    _Log.addWarningLogEvent("Log_GetAudioFiles_Failed_Server");
                }
            }

            listViewAudioFiles.ItemsSource = _AudioFiles;
            // Selects and scrolls to the last entry; Add and Delete do the same afterwards.
            if (_AudioFiles.Count > 0)
            {
                listViewAudioFiles.SelectedIndex = _AudioFiles.Count - 1;
                listViewAudioFiles.ScrollIntoView(listViewAudioFiles.Items[_AudioFiles.Count - 1]);
            }
            // Called directly with null arguments to stop any playback and set txtLoad's
            // visibility for the initial selection. The handler reads neither argument.
            listViewAudioFiles_SelectionChanged(this, null);
            lblMessages.Text = Title;
            // For messages, the life-safety controls depend on _PRILALIO.IsEN54; for chimes, they
            // are always collapsed.
            if (!_IsChime)//not chime 
            {
                isEmergencyLabel.Text = UITextLookupConverter.GetText("AudioFile_IsEmergency");
                if (_PRILALIO.IsEN54)
                {
                    isLifeSafetyLabel.Visibility = Visibility.Visible;
                    chkboxIsLifeSavety.Visibility = Visibility.Visible;
                }
                else
                {
                    isLifeSafetyLabel.Visibility = Visibility.Collapsed;
                    chkboxIsLifeSavety.Visibility = Visibility.Collapsed;
                }
            }
            else//chime
            {
                isEmergencyLabel.Text = UITextLookupConverter.GetText("AudioFile_Chime_IsEmergency");
                isLifeSafetyLabel.Visibility = Visibility.Collapsed;
                chkboxIsLifeSavety.Visibility = Visibility.Collapsed;
            }
            // DataContext is the MainData object; the audio list reaches the view only through
            // ItemsSource above.
            this.DataContext = _Data;
        }

        /// <summary>
        /// Stops and disposes the current player and resets the button image to Play. _AP still
        /// refers to the disposed player afterwards, and Play_Click's else branch replaces it. Any
        /// exception is swallowed.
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
            catch
            { }
        }

        /// <summary>
        /// Rebuilds IsLoaded for every entry from the server list. Like the constructor this
        /// compares LibraryName against the file-name part of each entry, but it can set
        /// IsLoaded to false. With no connected server the earlier _ServerFiles is reused.
        /// </summary>
        private void UpdateLoadedFiles()
        {
            if (_Data != null && _Data.ConnectedServer != null)
            {
                _ServerFiles = PRILALIO.Networking.PRILALIOSocketClient.GetAudioFiles(_Data.ConnectedServer, _Log);
            }
            // Null here means that the fetch failed or that no list has been fetched yet; flags
            // are then left unchanged.
            if (_ServerFiles == null)
            {
                _Log.addWarningLogEvent("Log_GetAudioFiles_Failed_Server");
                return;
            }
            foreach (AudioFile item in _AudioFiles)
            {
                // Example: the server entry "x/msg.wav" and the LibraryName "msg.wav" match, so
                // IsLoaded becomes true; an entry missing from the list becomes false.
                if (_ServerFiles.Any(f => Path.GetFileName(f) == item.LibraryName))
                    item.IsLoaded = true;
                else
                    item.IsLoaded = false;
            }
            _Log.addInfoLogEvent("Log_audiofiles_updated");
        }

        /// <summary>
        /// Adds one local .mp3 or .wav file. The name comes from the picked file and is made unique
        /// against the list before validation. Offline, the entry is only appended. Online, the
        /// server list is checked for a LibraryName clash, and the entry is appended before the
        /// upload, so it stays in the list with IsLoaded false if the upload fails.
        /// </summary>
        private void radButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            _NewAudioFile = new AudioFile();

            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Filter = "Audio File Sources (*.mp3, *.wav)|*.mp3;*.wav";

            if (fileDlg.ShowDialog().IsTrue())
            {
                _NewAudioFile.FileName = fileDlg.FileName;

                // Name, FileExtension and FilePath are derived from the picked path only when Name
                // is still empty.
                if (string.IsNullOrEmpty(_NewAudioFile.Name))
                {
                    _NewAudioFile.Name = Path.GetFileName(fileDlg.FileName);
                    _NewAudioFile.FileExtension = Path.GetExtension(fileDlg.FileName);
                    _NewAudioFile.FilePath = Path.GetDirectoryName(fileDlg.FileName);
                }

                // FileName was just set from the dialog, so this message shows only if the dialog
                // returned an empty path.
                if (string.IsNullOrEmpty(_NewAudioFile.FileName))
                {
                    MessageBox.Show(UITextLookupConverter.GetText("AuduioFileAdd_FileNameRequired"), UITextLookupConverter.GetText("AudioFileAdd_Required_Field"), MessageBoxButton.OK);
                }
                else
                {
                    // Case-insensitive name clash check against every existing entry. A clash
                    // renames the new file with a random number from 0 to 99.
                    if (_AudioFiles.Count(z => z.Name.ToUpper() == _NewAudioFile.Name.ToUpper()) != 0)
                    {
                        Random x = new Random();
                        String[] name = _NewAudioFile.Name.Split('.');
                        String WorkingName = "";

                        // Rebuilds the name from its dot-separated parts. The number is appended
                        // to the part before the last dot, and only that dot is kept. Example with
                        // 42: "intro.wav" gives "intro42.wav", "a.b.wav" gives "ab42.wav", and
                        // "intro" gives "intro42".
                        for (int k = 0; k < name.Length; k++)
                        {
                            if (name.Length > 1)
                            {
                                if (k == name.Length - 2)
                                    WorkingName += name[k] + x.Next(100).ToString() + ".";
                                else
                                    WorkingName += name[k];
                            }
                            else
                            {
                                WorkingName = name[k] + x.Next(100).ToString();
                            }
                        }

                        // The suffixed name is not compared with the list again; Validate below
                        // receives the renamed entry.
                        _NewAudioFile.Name = WorkingName;
                        MessageBox.Show(UITextLookupConverter.GetText("AudioFile_Unique_Name_Msg"), UITextLookupConverter.GetText("AudioFile_Unique_Name_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }

                    // Validate gets the existing list. A failure shows ValidationErrorWindow, and
                    // nothing is added.
                    PRILALIO.Validation valid = _NewAudioFile.Validate(_AudioFiles);
                    if (valid.IsValid)
                    {
                        try
                        {
                            // The wait cursor is reset to Arrow in the finally block, even if the
                            // player or the upload throws.
                            this.Cursor = Cursors.Wait;
                            // A player on the picked file is used to read its length. Its events
                            // are wired so that the opened handler can update LengthMS again and
                            // the end of media restores the Play image.
                            _AP = new AudioPlayer(_NewAudioFile.FileName);
                            _AP.MediaOpenedEvent += _AP_MediaOpenedEvent;
                            _AP.MediaEndedEventBubble += _AP_MediaEndedEvent;
                            // Blocks the UI thread for 500 ms before the length is read.
                            Thread.Sleep(500);
                            _NewAudioFile.LengthMS = _AP.GetMediaLength();
                            //handles the disconnect variables 
                            if (!_Data.Connected)
                            {
                                // When disconnected, the entry is added locally only, and IsLoaded
                                // is not set.
                                _AudioFiles.Add(_NewAudioFile);
                            }
                            else
                            {
                                // Decides whether to upload. It turns false if the user declines
                                // an overwrite or if the server list cannot be read.
                                bool TempBool = true;
                                // Pairs the local path with the LibraryName used on the server.
                                DataFile file = new DataFile(_NewAudioFile.FileName, _NewAudioFile.LibraryName);
                                List<String> Audiofiles = PRILALIO.Networking.PRILALIOSocketClient.GetAudioFiles(_Data.ConnectedServer, _Log);
                                if (Audiofiles != null)
                                {
                                    foreach (String item in Audiofiles)
                                    {
                                        String FileName = Path.GetFileName(item);
                                        // Same file-name match as in the constructor. The question
                                        // is asked once per matching server entry, and any No
                                        // cancels the upload.
                                        if (_NewAudioFile.LibraryName == FileName)
                                        {
                                            MessageBoxResult Result = MessageBox.Show(UITextLookupConverter.GetText("AudioFile_OverrideMsg"), UITextLookupConverter.GetText("AudioFile_OverrideTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                                            if (Result == MessageBoxResult.No)
                                            {
                                                TempBool = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // If the server list cannot be read, the entry is not added at
                                    // all, not even locally.
                                    TempBool = false;
                                    _Log.addWarningLogEvent("Log_GetAudioFiles_Failed_Server");
                                }
                                if (TempBool)
                                {
                                    try
                                    {
                                        Mouse.OverrideCursor = Cursors.Wait;
                                        file.AudioFile = _NewAudioFile;
                                        file.isChime = _IsChime;
                                        // The entry is added and logged before the upload, so a
                                        // failed upload leaves it in the list with IsLoaded false,
                                        // where ButtonLoad_Click can retry it.
                                        _AudioFiles.Add(_NewAudioFile);
                                        _Log.addInfoLogEvent("Log_audiofile_Added", file.FileName);
                                        bool result = PRILALIO.Networking.PRILALIOSocketClient.AddAudioFile(_Data.ConnectedServer, _Log, file);
                                        if (result)
                                        {
                                            _NewAudioFile.IsLoaded = true;
                                            // LengthMS is read again from the same player after a
                                            // successful upload.
                                            _NewAudioFile.LengthMS = _AP.GetMediaLength();
                                        }
                                        else
                                        {
                                            _NewAudioFile.IsLoaded = false;
                                            MessageBox.Show(UITextLookupConverter.GetText("AudioFile_UploadFailedMsg"), UITextLookupConverter.GetText("AudioFile_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                                        }
                                    }
                                    finally
                                    {
                                        // Clears the override so the normal cursor returns
                                        // whatever the upload result.
                                        Mouse.OverrideCursor = null;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            this.Cursor = Cursors.Arrow;
                        }
                    }
                    else
                    {
                        ValidationErrorWindow error = new ValidationErrorWindow(valid);
                        error.ShowDialog();
                    }
                }
                // Runs after any chosen file, even when validation failed or nothing was added.
                if (_AudioFiles.Count > 0)
                {
                    listViewAudioFiles.SelectedIndex = _AudioFiles.Count - 1;
                    listViewAudioFiles.ScrollIntoView(listViewAudioFiles.Items[_AudioFiles.Count - 1]);
                }
            }
        }

        

        /// <summary>
        /// Raised from the player; only the pending new file takes the length, and previewing an
        /// existing file clears _NewAudioFile first.
        /// </summary>
        void _AP_MediaOpenedEvent(object sender, System.EventArgs e)
        {
            // Exceptions from reading the length are ignored.
            try
            {
                if (_NewAudioFile != null)
                    _NewAudioFile.LengthMS = _AP.GetMediaLength();
            }
            catch { }
        }

        /// <summary>
        /// Playback that reaches its end is handled like a user stop: the player is disposed and
        /// the Play image is restored.
        /// </summary>
        void _AP_MediaEndedEvent(object sender, System.EventArgs e)
        {
            StopPlayback();
        }

        /// <summary>
        /// Deletes the selected entry after a Yes confirmation and marks the project dirty.
        /// </summary>
        private void radButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (listViewAudioFiles.SelectedIndex == -1)
            {
                MessageBox.Show(UITextLookupConverter.GetText("AudioFile_SelectMsg"), UITextLookupConverter.GetText("AudioFile_DeletTitle"), MessageBoxButton.OK);
            }
            else
            {
                MessageBoxResult result = MessageBox.Show(UITextLookupConverter.GetText("AudioFile_DeleteMsg"), UITextLookupConverter.GetText("AudioFile_DeletTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result == MessageBoxResult.Yes)
                {
                    // The index is read after the confirmation dialog and checked again before it
                    // is used.
                    int index = listViewAudioFiles.SelectedIndex;
                    if (index >= 0)
                    {

                        _Log.addInfoLogEvent("Log_audiofile_Removed", _AudioFiles[index].FileName);
                        // Entries marked as loaded are deleted on the server by LibraryName first.
                        // The local entry is removed only if that succeeds; a failure keeps it and
                        // shows a warning.
                        if (_AudioFiles[index].IsLoaded)
                        {
                            bool deleteResult = PRILALIO.Networking.PRILALIOSocketClient.DeleteAudioFiles(_Data.ConnectedServer, _Log, _AudioFiles[index].LibraryName);
                            if (deleteResult)
                            {
                                _Log.addInfoLogEvent("Log_audiofile_Removed_From_Server");
                                _AudioFiles.Remove(_AudioFiles[index]);
                            }
                            else
                            {
                                MessageBox.Show(UITextLookupConverter.GetText("AudioFile_DeleteFailMsg"), UITextLookupConverter.GetText("AudioFile_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                        else
                        {
                            // Entries that are not on the server are removed locally without a
                            // server call.
                            _AudioFiles.Remove(_AudioFiles[index]);
                        }
                    }

                    // Selects the new last entry. With an empty list this sets -1, and scrolling
                    // is skipped.
                    listViewAudioFiles.SelectedIndex = _AudioFiles.Count - 1;
                    if (listViewAudioFiles.SelectedIndex > -1)
                    {
                        listViewAudioFiles.ScrollIntoView(listViewAudioFiles.Items[_AudioFiles.Count - 1]);
                    }
                    // Set even when the server delete failed and nothing was removed.
                    _PRILALIO.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Works as a play/stop toggle: a click while playing stops playback, and otherwise the
        /// selected entry's local file is played.
        /// </summary>
        private void Play_Click(object sender, RoutedEventArgs e)
        {
            if (_AP != null && _AP.isPlaying)
            {
                StopPlayback();
                return;
            }

            if (listViewAudioFiles.SelectedIndex > -1)
            {                
                String FilePath = _AudioFiles[listViewAudioFiles.SelectedIndex].FileName;
                // Only files still present at FileName can be previewed; otherwise the click does
                // nothing.
                if (File.Exists(FilePath))
                {
                    // Cleared so that the media-opened handler does not write this file's length
                    // into a pending new entry.
                    _NewAudioFile = null;
                    if (_AP == null)
                    {
                        _AP = new AudioPlayer(FilePath);
                        _AP.MediaOpenedEvent += _AP_MediaOpenedEvent;
                        _AP.MediaEndedEventBubble += _AP_MediaEndedEvent;
                    }
                    else
                    {
                        // An existing player is unhooked and disposed before a new one is made, so
                        // its events no longer reach these handlers.
                        _AP.MediaOpenedEvent -= _AP_MediaOpenedEvent;
                        _AP.MediaEndedEventBubble -= _AP_MediaEndedEvent;
                        _AP.Dispose();
                        _AP = null;
                        _AP = new AudioPlayer(FilePath);
                        _AP.MediaOpenedEvent += _AP_MediaOpenedEvent;
                        _AP.MediaEndedEventBubble += _AP_MediaEndedEvent;
                    }                    
                    
                    _AP.Play();
                    // The button image switches to Stop while playing; StopPlayback switches it
                    // back.
                    PlayImage.Source = new BitmapImage(new Uri("pack://application:,,,/IDX100 Designer;component/Images/Stop_256x256.png"));
                }
            }
            else 
            {
                // This warning uses fixed English text instead of UITextLookupConverter.
                var x = "Please select a file.";
                var y = "Add Audio File";
                MessageBoxButton button = MessageBoxButton.OK;
                MessageBoxImage icon = MessageBoxImage.Warning;
                MessageBox.Show(x, y, button, icon);
            }
        }

        /// <summary>
        /// Stops playback on every selection change, and shows the Load button only for a selected
        /// entry that is not a system file while connected.
        /// </summary>
        private void listViewAudioFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            txtLoad.IsEnabled = true;
            StopPlayback();
            if (listViewAudioFiles.SelectedIndex > -1)
            {
                if (_AudioFiles[listViewAudioFiles.SelectedIndex].IsNotSystemFile && _Data.Connected)
                {
                    txtLoad.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // Hidden rather than Collapsed, so the button keeps its layout space.
                    txtLoad.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else
            {
                txtLoad.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            StopPlayback();
        }

        /// <summary>
        /// Uploads the selected entry again. If the upload fails and the local file is gone, the
        /// user may pick a new source. In that case the file is read again from the picked path and
        /// sent under its LibraryName, and a second failure gives no message.
        /// </summary>
        private void ButtonLoad_Click(object sender, RoutedEventArgs e)
        {
            // Turns false if the user declines to overwrite a server file with the same name.
            bool TempBool = true;
            if (listViewAudioFiles.SelectedIndex > -1)
            {
                _AudioFile = _AudioFiles[listViewAudioFiles.SelectedIndex];

                // Built from the entry's current path and LibraryName. Its AudioFile is not set on
                // this first attempt, but it is on the retry below.
                DataFile file = new DataFile(_AudioFile.FileName, _AudioFile.LibraryName);
                // Without a server list nothing is uploaded; only a warning is logged.
                List<String> Audiofiles = PRILALIO.Networking.PRILALIOSocketClient.GetAudioFiles(_Data.ConnectedServer, _Log);
                if (Audiofiles == null)
                {
                    _Log.addWarningLogEvent("Log_GetAudioFiles_Failed_Server");
                    return; 
                }
                    
                foreach (String item in Audiofiles)
                {
                    String FileName = Path.GetFileName(item);
                    if (_AudioFile.LibraryName == FileName)
                    {
                        MessageBoxResult Result = MessageBox.Show(UITextLookupConverter.GetText("AudioFile_OverrideMsg"), UITextLookupConverter.GetText("AudioFile_OverrideTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        if (Result == MessageBoxResult.No)
                        {
                            TempBool = false;
                        }
                    }
                }
                if (TempBool)
                {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        file.isChime = _IsChime;
                        bool result = PRILALIO.Networking.PRILALIOSocketClient.AddAudioFile(_Data.ConnectedServer, _Log, file);

                        if (result)
                        {
                            _AudioFile.IsLoaded = true;
                        }
                        else
                        {
                            // A failed upload with the local file still present just reports the
                            // failure; a missing local file leads to the offer to pick a new
                            // source.
                            if (File.Exists(file.FileName))
                            {
                                _AudioFile.IsLoaded = false;
                                MessageBox.Show(UITextLookupConverter.GetText("AudioFile_UploadFailedMsg"), UITextLookupConverter.GetText("AudioFile_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            else
                            {                                
                                MessageBoxResult badFilePathResult = MessageBox.Show(UITextLookupConverter.GetText("AudioFile_SelectFilePathMsg"), UITextLookupConverter.GetText("AudioFile_Title"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                                if (badFilePathResult == MessageBoxResult.Yes)
                                {
                                    OpenFileDialog fileDlg = new OpenFileDialog();
                                    fileDlg.Filter = "Audio File Sources (*.mp3, *.wav)|*.mp3;*.wav";

                                    if (fileDlg.ShowDialog().IsTrue())
                                    {
                                        // The entry keeps the new path even if the retry upload
                                        // fails.
                                        _AudioFile.FileName = fileDlg.FileName;

                                        if (string.IsNullOrEmpty(_AudioFile.Name))
                                        {
                                            _AudioFile.Name = Path.GetFileName(fileDlg.FileName);
                                            _AudioFile.FileExtension = Path.GetExtension(fileDlg.FileName);
                                            _AudioFile.FilePath = Path.GetDirectoryName(fileDlg.FileName);
                                        }

                                        try
                                        {
                                            Mouse.OverrideCursor = Cursors.Wait;
                                            // A new DataFile is built because FileName changed,
                                            // and LibraryName is read from the entry again.
                                            file = new DataFile(_AudioFile.FileName, _AudioFile.LibraryName);
                                            file.isChime = _IsChime;
                                            file.AudioFile = _AudioFile;
                                            bool FileAdded = PRILALIO.Networking.PRILALIOSocketClient.AddAudioFile(_Data.ConnectedServer, _Log, file);

                                            // On failure IsLoaded is left unchanged.
                                            if (FileAdded)
                                            {
                                                _AudioFile.IsLoaded = true;
                                            }
                                        }
                                        finally
                                        {
                                            Mouse.OverrideCursor = null;
                                        }
                                    }
                                }
                            }                        
                        }                        
                    }
                    finally
                    {
                        // Also clears the cursor after the nested retry, which has already cleared
                        // it.
                        Mouse.OverrideCursor = null;
                    }
                }
            }
        }

        /// <summary>
        /// Every visibility change, shown or hidden, re-syncs IsLoaded with the server.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateLoadedFiles();
        }         

        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Return moves focus to the next element, as Tab does.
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

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            _FileName = (sender as TextBox).Text;
        }

        /// <summary>
        /// Checks an edited name on focus loss. A blank name is refused and the old text restored;
        /// a name that clashes with another entry is replaced.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty((sender as TextBox).Text.Trim()))
            {
                MessageBox.Show(UITextLookupConverter.GetText("Zones_NameRequired"),UITextLookupConverter.GetText("Zones_Required_Field"), MessageBoxButton.OK, MessageBoxImage.Hand);
                e.Handled = true;
                (sender as TextBox).Text = _FileName;
                (sender as TextBox).Focus();
            }
            else
            {
                // Collects the other entries by excluding the selected item's ID, so the entry
                // being edited cannot clash with itself.
                ObservableCollection<AudioFile> AudioList = new ObservableCollection<AudioFile>();
                foreach (AudioFile file in _AudioFiles)
                {
                    if (file != null)
                    {
                        // The edited entry is taken to be listViewAudioFiles.SelectedItem.
                        if (file.ID != ((AudioFile)listViewAudioFiles.SelectedItem).ID)
                        {
                            AudioList.Add(file);
                        }
                    }
                    else
                    {
                        _Log.addWarningLogEvent("Log_audiofile_Null_Detected");
                    }
                }
                // Only the new text is trimmed; both sides are compared in upper case.
                if (AudioList.Count(z => z.Name.ToUpper() == (sender as TextBox).Text.ToUpper().Trim()) > 0)
                {
                    MessageBox.Show(UITextLookupConverter.GetText("Zones_NameUnique"), UITextLookupConverter.GetText("Zones_Unique_Name"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    e.Handled = true;
                    // If the old name is still free, it is restored. Otherwise the old name gets a
                    // random suffix built as in radButtonAdd_Click, e.g. "intro.wav" becomes
                    // "intro7.wav".
                    if (AudioList.Count(z => z.Name.ToUpper() == _FileName.ToUpper()) == 0)
                    {
                        (sender as TextBox).Text = _FileName;
                    }
                    else
                    {
                        Random x = new Random();
                        String[] name = this._FileName.Split('.');
                        String WorkingName = "";
                        
                        for (int k = 0; k < name.Length; k++)
                        {
                            if (name.Length > 1)
                            {
                                if (k == name.Length - 2)
                                    WorkingName += name[k] + x.Next(100).ToString() + ".";
                                else
                                    WorkingName += name[k];
                            }
                            else
                            {
                                WorkingName = name[k] + x.Next(100).ToString() ;
                            }
                        }

                        (sender as TextBox).Text = WorkingName;
                    }

                    (sender as TextBox).Focus();

                }
            }
        }

        /// <summary>
        /// When IsEN54 is set, keeps _PRILALIO.LifeSafetyMessageList, a list of AudioFile IDs, in
        /// step with the checkbox for the selected entry.
        /// </summary>
        private void chkboxIsLifeSavety_Click(object sender, RoutedEventArgs e)
        {
            bool cancelClick = false;
            // Unchecking is refused if any GPZ zone uses the selected entry as its SafetyMessage.
            // IDs are compared as strings, and the message shows once per matching zone.
            if (!((CheckBox)sender).IsChecked.IsTrue() && _PRILALIO.IsEN54)
            {
                foreach (GPZ gpz in _PRILALIO.GPZs)
                {
                    foreach (GPZZone zone in gpz.GPZZones)
                    {
                        if (zone.SafetyMessage != null)
                        {
                            Guid zoneMessage = zone.SafetyMessage.ID;
                            if (zoneMessage.ToString() == ((AudioFile)listViewAudioFiles.SelectedItem).ID.ToString())
                            {
                                MessageBox.Show(UITextLookupConverter.GetText("AudioFile_unselect_emergency_message"));
                                cancelClick = true;
                            }

                        }
                    }
                }
            }
            // A refused uncheck sets the box back to checked.
            if (cancelClick)
            {
                ((CheckBox)sender).IsChecked = true;
            }
            else
            {
                if (_PRILALIO.IsEN54)
                {
                    // The list is created on first use.
                    if (_PRILALIO.LifeSafetyMessageList == null)
                    {
                        _PRILALIO.LifeSafetyMessageList = new ObservableCollection<Guid>();
                    }
                    if (((CheckBox)sender).IsChecked.IsTrue())
                    {
                        // At most two IDs are allowed: checking a third entry is undone and the
                        // list is left as it is.
                        if (_PRILALIO.LifeSafetyMessageList.Count == 2)
                        {
                            MessageBox.Show(UITextLookupConverter.GetText("AudioFIle_only_two_Life_Safety_messages_allowed"));
                            ((CheckBox)sender).IsChecked = false;
                            return;
                        }
                        else
                        {
                            // IDs already in the list are skipped, so no duplicates are stored.
                            if (!_PRILALIO.LifeSafetyMessageList.Contains(((AudioFile)listViewAudioFiles.SelectedItem).ID))
                            {
                                _PRILALIO.LifeSafetyMessageList.Add(((AudioFile)listViewAudioFiles.SelectedItem).ID);
                            }
                        }
                    }
                    else
                    {
                        // Unchecking removes the ID if it is present.
                        if (_PRILALIO.LifeSafetyMessageList.Contains(((AudioFile)listViewAudioFiles.SelectedItem).ID))
                        {
                            _PRILALIO.LifeSafetyMessageList.Remove(((AudioFile)listViewAudioFiles.SelectedItem).ID);
                        }
                    }
                }      
            } 
        }
    }
}
