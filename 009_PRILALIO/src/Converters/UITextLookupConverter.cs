/*
 * Looks up UI text by key in the current language definition. It works in two ways: as a binding
 * converter created through CreateBinding, and as a direct call through GetText. The bound form
 * gets the definition as the value and the key as the parameter. Both forms fall back to the key
 * itself when no language definition is available.
 */
using System;
using System.Windows.Data;
using PRILALIO.Language;

namespace PRILALIO.Converters
{
    [ValueConversion(typeof(PRILALIO.Language.UILanguageDefn), typeof(string))]
    class UITextLookupConverter : IValueConverter
    {
        /// <summary>
        /// Creates the single instance that every binding from CreateBinding shares.
        /// </summary>
        static UITextLookupConverter()
        {
            _sharedConverter = new UITextLookupConverter();
        }
        
        /// <summary>
        /// Binds to the LanguageDefn of the current LanguageHelper, passing the key as the
        /// converter parameter. Bound text is therefore looked up again whenever that property's
        /// value is re-read.
        /// </summary>
        public static Binding CreateBinding(string key)
        {
            Binding binding = new Binding()
            {
                Path = new System.Windows.PropertyPath("LanguageDefn"),
                Source = PRILALIO.Language.LanguageHelper.Current,
                Converter = _sharedConverter,
                ConverterParameter = key
            };
            return binding;
        }

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            string languageID = parameter as string;
            UILanguageDefn lang = value as UILanguageDefn;
            // With no definition, an empty string is shown when there is no key, and the raw key
            // otherwise.
            if (lang == null && languageID == null)
                return "";
            else if (lang == null && languageID != null)
                return languageID;

            // Unlike GetText, this path does not turn a literal "\n" into a line break.
            return lang.GetTextValue(languageID);
        }

        public object ConvertBack(object value, Type targetType, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            return null;
        }
        private static UITextLookupConverter _sharedConverter;

        /// <summary>
        /// Returns the key unchanged when there is no current definition or the key is null or
        /// empty. Otherwise it looks up the text and turns each two-character backslash-n sequence
        /// into a real newline, so a stored "Line1\nLine2" displays on two lines.
        /// </summary>
        internal static string GetText(string key)
        {
            UILanguageDefn lang = LanguageHelper.Current.LanguageDefn;
            if(lang==null || string.IsNullOrEmpty (key))
                return key;

            return  lang.GetTextValue(key).Replace("\\n", "\n");
        }
    }
}
