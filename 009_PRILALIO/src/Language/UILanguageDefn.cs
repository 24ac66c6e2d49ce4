using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace PRILALIO.Language
{
    /// <summary>
    /// One language's UI texts, read from its Lang{CODE}.xml (Constants names the format), and the
    /// list of the languages that the program offers.
    /// </summary>
    public class UILanguageDefn
    {
        private static readonly List<string> _supportedCodes = new List<string>();
        private static readonly List<KeyValuePair<string, string>> _languageNames = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public static void RegisterSupportedLanguage(string code)
        {
            if (!_supportedCodes.Contains(code.ToLowerInvariant()))
                _supportedCodes.Add(code.ToLowerInvariant());
        }

        /// <summary>
        /// Reads the names of the registered languages: the elements with a code attribute.
        /// </summary>
        public static void LoadLanguageNames(XmlElement root)
        {
            _languageNames.Clear();
            foreach (XmlElement language in root.SelectNodes("//*[@" + Constants.LanguageCodeAttr + "]"))
            {
                string code = language.GetAttribute(Constants.LanguageCodeAttr).ToLowerInvariant();
                if (_supportedCodes.Contains(code))
                    _languageNames.Add(new KeyValuePair<string, string>(code, language.InnerText));
            }
        }

        /// <summary>
        /// Code and name of each language offered.
        /// </summary>
        public static List<KeyValuePair<string, string>> AllSupportedLanguageNames
        {
            get { return _languageNames.ToList(); }
        }

        public double HeadingFontSize { get; private set; }
        public double MinFontSize { get; private set; }
        public bool IsRightToLeft { get; private set; }

        public void LoadLanguageData(XmlElement root)
        {
            _texts.Clear();
            foreach (XmlElement entry in root.SelectNodes(Constants.TextEntryXPath))
                _texts[entry.GetAttribute(Constants.TextEntryKeyAttr)] = entry.InnerText;

            XmlNode rtl = root.SelectSingleNode(Constants.IsRtlXPath);
            IsRightToLeft = rtl != null && rtl.InnerText.Trim() != Constants.IsNotRtlValue;
            MinFontSize = ReadSize(root, Constants.MinFontSizeXPath, 12d);
            HeadingFontSize = ReadSize(root, Constants.HeadingFontSizeXPath, 16d);
        }

        private static double ReadSize(XmlElement root, string xpath, double fallback)
        {
            XmlNode node = root.SelectSingleNode(xpath);
            double size;
            return node != null && double.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out size) ? size : fallback;
        }

        /// <summary>
        /// The text for the key; a key with no text shows as itself.
        /// </summary>
        public string GetTextValue(string key)
        {
            string text;
            return key != null && _texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
