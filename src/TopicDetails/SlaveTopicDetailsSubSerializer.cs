/*
 * Encodes and decodes slave topic details through the generic sub-serializer's hooks, adding the
 * master topic path as one string after the common attributes. Basic reads reuse one lazily built
 * instance; other reads create new details.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialization.Common;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// A serializer for slave topic details.
    /// </summary>
    internal sealed class SlaveTopicDetailsSubSerializer : AbstractTopicDetailsSubSerializer<ISlaveTopicDetails>
    {
    	/// <summary>
    	/// Basic details for the slave topic.
		/// </summary>
		private static readonly Lazy<ISlaveTopicDetails> BASIC_DETAILS = new Lazy<ISlaveTopicDetails>(() => new SlaveTopicDetails(null));

        /// <see cref="AbstractTopicDetailsSubSerializer{T}(TopicPropertiesSerializer,BooleanSerializer)" />
        public SlaveTopicDetailsSubSerializer(
            TopicPropertiesSerializer topicPropertiesSerializer,
            BooleanSerializer booleanSerializer)
            : base(topicPropertiesSerializer, booleanSerializer)
        {
        }


        /// <see cref="AbstractTopicDetailsSubSerializer{T}.WriteAdditionalAttributes(Stream, ITopicDetailsAttributes)" />
        protected override void WriteAdditionalAttributes(Stream output, ITopicDetailsAttributes attributes)
        {
            // The cast assumes full-level attributes implementing the slave interface; the master
            // path follows the properties.
            EncodedDataCodec.WriteString(output, ((ISlaveTopicDetailsAttributes)attributes).MasterTopic);
        }


        /// <see cref="AbstractTopicDetailsSubSerializer{T}.BasicDetails" />
        protected override ISlaveTopicDetails BasicDetails()
        {
            // Every basic read returns this same instance, built on first use with null
            // attributes.
            return BASIC_DETAILS.Value;
        }


        /// <see cref="AbstractTopicDetailsSubSerializer{T}.CreateDetails" />
        protected override ISlaveTopicDetails CreateDetails(ITopicDetailsAttributes attributes)
        {
            // Null attributes yield BASIC level; otherwise they are wrapped at FULL level.
            return new SlaveTopicDetails(attributes);
        }


        /// <see cref="AbstractTopicDetailsSubSerializer{T}.ReadAttributes(Stream, BaseAttributes)" />
        protected override ITopicDetailsAttributes ReadAttributes(Stream input, BaseAttributes baseAttributes)
        {
            // Must consume exactly the string WriteAdditionalAttributes wrote.
            var master = EncodedDataCodec.ReadString(input);
            // A null or empty master path makes this constructor throw ArgumentException.
            return new SlaveTopicDetailsAttributes(baseAttributes, master);
        }
    }
}
