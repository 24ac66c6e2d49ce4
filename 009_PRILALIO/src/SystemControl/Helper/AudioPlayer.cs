/*
 * Wraps a WPF MediaPlayer so one audio file can be opened, played, stopped and measured. Assigning
 * File opens the path as a relative URI, and the player's opened and ended events are raised again
 * with this wrapper as sender. Play and Stop set a playing flag, which the ended handler also
 * clears. GetMediaLength reads the natural duration in milliseconds and returns 0 while no
 * duration is known.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace PRILALIO.SystemControl.Helper
{
    public class AudioPlayer : IDisposable
    {
        public delegate void MediaOpenedEventHandler(object sender, System.EventArgs e);
        public event MediaOpenedEventHandler MediaOpenedEvent;
        public delegate void MediaEndedEventBubbleHandler(object sender, System.EventArgs e);
        public event MediaEndedEventBubbleHandler MediaEndedEventBubble;


        private MediaPlayer _MP = new MediaPlayer();

        private string _File;
        private bool _isPlaying;
        private bool _isLoaded;

        /// <summary>
        /// The empty path means nothing is opened until File is assigned later.
        /// </summary>
        public AudioPlayer() : this("")
        {
        }

        public AudioPlayer(string file)
        {
            this.File = file;
            _MP.MediaEnded += new EventHandler(_MP_MediaEnded);
            _MP.MediaOpened += new EventHandler(_MP_MediaOpened);
            _isLoaded = true;

        }

        /// <summary>
        /// Clearing the flag here keeps isPlaying false once playback runs to its end, not only
        /// after Stop.
        /// </summary>
        void _MP_MediaEnded(object sender, EventArgs e)
        {
            _isPlaying = false;
            if (MediaEndedEventBubble != null)
            {
                MediaEndedEventBubble(this, e);
            }
        }

        void _MP_MediaOpened(object sender, System.EventArgs e)
        {
            _isLoaded = true;
            if(MediaOpenedEvent!=null)
            {
                MediaOpenedEvent(this, new EventArgs());
            }
        }

        ~AudioPlayer()
        {
            Dispose();
        }

        public void Dispose()
        {
            try
            {
                // A fresh delegate still removes the handler added in the constructor, because
                // delegates compare equal by target and method.
                _MP.MediaEnded -= new EventHandler(_MP_MediaEnded);
                _MP.MediaOpened -= new EventHandler(_MP_MediaOpened);
            }
            catch (Exception)
            {
            }
        }

        private string _MyProperty;
        public string MyProperty
        {
            get { return _MyProperty; }
            set
            {
                if (value != _MyProperty)
                {
                    _MyProperty = value;
                }
            }
        }

        public string File
        {
            get { return _File; }
            set
            {
                _File = value;
                // A null or empty path is stored, but the media already open stays open.
                if (!string.IsNullOrEmpty(_File))
                {
                    _MP.Open(new System.Uri(_File, System.UriKind.Relative));
                }
            }
        }

        public bool isPlaying { get { return _isPlaying; } }
        public bool isLoaded { get { return _isLoaded; } }

        public void Play()
        {
            _MP.Play();
            // The flag is set right after the call, without waiting for sound to start.
            _isPlaying = true;
        }

        public void Stop()
        {
            _MP.Stop();
            _isPlaying = false;
        }

        public int GetMediaLength()
        {
            if (isLoaded)
            {
                // The duration has no TimeSpan until the media has opened; for 2.5 seconds the
                // result is 2500.
                Duration d = _MP.NaturalDuration;
                if (d.HasTimeSpan)
                {
                    return Convert.ToInt32(d.TimeSpan.TotalMilliseconds);
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

    }
}
