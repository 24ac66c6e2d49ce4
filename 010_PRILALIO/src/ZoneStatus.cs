/*
 * A bindable test status for one zone: its name, outputs, heard-audio results, test status and
 * state, description, audio file and failover flag. Each setter compares the new value with the
 * stored one and raises PropertyChanged only on a change. The setters for PCHeardAudio,
 * CT16SHeardAudio, TestStatus and TestState also raise HeardText, a read-only text built from the
 * per-output results and shown only when HasFailover is true.
 */
namespace PRILALIO
{
    using System;
    using System.Text;
    using PRILALIO.Base;
    using PRILALIO.Events;
    using System.Collections.ObjectModel;
    using static PRILALIO.PRILALIOObject;

    [Serializable]
    public class ZoneStatus : PRILALIOBase
    {
        #region Constructor
        public ZoneStatus()
        {
        }
        #endregion

        #region Fields
        private string _Name;
        /// <summary>
        /// Created empty, so the getter does not return null unless a caller assigns null.
        /// </summary>
        private ObservableCollection<OutputInfo> _OuputInfo = new ObservableCollection<OutputInfo>();
        /// <summary>
        /// Null means no result yet. The nullable != treats two nulls as equal, so assigning null
        /// again raises nothing.
        /// </summary>
        private bool? _PCHeardAudio = null;
        /// <summary>
        /// Holds one entry per output. HeardText iterates it, so it starts as an empty collection
        /// rather than null.
        /// </summary>
        private ObservableCollection<HeardAudioValue> _CT16SHeardAudio = new ObservableCollection<HeardAudioValue>();        
        private bool _CanTest;
        private string _TestStatus;
        private bool? _TestState = null;
        private string _Description;
        private Guid _AudioFileID;
        private bool _HasFailover;
        #endregion

        #region Properties
        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                if (value != _Name)
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public ObservableCollection<OutputInfo> OuputInfo
        {
            get
            {
                return _OuputInfo;
            }

            set
            {
                // Compares references. Assigning the same collection raises nothing, and items
                // added to or removed from the collection raise no OuputInfo change here.
                if (value != _OuputInfo)
                {
                    _OuputInfo = value;
                    OnPropertyChanged("OuputInfo");
                }
            }
        }

        public bool? PCHeardAudio
        {
            get 
            {
                return _PCHeardAudio;
            }

            set
            {
                if (_PCHeardAudio != value)
                {
                    _PCHeardAudio = value;
                    OnPropertyChanged("PCHeardAudio");
                    // HeardText is derived, so a change here also tells bound views to read it
                    // again.
                    OnPropertyChanged("HeardText");
                }
            }
        }

        public ObservableCollection<HeardAudioValue> CT16SHeardAudio
        {
            get
            {
                return _CT16SHeardAudio;
            }

            set
            {
                // Only replacing the whole collection raises HeardText. Changing a HeardAudioValue
                // inside it raises that item's own notification, not HeardText.
                if (value != _CT16SHeardAudio)
                {
                    _CT16SHeardAudio = value;
                    OnPropertyChanged("CT16SHeardAudio");
                    OnPropertyChanged("HeardText");
                }
            }
        }

        public bool CanTest
        {
            get
            {
                return _CanTest;
            }

            set
            {
                if (value != _CanTest)
                {
                    _CanTest = value;
                    OnPropertyChanged("CanTest");
                }
            }
        }

        public string TestStatus
        {
            get
            {
                return _TestStatus;
            }

            set
            {
                if (value != _TestStatus)
                {
                    _TestStatus = value;
                    OnPropertyChanged("TestStatus");
                    OnPropertyChanged("HeardText");
                }
            }
        }

        public bool? TestState
        {
            get
            {
                return _TestState;
            }

            set
            {
                if (_TestState != value)
                {
                    _TestState = value;
                    OnPropertyChanged("TestState");
                    OnPropertyChanged("HeardText");
                }
            }
        }

        public string Description
        {
            get
            {
                return _Description;
            }

            set
            {
                if (value != _Description)
                {
                    _Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }
                
        /// <summary>
        /// Builds one line per entry. Output 3 with true gives "Output 3 : True", while output 3
        /// with no result gives "Output 3 : ", because a null bool? prints as empty text.
        /// </summary>
        public string HeardText
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < _CT16SHeardAudio.Count; i++)
			    {
                    sb.AppendLine("Output " + _CT16SHeardAudio[i].OutputNumber.ToString() + " : " + _CT16SHeardAudio[i].HeardAudio.ToString());
			    }

                // Without failover the text is empty, even when outputs have results.
                if (HasFailover)
                {
                    return sb.ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        public Guid AudioFileID
        {
            get
            {
                return _AudioFileID;
            }

            set
            {
                // Guid compares by value, so assigning an equal ID raises nothing.
                if (value != _AudioFileID)
                {
                    _AudioFileID = value;
                    OnPropertyChanged("AudioFileID");
                }
            }
        }

        public bool HasFailover
        {
            get
            {
                return _HasFailover;
            }
            set
            {
                // This setter raises only HasFailover. Bound HeardText refreshes only when one of
                // the other notifying setters runs.
                if (value != _HasFailover)
                {
                    _HasFailover = value;
                    OnPropertyChanged("HasFailover");
                }
            }
        }
        #endregion
    }
}
