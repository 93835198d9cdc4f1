/*
 * Adapts an IMetadataFactory to the codec interface. Encode casts the object to IMNode and hands
 * it to the factory's XML encoder. Decode passes the XML straight to the factory's decoder.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using NLog;
using EvteNex.ClientInterface.Client.Content.Xml;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [SuppressMessage("ReSharper", "LocalizableElement")]
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    public class MetadataCodec : IMetadataCodec
    {
        private readonly IMetadataFactory theMetadataFactory;

        public MetadataCodec(IMetadataFactory metadataFactory)
        {
            theMetadataFactory = metadataFactory;
        }

        /// <summary>
        /// A non-IMNode argument throws InvalidCastException. Null passes the cast and reaches the
        /// factory.
        /// </summary>
        public string Encode(object metadata)
        {
            return theMetadataFactory.EncodeAsXml((IMNode) metadata);
        }

        public object Decode(string xml)
        {
            return theMetadataFactory.DecodeFromXml(xml);
        }
    }
}
