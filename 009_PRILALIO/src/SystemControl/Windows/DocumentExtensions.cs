/*
 * Converts between XDocument and XmlDocument by streaming one through a reader into the other, so
 * each call builds a new, separate document.
 */
using System.Xml;
using System.Xml.Linq;
namespace PRILALIO.SystemControl.Windows
{
    public static class DocumentExtensions
    {
        public static XmlDocument ToXmlDocument(this XDocument xDocument)
        {
            var xmlDocument = new XmlDocument();
            using (var xmlReader = xDocument.CreateReader())
            {
                xmlDocument.Load(xmlReader);
            }
            return xmlDocument;
        }

        public static XDocument ToXDocument(this XmlDocument xmlDocument)
        {
            using (var nodeReader = new XmlNodeReader(xmlDocument))
            {
                // Skips the declaration, doctype and leading comments or whitespace, so they are
                // not carried into the XDocument.
                nodeReader.MoveToContent();
                return XDocument.Load(nodeReader);
            }
        }
    }
}
