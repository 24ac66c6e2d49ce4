/*
 * Wraps the bytes of one file read from disk together with a stored name and byte count, plus an
 * attached AudioFile and a chime flag. The constructor does the reading, and only the three file
 * properties raise change notifications.
 */
using System;


using PRILALIO.Base;

namespace PRILALIO
{
    [Serializable]
    public class DataFile : PRILALIOBase
    {
        #region Private Variables
        private String _FileName;
        private int _FileSize;
        private Byte[] _FileData;
        #endregion

        #region Properties

        public String FileName
        {
            get { return _FileName; }
            set 
            {
                if (value != _FileName)
                {
                    _FileName = value;
                    OnPropertyChanged("FileName");
                }
            }
        }

        public int FileSize
        {
            get { return _FileSize; }
            set
            {
                if (value != _FileSize)
                {
                    _FileSize = value;
                    OnPropertyChanged("FileSize");
                }
            }
        }

        public Byte[] FileData
        {
            get { return _FileData; }
            set
            {
                // Arrays compare by reference here, so assigning a new array with identical bytes
                // still counts as a change and notifies.
                if (value != _FileData)
                {
                    _FileData = value;
                    OnPropertyChanged("FileData");
                }
            }
        }

        public AudioFile AudioFile { get; set; }
        public bool isChime { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// filePath is what gets read and filename is what gets stored, so the two need not match.
        /// If the path does not exist, FileData stays null and FileSize stays 0, but FileName is
        /// still set.
        /// </summary>
        public DataFile(string filePath, string filename)
        {
            if (System.IO.File.Exists(filePath))
            {
                FileData = System.IO.File.ReadAllBytes(filePath);
                FileSize = FileData.Length;
            }
           
            FileName = filename;
        }
        #endregion 
    }
}
