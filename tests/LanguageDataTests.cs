using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The language data that the main window loads at its start (LoadLanguageList,
    /// UpdateLanguageData), read from the program's own embedded resources; the program's
    /// WPF code itself is not run here.
    /// </summary>
    public class LanguageDataTests
    {
        private static XmlElement Load(string name)
        {
            Assembly program = typeof(PRILALIO.Language.UILanguageDefn).Assembly;
            using (Stream s = program.GetManifestResourceStream("PRILALIO.SystemControl.LanguageData." + name))
            {
                Assert.NotNull(s);
                var doc = new XmlDocument();
                doc.Load(s);
                return doc.DocumentElement;
            }
        }

        [Fact]
        public void Each_language_holds_the_same_keys_and_the_design_file_filter()
        {
            XmlElement names = Load("LanguageNames.xml");
            Assert.Equal(new[] { "en", "ch" }, names.SelectNodes("//*[@code]").Cast<XmlElement>().Select(e => e.GetAttribute("code")));

            XmlElement en = Load("LangEN.xml");
            XmlElement ch = Load("LangCH.xml");
            Assert.Equal("0", en.SelectSingleNode("IsRtl").InnerText);
            Assert.Equal("Not Pinged", Text(en, "System_Test_Not_Pinged"));
            Assert.Equal(Keys(en), Keys(ch));

            // The open and save dialogs take this text as their Filter: "name|pattern" pairs.
            foreach (XmlElement language in new[] { en, ch })
            {
                string[] filter = Text(language, "Application_OpenFileType").Split('|');
                Assert.True(filter.Length % 2 == 0);
                Assert.Equal("*.idx", filter[1]);
            }
        }

        private static string Text(XmlElement language, string key)
        {
            return language.SelectSingleNode("//UIText/Entry[@key='" + key + "']").InnerText;
        }

        private static string[] Keys(XmlElement language)
        {
            return language.SelectNodes("//UIText/Entry").Cast<XmlElement>().Select(e => e.GetAttribute("key")).ToArray();
        }
    }
}
