using System.IO;
using System.Xml.Schema;
using EvdeRex.Core;
using EvdeRex.Cryptography.Public;
using Xunit;

namespace Tests
{
    public class Item
    {
        public int Count { get; set; }
    }

    public class XMLSerializerTests
    {
        private const string Schema = @"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>
  <xs:element name='Item'><xs:complexType><xs:sequence>
    <xs:element name='Count' type='xs:int' />
  </xs:sequence></xs:complexType></xs:element>
</xs:schema>";

        [Fact]
        public void ADocumentThatBreaksItsSchemaIsRefusedThroughBothConstructors()
        {
            // Both constructors take the schema as a file path, so it is written to a temporary
            // file.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, Schema);
            try
            {
                var withLogger = new XMLSerializer.XMLSerializer<Item>(new NullLogger(), path);
                int reported = 0;
                ValidationEventHandler count = (o, e) => reported++;
                // The same handler fills both handler slots, so a report counts once whichever
                // slot raises it.
                var withHandlers = new XMLSerializer.XMLSerializer<Item>(count, count, path);

                foreach (var serializer in new[] { withLogger, withHandlers })
                {
                    // "many" is not an xs:int, so validation fails and null comes back instead of
                    // an object.
                    Assert.Null(serializer.Deserialize("<Item><Count>many</Count></Item>"));
                    Assert.Equal(3, serializer.Deserialize("<Item><Count>3</Count></Item>").Count);
                }
                // Only the handler serializer reports to count, once for the one invalid document;
                // the valid document adds nothing.
                Assert.Equal(1, reported);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }

    public class PublicLicensingTests
    {
        [Theory]
        [InlineData("<LicenseFile><IsRevoked>false</IsRevoked></LicenseFile>", 0x0100)]
        [InlineData("<LicenseFile><IsRevoked>false</IsRevoked></LicenseFile><Hash>00FF00FF</Hash>", 0x0004)]
        public void UnsignedOrAlteredLicenceTextIsRefused(string licence, int errorCode)
        {
            // Neither text is signed. They differ only in the trailing Hash element, and that
            // changes the error code.
            var validity = PublicLicensing.IsLicenseValid(PublicLicensing.EvdeRexProducts.Paging, licence);

            Assert.False(validity.IsValid);
            Assert.Equal("LicenseFile is not valid. ErrorCode: " + errorCode, validity.GetError());
        }
    }
}
