using System;
using System.Linq;
using System.ComponentModel;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// Audio File Class
    /// </summary>
    [Serializable]
    public class AudioFile : PRILALIOBase
    {
            #region Fields
        /// <summary>
        /// Set by every persisted property except IsLoaded and IsLifeSafety; nothing in this class
        /// clears it again, so callers must reset it after saving.
        /// </summary>
        private bool _IsDirty;
        private string _Name;
        private string _FileName;
        private string _FilePath;
        private string _Description;
        private string _Text;
        private int _LengthMS;
        private bool _IsLoaded;
        private bool _IsEmergency;
        private bool _IsLifeSafety;
        private string _FileExtension;
        /// <summary>
        /// Defaults to true, so a new file counts as user defined until marked otherwise.
        /// </summary>
        private bool _IsNotSystemFile = true; 
            #endregion

            #region CTOR

        /// <summary>
        /// Create a new AudioFile.
        /// </summary>
        public AudioFile()
            : this("") 
        { }

        /// <summary>
        /// Create a new AudioFile.
        /// </summary>
        /// <param name="name">The name of the file.</param>
        public AudioFile(string name)
        {
            // Goes through the setter, so even a new, unchanged file starts with IsDirty true when
            // the name is not null.
            Name = name;
        }
            #endregion

            #region Properties

        /// <summary>
        /// Gets or sets if the file is dirty
        /// </summary>
        public bool IsDirty
        {
            get { return this._IsDirty; }
            set
            {
                // if the values aren't the same
                if (value != _IsDirty)
                {
                    // set the new value
                    this._IsDirty = value;
                    // notify that the value changed
                    OnPropertyChanged("IsDirty");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        public string Name
        {
            get { return this._Name; }
            set
            {
                // if the values aren't the same
                if (value != _Name)
                {
                    // set the new value
                    this._Name = value;
                    // notify that the value changed
                    IsDirty = true;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the file name
        /// </summary>
        public string FileName
        {
            get { return this._FileName; }
            set
            {
                // if the values aren't the same
                if (value != _FileName)
                {
                    // set the new value
                    this._FileName = value;
                    // notify that the value changed
                    IsDirty = true;
                    OnPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the path to the file.
        /// </summary>
        public string FilePath
        {
            get { return this._FilePath; }
            set
            {
                if (this._FilePath != value)
                {
                    this._FilePath = value;
                    IsDirty = true;
                    OnPropertyChanged("FilePath");
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the file.
        /// </summary>
        public string Description
        {
            get { return this._Description; }
            set
            {
                // if the values aren't the same
                if (value != _Description)
                {
                    // set the new value
                    this._Description = value;
                    // notify that the value changed
                    IsDirty = true;
                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Gets or sets the text of the file.
        /// </summary>
        public string Text
        {
            get { return this._Text; }
            set
            {
                // if the values aren't the same
                if (value != _Text)
                {
                    //     set the new value
                    this._Text = value;
                    // notify that the value changed
                    IsDirty = true;
                    OnPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Gets or sets the length of the audio file in milliseconds.
        /// </summary>
        public int LengthMS
        {
            get { return this._LengthMS; }
            set
            {
                // if the values aren't the same
                if (value != _LengthMS)
                {
                    // set the new value
                    this._LengthMS = value;
                    // notify that the value changed
                    IsDirty = true;
                    OnPropertyChanged("LengthMS");
                    // LengthString is derived from LengthMS and has no setter, so bound views only
                    // refresh it through this extra notification.
                    OnPropertyChanged("LengthString");
                }
            }
        }

        /// <summary>
        /// Gets or sets if the file has been loaded.
        /// </summary>
        public bool IsLoaded
        {
            get { return this._IsLoaded; }
            set
            {
                // if the values aren't the same
                if (value != _IsLoaded)
                {
                    // set the new value
                    this._IsLoaded = value;
                    // notify that the value changed
                    OnPropertyChanged("IsLoaded");
                }
            }
        }

        /// <summary>
        /// Gets or sets if the file is emergency
        /// </summary>
        public bool IsEmergency
        {
            get { return this._IsEmergency; }
            set
            {
                // if the values aren't the same
                if (value != _IsEmergency)
                {
                    // set the new value
                    this._IsEmergency = value;
                    // While the file is life safety it must stay emergency; clearing IsEmergency
                    // is undone at once by this nested set.
                    if (_IsLifeSafety)
                    {
                        // Reenters the setter with true; that call changes the value back, marks
                        // the file dirty and raises IsEmergency before this outer call also does.
                        this.IsEmergency = true;
                    }    
                    // notify that the value changed
                    IsDirty = true;
                    OnPropertyChanged("IsEmergency");
                }
            }
        }

        /// <summary>
        /// Gets or sets if the file is life and safety
        /// </summary>
        public bool IsLifeSafety
        {
            get { return this._IsLifeSafety; }
            set
            {
                // if the values aren't the same
                if (_IsLifeSafety != value)
                {
                    // set the new value
                    this._IsLifeSafety = value;
                    // Turning life safety on forces emergency on; turning it off leaves
                    // IsEmergency as it was.
                    if (_IsLifeSafety)
                    {
                        this.IsEmergency = value;
                    }
                    // Changing life safety does not mark the file dirty by itself, only through
                    // any IsEmergency change it causes.
                    OnPropertyChanged("IsLifeSafety");
                }
            }
        }

        /// <summary>
        /// Gets the length of the file.
        /// </summary>
        public string LengthString
        {
            // One second is added before formatting, and fractions are cut off. Example: 2500 ms
            // becomes 00:00:03. A length of 0 gives an empty string.
            get
            {
                // set the default
                var caption = "";

                // if the length is more then 0
                if (LengthMS != 0)
                {
                    //Get the caption along with the length
                    caption = TimeSpan.FromMilliseconds(LengthMS + 1000).ToString();
                    // check if the length is greater then a second
                    if (caption.Contains('.'))
                    {
                        // remove the trailing '.'
                        caption = caption.Substring(0, caption.LastIndexOf("."));
                    }
                }

                // return the caption
                return caption;
            }
        }

        /// <summary>
        /// Gets or sets the file extension.
        /// </summary>
        public string FileExtension
        {
            get { return _FileExtension; }
            set
            {
                // if the values aren't the same
                if (value != _FileExtension)
                {
                    // set the new value
                    _FileExtension = value;
                    // notify that the value changed
                    IsDirty = true;
                    OnPropertyChanged("FileExtension");
                }
            }
        }

        /// <summary>
        /// Gets the library name
        /// </summary>
        public string LibraryName
        {
            // The ID followed by the extension, such as the ID then ".wav"; the extension is
            // expected to include its dot, as Validate requires.
            get { return this.ID.ToString() + this.FileExtension; }
        }

        /// <summary>
        /// Gets or sets wether the audio file is user defined or a system file.
        /// </summary>
        public bool IsNotSystemFile
        {
            get { return _IsNotSystemFile; }
            set
            {
                // if the values aren't the same
                if (value != _IsNotSystemFile)
                {
                    // set the new value
                    _IsNotSystemFile = value;
                    // notify that the value changed
                    IsDirty = true;
                    OnPropertyChanged("IsNotSystemFile");
                }
            }
        }

        /// <summary>
        /// Gets the name along with the duration.
        /// </summary>
        /// <value>The name.</value>
        public string NameWithDuration
        {
            // With LengthMS at 0 this reads "Name (  )", because LengthString is empty.
            get { return this.Name + " ( " + this.LengthString + " )"; }
        }
            #endregion

            #region Public Methods
        /// <summary>
        /// Validates the audio file.
        /// </summary>
        /// <param name="audiofiles">The existing audio files.</param>
        /// <returns>A validation object with the result and the keys of any errors found.</returns>
        public Validation Validate(System.Collections.ObjectModel.ObservableCollection<AudioFile> audiofiles)
        {
            // create a value to return
            var retVal = new Validation();

            // check if the filename is empty
            if (string.IsNullOrEmpty(this.FileName))
            {
                // set the value to return to false
                retVal.IsValid = false;
                // add the error code
                retVal.Errors.Add("AudioFile_Error_File_Name_Is_Required");
            }

            // check if the name is empty
            if (string.IsNullOrEmpty(this.Name))
            {
                // set the valid response to false
                retVal.IsValid = false;
                // add the error for the name is required
                retVal.Errors.Add("AudioFile_Error_Name_Is_Required");
            }

            // check if the name already exists
            if (this.Name != null && audiofiles.Count(z => z.Name != null && z.Name.ToUpper() == this.Name.ToUpper()) != 0)
            {
                // set the valid response to false
                retVal.IsValid = false;
                // add the error for the name is required
                retVal.Errors.Add("AudioFile_Error_Need_Unique_File_Name");
            }

            // check if the extension is empty
            if (string.IsNullOrEmpty(this.FileExtension) || !this.FileExtension.Contains('.'))
            {
                // set the valid response to false
                retVal.IsValid = false;
                // add the error for the name is required
                retVal.Errors.Add("AudioFile_Error_Need_File_Type");
            }

            // return the validation
            return retVal;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to AudioFile return false.
            var p = obj as AudioFile;
            if (p == null)
            {
                return false;
            }

            // Return true if the fields match:
            return (this.ID == p.ID) && p.Description == this.Description && p.FileExtension == this.FileExtension && p.FileName == this.FileName && p.FilePath == this.FilePath && p.IsEmergency == this.IsEmergency && p.IsLoaded == this.IsLoaded && p.LengthMS == this.LengthMS && p.LengthString == this.LengthString && p.LibraryName == p.LibraryName && p.Name == this.Name && p.Text == this.Text;
        }

        /// <summary>
        /// Determines whether the specified audio file is equal to the current audio file.
        /// </summary>
        /// <param name="p">The p.</param>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        public bool Equals(AudioFile p)
        {
            // If parameter is null return false:
            if (p == null)
            {
                return false;
            }

            // Return true if the fields match:
            return (this.ID == p.ID) && p.Description == this.Description && p.FileExtension == this.FileExtension && p.FileName == this.FileName && p.FilePath == this.FilePath && p.IsEmergency == this.IsEmergency && p.IsLoaded == this.IsLoaded && p.LengthMS == this.LengthMS && p.LengthString == this.LengthString && p.LibraryName == p.LibraryName && p.Name == this.Name && p.Text == this.Text;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Uses only the first four bytes of the ID, so objects that are Equal, and so share an
            // ID, always get the same hash.
            int hash = BitConverter.ToInt32(ID.ToByteArray(), 0);
            return hash;
        }


            #endregion
    }
}
