/*
 * Encodes topic details as an option byte: 0 for AbstractTopicDetails.NONE, or 1 followed by a
 * topic type byte and a body written by a type-specific sub-serializer. TopicDetailsSubSerializers
 * holds one table keyed by TopicType and a second keyed by raw type byte. Reading uses the
 * byte-keyed table only when the byte converts to TopicType.UNKNOWN, which lets details from older
 * servers be consumed. Write uses only the TopicType table, so legacy layouts are read but never
 * produced. An option other than 0 or 1, or a type with no sub-serializer, raises
 * InvalidDataException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Common;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TopicDetails
{
    internal sealed class TopicDetailsSerializer : AbstractSerializer<IInternalTopicDetails>
    {
        private readonly TopicDetailsSubSerializers subSerializers;

        public TopicDetailsSerializer(
            TopicPropertiesSerializer topicPropertiesSerializer,
            BooleanSerializer booleanSerializer)
        {
            subSerializers =
                new TopicDetailsSubSerializers(topicPropertiesSerializer, booleanSerializer);
        }

        public override void Write(Stream output, IInternalTopicDetails details)
        {
            // NONE is matched by reference, so only that shared instance is written as the single
            // 0 byte with nothing after it.
            if (details == AbstractTopicDetails.NONE)
            {
                EncodedDataCodec.WriteByte(output, 0);
                return;
            }

            // OPTION 1
            EncodedDataCodec.WriteByte(output, 1);

            var type = details.Type;
            var subSerializer = subSerializers.GetSubSerializer(type);
            // Types missing from the table, such as TopicType.UNKNOWN, reach this throw. The
            // option byte 1 is already in the stream when it happens.
            if (subSerializer == null)
            {
                throw new InvalidDataException(
                    $"Invalid topic type: {type}");
            }

            // Legacy support doesn't care about this but leaving it in
            // makes things easier in three years' time.
            EncodedDataCodec.WriteByte(output, TopicTypeConverter.ToByte(type));

            // The sub-serializer writes the rest of the body. The reader uses the type byte just
            // written to choose the matching sub-serializer.
            subSerializer.Write(output, details);
        }

        protected override IInternalTopicDetails ReadUnchecked(Stream input)
        {
            // Read the first byte of topic details as the options byte.
            var option = EncodedDataCodec.ReadByte(input);
            switch (option)
            {
                case 0:
                    // Option 0 is reserved to indicate that the
                    // topic is not available.
                    return AbstractTopicDetails.NONE;

                case 1:
                    // The raw byte is kept alongside the converted type, because an UNKNOWN result
                    // needs the original byte to find a legacy reader.
                    var typeByte = EncodedDataCodec.ReadByte(input);
                    var topicType = TopicTypeConverter.FromByte(typeByte);

                    // For example, a byte that converts to UNKNOWN and equals 3 selects the legacy
                    // reader registered for 3. An UNKNOWN byte other than 1, 3 or 4 finds no entry
                    // and throws below.
                    var subSerializer = topicType == TopicType.UNKNOWN
                        // Unknown means that it was not really a TopicType. This
                        // will happen if the details are from a legacy server.
                        ? subSerializers.GetLegacySubSerialiser(typeByte)
                        : subSerializers.GetSubSerializer(topicType);

                    if (subSerializer == null)
                    {
                        throw new InvalidDataException(
                            $"Invalid topic type: {topicType}={typeByte}");
                    }

                    // The as cast yields null rather than throwing if the sub-serializer returns
                    // something that is not IInternalTopicDetails.
                    return subSerializer.Read(input)
                        as IInternalTopicDetails;

                default:
                    throw new InvalidDataException(
                        $"Invalid topic details option {option}");
            }
        }
    }

    /// <summary>
    /// The sub-serializers for the various <see cref="ITopicDetails"/> implementations.
    /// </summary>
    internal sealed class TopicDetailsSubSerializers
    {
        /// <summary>
        /// Every sub-serializer shares the properties and boolean serializers passed in here.
        /// </summary>
        public TopicDetailsSubSerializers(
            TopicPropertiesSerializer topicPropertiesSerializer,
            BooleanSerializer booleanSerializer)
        {
            // Each universal type gets its own UniversalTopicDetailsSubSerializer, constructed
            // with that type so the details it reads carry it. ROUTING and SLAVE have dedicated
            // sub-serializers.
            serializers = new Dictionary<TopicType, ISerializer>
            {
                [TopicType.ROUTING] =
                    new RoutingTopicDetailsSubSerializer(
                        topicPropertiesSerializer, booleanSerializer),
                [TopicType.SLAVE] =
                    new SlaveTopicDetailsSubSerializer(
                        topicPropertiesSerializer, booleanSerializer),
                [TopicType.BINARY] =
                    new UniversalTopicDetailsSubSerializer(
                        TopicType.BINARY,
                        topicPropertiesSerializer, booleanSerializer),
                [TopicType.JSON] =
                    new UniversalTopicDetailsSubSerializer(
                        TopicType.JSON,
                        topicPropertiesSerializer, booleanSerializer),
                [TopicType.INT64] =
                    new UniversalTopicDetailsSubSerializer(
                        TopicType.INT64,
                        topicPropertiesSerializer, booleanSerializer),
                [TopicType.DOUBLE] =
                    new UniversalTopicDetailsSubSerializer(
                        TopicType.DOUBLE,
                        topicPropertiesSerializer, booleanSerializer),
                [TopicType.STRING] =
                    new UniversalTopicDetailsSubSerializer(
                        TopicType.STRING,
                        topicPropertiesSerializer, booleanSerializer),
                [TopicType.RECORD_V2] =
                    new UniversalTopicDetailsSubSerializer(
                        TopicType.RECORD_V2,
                        topicPropertiesSerializer, booleanSerializer),
                [TopicType.TIME_SERIES] =
                    new UniversalTopicDetailsSubSerializer(
                        TopicType.TIME_SERIES,
                        topicPropertiesSerializer, booleanSerializer),
            };

            // Legacy readers are keyed by the raw bytes 1, 3 and 4. They only consume the old
            // layout and return UnknownTopicDetails, and how much they skip depends on the byte.
            legacySerializers = new Dictionary<byte, ISerializer>
            {
                [1] = new UnknownTopicDetailsSubSerializer(
                    1,
                    topicPropertiesSerializer,
                    booleanSerializer),
                [3] = new UnknownTopicDetailsSubSerializer(
                    3,
                    topicPropertiesSerializer,
                    booleanSerializer),
                [4] = new UnknownTopicDetailsSubSerializer(
                    4,
                    topicPropertiesSerializer,
                    booleanSerializer),
                // We don't need to have one for TopicType.RECORD (2).
            };
        }

        /// <summary>
        /// Returns null instead of throwing for a missing type, so callers can report the offending
        /// type in their own exception.
        /// </summary>
        public ISerializer GetSubSerializer(TopicType type)
        {
            return serializers.TryGetValue(
                type,
                out var subSerializer)
                    ? subSerializer
                    : null;
        }

        /// <summary>
        /// Returns null for a byte with no entry, for the same reason as GetSubSerializer.
        /// </summary>
        public ISerializer GetLegacySubSerialiser(byte typeByte)
        {
            return legacySerializers.TryGetValue(
                    typeByte,
                    out var subSerializer)
                        ? subSerializer
                        : null;
        }

        private readonly Dictionary<TopicType, ISerializer> serializers;

        private readonly Dictionary<byte, ISerializer> legacySerializers;
    }
}
