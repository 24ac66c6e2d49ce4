/*
 * Compile-time settings shared across the application: the default UI language, window size limits
 * and defaults, the user settings file name, names of the language data resources, XPath
 * expressions and node names used to read and write the XML settings and language files, the
 * server ports, and the list of supported language codes.
 */
using System.IO;

namespace PRILALIO
{
    internal class Constants
    {
        #region Members Declaration

        // Application Level        
        internal const string DefaultLanguageCode = "en";

        // Configuration Level
        internal const int MinWindowWidth = 600;
        /// <summary>
        /// The minimum height equals the default height (650), so a default window starts at its
        /// minimum height, while the default width of 800 leaves 200 pixels above the 600 minimum.
        /// </summary>
        internal const int MinWindowHeight = 650;
        internal const int DefaultWindowWidth = 800;
        internal const int DefaultWindowHeight = 650;
        
        internal const string UserSettingsConfigFileName = "PRILALIO.xml";
        internal const string LanguageNamesPath = "PRILALIO.SystemControl.LanguageData.LanguageNames.xml";
        /// <summary>
        /// Format template where {0} is filled with a language code, so "de" gives
        /// "PRILALIO.SystemControl.LanguageData.Langde.xml".
        /// </summary>
        internal const string LanguageDefnPathTemplate = "PRILALIO.SystemControl.LanguageData.Lang{0}.xml";

        internal const string LanguageCodeAttr = "code";

        /// <summary>
        /// The leading // makes this match Entry elements under a UIText element anywhere in the
        /// document; each entry is identified by its "key" attribute.
        /// </summary>
        internal const string TextEntryXPath = "//UIText/Entry";
        internal const string TextEntryKeyAttr = "key";

        internal const string IsRtlXPath = "//IsRtl";
        internal const string IsNotRtlValue = "0";

        internal const string MinFontSizeXPath = "//MinFontSize";
        internal const string HeadingFontSizeXPath = "//HeadingFontSize";

        internal const string UserSettingsRootNodeName = "UserSettings";

        internal const string LangSettingsNodeName = "LanguageSettings";
        internal const string CurrentLanguageNodeName = "UILanguage";
        /// <summary>
        /// This path has no leading slash, so it is relative: it joins LangSettingsNodeName and
        /// CurrentLanguageNodeName and must be evaluated from the node that contains
        /// LanguageSettings.
        /// </summary>
        internal const string CurrentLanguageXPath = "LanguageSettings/UILanguage";

        internal const string WindowSettingsNodeName = "WindowSettings";
        internal const string IsMaximisedNodeName = "IsMaximised";
        internal const string WindowWidthNodeName = "Width";
        internal const string WindowHeightNodeName = "Height";

        internal const string IsMaximisedXPath = "WindowSettings/IsMaximised";
        internal const string WindowWidthXPath = "WindowSettings/Width";
        internal const string WindowHeightXPath = "WindowSettings/Height";

		// Server Communication
		internal const int ServerUDPBroadcastPort = 16001;
		internal const int ServerTCPPort = 16002;

        //Debug
        internal const bool DEBUGMODE = false;
        
        //File Operations
        internal const string TEMPPDXFILE = "_temp.idx";

        #endregion

        #region Resource Lists

        /// <summary>
        /// Arrays cannot be const, so this is a static field; it is not readonly, so both the
        /// reference and its elements can be changed at runtime.
        /// </summary>
        internal static string[] SupportedLanguageCodes = { "en", "ar", "ch", "de", "el", "es", "fr", "ko", "hi", "it", "he", "jp", "ru", "sv" };
        
        #endregion
    }
}
