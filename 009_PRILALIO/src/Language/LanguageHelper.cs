/*
 * Holds one shared current UI language definition and exposes font sizes and a right-to-left flag
 * derived from it, with fallback values while none is set. Assigning a new definition raises
 * PropertyChanged for the definition and for each derived property, so bindings on any of them
 * refresh.
 */
using System;
using System.ServiceModel;
using System.ComponentModel;

using System.ServiceModel.Channels;
using System.ServiceModel.Description;


namespace PRILALIO.Language
{
    public class LanguageHelper : INotifyPropertyChanged
    {
        static LanguageHelper _current;

        private LanguageHelper()
        {
            _languageDefn = null;
        }

        /// <summary>
        /// Created on the first read, after which the same instance is returned.
        /// </summary>
        public static LanguageHelper Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new LanguageHelper();
                }
                return _current;
            }
        }

        private UILanguageDefn _languageDefn;
        public UILanguageDefn LanguageDefn
        {
            get 
            { 
                return _languageDefn; 
            }
            set
            {
                // Compares references, so assigning the current definition again raises no events.
                if (_languageDefn != value)
                {
                    _languageDefn = value;
                    OnPropertyChanged("LanguageDefn");
                    // These getters read _languageDefn rather than having their own setters, so
                    // their names must be raised here or bound targets keep stale values.
                    OnPropertyChanged("HeadingFontSize");
                    OnPropertyChanged("MinFontSize");
                    OnPropertyChanged("IsRightToLeft");
                }
            }
        }
        public double HeadingFontSize
        {
            get
            {
                // Falls back to 16 until a definition is assigned, for example at startup.
                if (_languageDefn != null)
                {
                    return _languageDefn.HeadingFontSize;
                }
                else
                {
                    // default to something reasonable if LanguageDefn is not set
                    return 16d;
                }
            }
        }
        public double MinFontSize
        {
            get
            {
                if (_languageDefn != null)
                {
                    return _languageDefn.MinFontSize;
                }
                else
                {
                    // default to something reasonable if LanguageDefn is not set
                    return 12d;
                }

            }
        }
        public bool IsRightToLeft
        {
            get
            {
                // With no definition, layout stays left-to-right.
                return (_languageDefn != null) && (_languageDefn.IsRightToLeft);
            }
        }

        #region Property Changed accounting...to make indirect bindings work
        /// <summary>
        /// monitor changes in properties
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(String propertyName)
        {
            // With no subscribers the call is skipped.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
