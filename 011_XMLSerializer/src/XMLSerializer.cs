using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using EvdeRex.Core.Interfaces;

namespace XMLSerializer
{
    /// <summary>
    /// Converts T to and from XmlDocument and optionally checks each document against one XSD. A
    /// document that fails the check comes back as null rather than raising an exception.
    /// </summary>
    public class XMLSerializer<T> where T : class
    {
        private System.Xml.Serialization.XmlSerializer _serializer;
        private XmlSchema _schema;
        private ILogger _logger;
        private ValidationEventHandler _handlesXMLDocValidation;

        private class XMLValidationException : Exception
        {
            public XMLValidationException(string message) : base(message) {}
        }

        /// <summary>
        /// Set to true before each validation and cleared when validation sees an error, whichever
        /// handler reports it.
        /// </summary>
        private bool IsDocumentValid { get; set; }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="handlesSchemaValidation">
        ///     Validation handle for handling schema validation events
        /// </param>
        /// <param name="handlesDocValidation">
        ///     Validation handle for handling Document validation events
        /// </param>
        /// <param name="schemaPath">
        ///     XML schema file path
        /// </param>
        public XMLSerializer(ValidationEventHandler handlesSchemaValidation,
                             ValidationEventHandler handlesDocValidation, String schemaPath)
            : this()
        {
            if (schemaPath == null)
                throw new ArgumentNullException("schemaPath");
            if (handlesSchemaValidation == null)
                throw new ArgumentNullException("handlesSchemaValidation");
            if (handlesDocValidation == null)
                throw new ArgumentNullException("handlesDocValidation");

            if (!File.Exists(schemaPath))
                throw new ArgumentException(string.Format("XML Schema file path is not valid - '{0}'", schemaPath));

            // Once this handler is set, ValidateXMLDoc passes it to doc.Validate in place of
            // HandlesXMLDocValidation.
            this._handlesXMLDocValidation = handlesDocValidation;

            var xmlReader = new XmlTextReader(schemaPath);
            this._schema = XmlSchema.Read(xmlReader, handlesSchemaValidation);
        }

        /// <summary>
        ///     Special constructor used internally by all other constructors
        /// </summary>
        public XMLSerializer()
        {
            // Every constructor chains here, so the XmlSerializer for T is always built, even when
            // no schema is loaded.
            _serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
        }

        /// <summary>
        ///     Constructor for all XML Serialization & Deserialization purpose.
        /// </summary>
        /// <param name="schemaPath">
        ///     XSD file path.
        /// </param>
        public XMLSerializer(ILogger logger, string schemaPath)
            : this()
        {
            if (schemaPath == null)
                throw new ArgumentNullException("schemaPath");

            if (logger == null)
                throw new ArgumentNullException("logger");

            if (!File.Exists(schemaPath))
                throw new ArgumentException(string.Format("XML Schema file path is not valid - '{0}'", schemaPath));

            // HandlesXMLSchemaValidation and HandlesXMLDocValidation both log through this field,
            // so it has to be set before the schema is read below.
            this._logger = logger;

            var xmlReader = new XmlTextReader(schemaPath);
            this._schema = XmlSchema.Read(xmlReader, this.HandlesXMLSchemaValidation);
        }

        /// <summary>
        ///     Deserialize XML text as an object.
        /// </summary>
        public T Deserialize(string xmlBlob)
        {
            var xDoc = new XmlDocument();

            #region ---- Load XML document from string ----

            // With no resolver, the document does not fetch external DTDs or entities while it
            // loads.
            xDoc.XmlResolver = null;
            // Throws XmlException on malformed text, before any schema check runs.
            xDoc.LoadXml(xmlBlob);
            #endregion

            return this.Deserialize(xDoc);
        }

        /// <summary>
        ///     Deserialize the XML document Node as the object specified as type of this instance containing.
        /// </summary>
        /// <param name="doc">
        ///     XML document to deserialize from.
        /// </param>
        /// <returns>
        ///     Object of type T that XML document was representing.
        /// </returns>
        private T Deserialize(XmlDocument doc)
        {
            var response = default(T);
            // If the document fails validation, the method returns default(T), which is null
            // because T is a class.
            if (ValidateXMLDoc(doc))
            {
                using (var reader = new XmlNodeReader(doc.DocumentElement))
                {
                    // The "as" cast gives null instead of throwing when the deserialized object is
                    // not a T.
                    response = _serializer.Deserialize(reader) as T;
                }
            }
            return response;
        }

        /// <summary>
        ///     Serialize object as an XML document.
        /// </summary>
        /// <param name="target">
        ///     Object that is to be serialized.
        /// </param>
        /// <returns>
        ///     Returns XML document representing input object.
        /// </returns>
        public XmlDocument Serialize(T target)
        {
            XmlDocument xdoc = null;
            using (var memorystream = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(memorystream, null))
                {
                    _serializer.Serialize(writer, target);
                    // Serialize leaves the stream position at the end, so it is rewound before
                    // Load reads it from the start.
                    memorystream.Seek(0, SeekOrigin.Begin);

                    // Create XML Document object from the stream
                    xdoc = new XmlDocument();
                    xdoc.Load(memorystream);
                }
            }

            // A serialized object that does not match the schema gives null, not a partial
            // document.
            if (ValidateXMLDoc(xdoc))
                return xdoc;
            return null;
        }

        /// <summary>
        ///     Handles validation error while schema validation (loading).
        /// </summary>
        private void HandlesXMLSchemaValidation(object o, ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    _logger.Log(LogLevel.Error, "XML schema validation error - " + e.Message);
                    break;
                case XmlSeverityType.Warning:
                    _logger.Log(LogLevel.Error, "XML schema validation warning - " + e.Message);
                    break;
            }
        }

        /// <summary>
        ///     Handles validation error etc while XML Document validation.
        /// </summary>
        private void HandlesXMLDocValidation(object o, ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    // Only errors mark the document invalid. Warnings are logged but still allow
                    // the document to pass.
                    IsDocumentValid = false;
                    _logger.Log(LogLevel.Error, "XML document validation error - " + e.Message);
                    break;
                case XmlSeverityType.Warning:
                    _logger.Log(LogLevel.Error, "XML document validation warning - " + e.Message);
                    break;
            }
        }

        /// <summary>
        ///     Validated XML Document against pre-defined XSD
        /// </summary>
        private bool ValidateXMLDoc(XmlDocument doc)
        {
            // An instance built with the parameterless constructor has no schema, so every
            // document counts as valid.
            if (_schema == null)
                return true;

            doc.Schemas.Add(_schema);
            // Reset so that a failure on an earlier document does not carry over to this one.
            this.IsDocumentValid = true;
            if (_handlesXMLDocValidation != null)
                doc.Validate((o, e) =>
                {
                    if (e.Severity == XmlSeverityType.Error)
                        IsDocumentValid = false;
                    _handlesXMLDocValidation(o, e);
                });
            else
                doc.Validate(HandlesXMLDocValidation);

            return this.IsDocumentValid;
        }
    }
}
