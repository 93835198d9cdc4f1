/*
 * Encodes and decodes routing topic details by filling the hooks of the generic topic details
 * sub-serializer: after the common attributes, the handler name travels as one string. Basic
 * details come from one shared, lazily built instance, while other reads build new details.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicDetails.Details;
using EvteNex.DiffusionCore.Serialization.Common;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// A serializer for routing topic details.
    /// </summary>
    internal sealed class RoutingTopicDetailsSubSerializer : AbstractTopicDetailsSubSerializer<IRoutingTopicDetails>
    {
    	/// <summary>
    	/// Basic details for the routing topic.
    	/// </summary>
    	private static readonly Lazy<IRoutingTopicDetails> BASIC_DETAILS = new Lazy<IRoutingTopicDetails>(() => new RoutingTopicDetails(null));

        /// <see cref="AbstractTopicDetailsSubSerializer{T}(TopicPropertiesSerializer,BooleanSerializer)" />
        public RoutingTopicDetailsSubSerializer(
            TopicPropertiesSerializer topicPropertiesSerializer,
            BooleanSerializer booleanSerializer)
            : base(topicPropertiesSerializer, booleanSerializer)
        {
        }


        /// <see cref="AbstractTopicDetailsSubSerializer{T}.WriteAdditionalAttributes(Stream, ITopicDetailsAttributes)" />
        protected override void WriteAdditionalAttributes(Stream output, ITopicDetailsAttributes attributes)
        {
            // The cast assumes full-level attributes implementing the routing interface; the
            // handler follows the properties, matching the read order below.
            EncodedDataCodec.WriteString(output, ((IRoutingTopicDetailsAttributes)attributes).Handler);
        }


        /// <see cref="AbstractTopicDetailsSubSerializer{T}.BasicDetails" />
        protected override IRoutingTopicDetails BasicDetails()
        {
            // Every basic read returns this same instance, built on first use with null
            // attributes.
            return BASIC_DETAILS.Value;
        }


        /// <see cref="AbstractTopicDetailsSubSerializer{T}.CreateDetails" />
        protected override IRoutingTopicDetails CreateDetails(ITopicDetailsAttributes attributes)
        {
            // Null attributes, from the "no attributes" option, yield BASIC level; otherwise the
            // attributes are wrapped at FULL level.
            return new RoutingTopicDetails(attributes);
        }


        /// <see cref="AbstractTopicDetailsSubSerializer{T}.ReadAttributes(Stream, BaseAttributes)" />
        protected override ITopicDetailsAttributes ReadAttributes(Stream input, BaseAttributes baseAttributes)
        {
            // Must consume exactly the string WriteAdditionalAttributes wrote.
            var handler = EncodedDataCodec.ReadString(input);
            // A null handler makes this constructor throw ArgumentNullException.
            return new RoutingTopicDetailsAttributes(baseAttributes, handler);
        }
    }
}
