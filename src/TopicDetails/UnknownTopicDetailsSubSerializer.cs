/*
 * Consumes legacy topic details for the raw type bytes 1, 3 and 4 and returns one shared
 * UnknownTopicDetails, discarding whatever it reads. ReadSchema and ReadAttributes only skip the
 * strings whose presence depends on the type byte, which keeps the stream aligned for what
 * follows.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialization.Common;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TopicDetails
{
    internal sealed class UnknownTopicDetailsSubSerializer : AbstractTopicDetailsSubSerializer<ITopicDetails>
    {
        /// <summary>
        /// Lazy creates the instance on first use, and all serializers of this class share it.
        /// </summary>
        private static readonly Lazy<ITopicDetails> BASIC_DETAILS =
            new Lazy<ITopicDetails>(() => new UnknownTopicDetails());

        private readonly byte topicType;

        public UnknownTopicDetailsSubSerializer(
            byte topicType,
            TopicPropertiesSerializer topicPropertiesSerializer,
            BooleanSerializer booleanSerializer)
            : base(topicPropertiesSerializer, booleanSerializer)
        {
            this.topicType = topicType;
        }

        protected override void ReadSchema(Stream input)
        {
            // Bytes 3 and 4 carry one schema string and byte 1 carries none. The string is read
            // and then dropped.
            if (topicType == 3 || topicType == 4)
            {
                EncodedDataCodec.ReadString(input);
            }
        }

        protected override ITopicDetails BasicDetails()
        {
            return BASIC_DETAILS.Value;
        }

        protected override ITopicDetails CreateDetails(ITopicDetailsAttributes attributes)
        {
            return BASIC_DETAILS.Value;
        }

        protected override ITopicDetailsAttributes ReadAttributes(
            Stream input, BaseAttributes baseAttributes)
        {
            // Byte 4 carries one more string among its attributes, which is read and dropped.
            // Returning null is harmless because CreateDetails ignores its argument.
            if (topicType == 4)
            {
                EncodedDataCodec.ReadString(input);
            }

            return null;
        }
    }
}
