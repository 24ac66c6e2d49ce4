/*
 * A bindable record of whether audio was heard on one numbered output. Each setter raises a change
 * notification only when the value actually differs.
 */
namespace PRILALIO
{
    using System;
    using PRILALIO.Base;

    [Serializable]
    public class HeardAudioValue : PRILALIOBase
    {
        public HeardAudioValue()
        { }

        int _OutputNumber;
        /// <summary>
        /// Null means there is no result yet. The nullable != treats two nulls as equal, so
        /// assigning null again raises nothing.
        /// </summary>
        bool? _HeardAudio = null;

        public int OutputNumber
        {
            get
            {
                return _OutputNumber;
            }

            set
            {
                if (value != _OutputNumber)
                {
                    _OutputNumber = value;
                    OnPropertyChanged("OutputNumber");
                }
            }
        }

        public Nullable<bool> HeardAudio
        {
            get
            {
                return _HeardAudio;
            }

            set
            {
                if (value != _HeardAudio)
                {
                    _HeardAudio = value;
                    OnPropertyChanged("HeardAudio");
                }
            }
        }
    }
}
