/*
 * Entry point for building metadata trees and converting them to and from XML. The builder methods
 * return fresh builders, and the one-call helpers chain a builder, an optional default and Build.
 * EncodeAsXml converts a node to its serialisable MetadataNode form and writes it with
 * XmlSerializer, returning an empty string on failure. DecodeFromXml tries the field, record and
 * message shapes in that order and wraps the first that deserialises in the matching node class.
 */
using System;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using NLog;
using EvteNex.ClientInterface.Client.Content.Xml;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    public class MetadataFactory : IMetadataFactory
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        public IMDecimalStringBuilder DecimalBuilder(string name)
        {
            return new MDecimalStringBuilder(name);
        }

        public IMStringBuilder StringBuilder(string name)
        {
            return new MStringBuilder(name);
        }

        public IMRecordBuilder RecordBuilder(string name)
        {
            return new MRecordBuilder(name);
        }

        /// <summary>
        /// Null or empty arrays and null entries throw ArgumentException. Each field goes through
        /// the builder's Add, so the builder's own checks apply. An exception partway through
        /// leaves no record built.
        /// </summary>
        public IMRecord Record(string name, params IMField[] fields)
        {
            if (fields == null || fields.Length == 0)
            {
                throw new ArgumentException("Null or empty fields.");
            }
            var builder = RecordBuilder(name);
            foreach (var field in fields)
            {
                if (field == null)
                {
                    throw new ArgumentException("Null field.");
                }
                builder.Add(field);
            }
            return builder.Build();
        }

        public IMIntegerStringBuilder IntegerBuilder(string name)
        {
            return new MIntegerStringBuilder(name);
        }

        public IMCustomStringBuilder CustomBuilder(string name, string handler)
        {
            return new MCustomStringBuilder(name, handler);
        }

        public IMContentBuilder ContentBuilder(string name)
        {
            return new MContentBuilder(name);
        }

        /// <summary>
        /// Follows the same pattern for content. MContentBuilder rejects fields and nested content
        /// and checks each record against its predecessor, so records are validated in the order
        /// given.
        /// </summary>
        public IMContent Content(string name, params IMRecord[] records)
        {
            if (records == null || records.Length == 0)
            {
                throw new ArgumentException("Null or empty records.");
            }
            var builder = ContentBuilder(name);
            foreach (var record in records)
            {
                if (record == null)
                {
                    throw new ArgumentException("Null record.");
                }
                builder.Add(record);
            }
            return builder.Build();
        }

        public IMString String(string name)
        {
            return StringBuilder(name).Build();
        }

        public IMString String(string name, string defaultValue)
        {
            return StringBuilder(name).SetDefaultValue(defaultValue).Build();
        }

        /// <summary>
        /// Uses the builder defaults: scale 2, default "0.00", empty not allowed.
        /// </summary>
        public IMDecimalString Decimal(string name)
        {
            return DecimalBuilder(name).Build();
        }

        public IMDecimalString Decimal(string name, string defaultValue)
        {
            return DecimalBuilder(name).SetDefaultValue(defaultValue).Build();
        }

        public IMDecimalString Decimal(string name, double defaultValue)
        {
            return DecimalBuilder(name).SetDefaultValue(defaultValue).Build();
        }

        public IMDecimalString Decimal(string name, decimal defaultValue)
        {
            return DecimalBuilder(name).SetDefaultValue(defaultValue).Build();
        }

        public IMIntegerString Integer(string name)
        {
            return IntegerBuilder(name).Build();
        }

        public IMIntegerString Integer(string name, string defaultValue)
        {
            return IntegerBuilder(name).SetDefaultValue(defaultValue).Build();
        }

        public IMIntegerString Integer(string name, int defaultValue)
        {
            return IntegerBuilder(name).SetDefaultValue(defaultValue).Build();
        }

        public IMIntegerString Integer(string name, decimal defaultValue)
        {
            return IntegerBuilder(name).SetDefaultValue(defaultValue).Build();
        }

        /// <summary>
        /// A null or empty handler class throws ArgumentException from the builder constructor.
        /// </summary>
        public IMCustomString CustomString(string name, string handlerClass)
        {
            return CustomBuilder(name, handlerClass).Build();
        }

        public string EncodeAsXml(IMNode metadata)
        {
            return EncodeAsXml(metadata, false);
        }

        /// <summary>
        /// Null metadata throws ArgumentException. Within the try, a non-MNode argument fails the
        /// cast, and that exception, like any serialisation error, is logged and turned into an
        /// empty-string result.
        /// </summary>
        public string EncodeAsXml(IMNode metadata, bool format)
        {
            if (metadata == null)
            {
                throw new ArgumentException("Null metadata.");
            }
            try
            {
                var metadataNode = ((MNode) metadata).ToMetadataObject();
                // A null conversion result also yields the empty string.
                if (metadataNode != null)
                {
                    var xDocument = new XDocument
                    {
                        Declaration = new XDeclaration("1.0", "utf-8", "yes")
                    };
                    // Mapping an empty prefix to an empty namespace stops XmlSerializer from
                    // adding its default xsi and xsd namespace declarations to the root element.
                    var ns = new XmlSerializerNamespaces();
                    ns.Add(string.Empty, string.Empty);
                    using (var writer = xDocument.CreateWriter())
                    {
                        // Serialising by the runtime type writes the concrete class, such as
                        // MetadataMessage for content.
                        var ser = new XmlSerializer(metadataNode.GetType());
                        ser.Serialize(writer, metadataNode, ns);
                    }
                    // XDocument.ToString omits the declaration, so the declaration is prepended on
                    // its own line.
                    return xDocument.Declaration + Environment.NewLine + xDocument;
                }
            }
            catch (Exception e)
            {
                LOG.Error(e, "Attempting to encode to xml failed: {0}", e.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Null or empty input throws ArgumentException. Order matters: field first, then record,
        /// then message. A field whose Type is none of the four handled values falls through to the
        /// record attempt. Returns null when no shape deserialises.
        /// </summary>
        public IMNode DecodeFromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                throw new ArgumentException("Null xml.");
            }
            // Malformed XML makes XDocument.Parse in TryDeserialise throw outside that method's
            // own catch, and any node-constructor error also lands here. Both are logged and
            // rethrown as MetadataViolationException quoting the XML.
            try
            {
                LOG.Info("Attempting to deserialise xml to metadata 'Field' type...");
                MetadataField metadataField;
                if ((metadataField = TryDeserialise<MetadataField>(xml)) != null)
                {
                    switch (metadataField.Type)
                    {
                        case MetadataDataType.CUSTOM_STRING:
                            return new MCustomString(metadataField, null);
                        case MetadataDataType.DECIMAL_STRING:
                            return new MDecimalString(metadataField, null);
                        case MetadataDataType.INTEGER_STRING:
                            return new MIntegerString(metadataField, null);
                        case MetadataDataType.STRING:
                            return new MString(metadataField, null);
                    }
                }
                LOG.Info("Attempting to deserialise xml to metadata 'Record' type...");
                MetadataRecord metadataRecord;
                if ((metadataRecord = TryDeserialise<MetadataRecord>(xml)) != null)
                {
                    return new MRecord(metadataRecord, null);
                }
                LOG.Info("Attempting to deserialise xml to metadata 'Message' type.");
                MetadataMessage metadataMessage;
                if ((metadataMessage = TryDeserialise<MetadataMessage>(xml)) != null)
                {
                    return new MContent(metadataMessage);
                }
            }
            catch (Exception)
            {
                var message = string.Format("Unable to decode xml '{0}'.", xml);
                LOG.Error(message);
                throw new MetadataViolationException(message);
            }
            return null;
        }

        /// <summary>
        /// Returns default(T), which is null for these classes, when XmlSerializer cannot read the
        /// document as T, for example when the root element does not match. That failure is only
        /// logged. XML parse errors are not caught here and propagate to the caller.
        /// </summary>
        private static T TryDeserialise<T>(string xml)
        {
            T deserialisedObject = default(T);
            using (var reader = XDocument.Parse(xml).CreateReader())
            {
                var ser = new XmlSerializer(typeof (T));
                try
                {
                    deserialisedObject = (T) ser.Deserialize(reader);
                }
                catch (Exception)
                {
                    LOG.Error("Unable to deserialise to type '{0}'.", typeof (T).Name);
                }
            }
            return deserialisedObject;
        }
    }
}
