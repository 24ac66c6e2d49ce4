using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using PRILALIO.Language;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The language data that the main window loads at its start (LoadLanguageList,
    /// UpdateLanguageData), read from the program's own embedded resources as it reads them.
    /// </summary>
    public class LanguageDataTests
    {
        private static XmlElement Load(string name)
        {
            Assembly program = typeof(UILanguageDefn).Assembly;
            using (Stream s = program.GetManifestResourceStream("PRILALIO.SystemControl.LanguageData." + name))
            {
                Assert.NotNull(s);
                var doc = new XmlDocument();
                doc.Load(s);
                return doc.DocumentElement;
            }
        }

        [Fact]
        public void Start_loads_language_names_and_each_language_answers_the_same_keys()
        {
            UILanguageDefn.RegisterSupportedLanguage("en");
            UILanguageDefn.RegisterSupportedLanguage("ch");
            UILanguageDefn.LoadLanguageNames(Load("LanguageNames.xml"));
            Assert.Equal(new[] { "en", "ch" }, UILanguageDefn.AllSupportedLanguageNames.Select(p => p.Key));
            Assert.Equal("English", UILanguageDefn.AllSupportedLanguageNames[0].Value);

            XmlElement en = Load("LangEN.xml");
            var english = new UILanguageDefn();
            english.LoadLanguageData(en);
            Assert.False(english.IsRightToLeft);
            Assert.Equal(12d, english.MinFontSize);
            Assert.Equal("Not Pinged", english.GetTextValue("System_Test_Not_Pinged"));
            Assert.Equal("Unknown_Key", english.GetTextValue("Unknown_Key"));

            XmlElement ch = Load("LangCH.xml");
            new UILanguageDefn().LoadLanguageData(ch);
            Assert.Equal(Keys(en), Keys(ch));
        }

        private static string[] Keys(XmlElement language)
        {
            return language.SelectNodes("//UIText/Entry").Cast<XmlElement>().Select(e => e.GetAttribute("key")).ToArray();
        }
    }
}
