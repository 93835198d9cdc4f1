/*
 * Base for schema serialisers whose schema is a metadata node encoded as an XML string. The
 * subclass supplies a default metadata value and a schema factory. The default is written as an
 * empty string, and an empty string read back becomes the default again, so default schemas never
 * go through XML.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Content.Metadata;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    /// <summary>
    /// Topic schema serialiser.
    /// </summary>
    /// <typeparam name="TSchema">Supported schema type.</typeparam>
    /// <typeparam name="TMetaData">Schema metadata type.</typeparam>
    internal abstract class TopicSchemaWithMetadataSerialiser<TSchema, TMetaData> : AbstractSerialiser<TSchema>
        where TSchema : TopicSchemaWithMetadata<TMetaData>
        where TMetaData : IMNode
    {
        private readonly IMetadataFactory metadataFactory;

        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="metadataFactory">Metadata factory.</param>
        protected TopicSchemaWithMetadataSerialiser(IMetadataFactory metadataFactory)
        {
            this.metadataFactory = metadataFactory;
        }

        protected override TSchema ReadUnchecked(Stream input)
        {
            // Null and empty are treated alike, and either yields a schema built on
            // DefaultMetadata.
            string metadataXml = EncodedDataCodec.ReadString(input);
            if (string.IsNullOrEmpty(metadataXml))
            {
                return CreateSchema(DefaultMetadata);
            }

            // Any other string is decoded through the metadata factory, and the resulting node is
            // passed unchanged to the subclass's CreateSchema.
            var metadata = metadataFactory.DecodeFromXml(metadataXml);
            return CreateSchema(metadata);
        }

        public override void Write(Stream output, TSchema value)
        {
            var metadata = value.MetadataObject;

            // Equals decides rather than reference identity, so metadata that equals the default
            // but is a different object is still written as the empty marker.
            if (DefaultMetadata.Equals(metadata))
            {
                EncodedDataCodec.WriteString(output, string.Empty);
                return;
            }

            // Non-default metadata is written as its XML text, which ReadUnchecked decodes back
            // through the same factory.
            string metadataXml = metadataFactory.EncodeAsXml(metadata);
            EncodedDataCodec.WriteString(output, metadataXml);
        }

        /// <summary>
        /// Create instance of schema.
        /// </summary>
        /// <param name="metadata">Schema metadata.</param>
        /// <returns>New instance.</returns>
        protected abstract TSchema CreateSchema(IMNode metadata);

        /// <summary>
        /// Default metadata instance.
        /// </summary>
        protected abstract TMetaData DefaultMetadata { get; }
    }
}
