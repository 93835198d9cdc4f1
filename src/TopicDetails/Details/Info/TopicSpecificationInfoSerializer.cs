/*
 * Converts TopicSpecificationInfo to and from a stream. The id and path use EncodedDataCodec. The
 * specification is handled by the TopicSpecificationSerializer supplied to the constructor.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TopicDetails.Details.Info;

internal sealed class TopicSpecificationInfoSerializer : AbstractSerializer<TopicSpecificationInfo> {
    private readonly TopicSpecificationSerializer specification_serializer;

    public TopicSpecificationInfoSerializer(TopicSpecificationSerializer specificationSerializer) {
        specification_serializer = specificationSerializer;
    }

    /// <summary>
    /// Fields are read in the same order that Write emits them: id, path, then specification.
    /// Changing either order breaks the other side.
    /// </summary>
    protected override TopicSpecificationInfo ReadUnchecked(Stream input) {
        var topicId = EncodedDataCodec.ReadInt32(input);
        var topicPath = EncodedDataCodec.ReadString(input);
        // Read is used here instead of ReadUnchecked, which is protected on the other serializer.
        var specification = specification_serializer.Read(input);
        return new TopicSpecificationInfo(topicId, topicPath, specification);
    }

    public override void Write(Stream output, TopicSpecificationInfo value) {
        EncodedDataCodec.WriteInt32(output, value.TopicId);
        EncodedDataCodec.WriteString(output, value.TopicPath);
        specification_serializer.Write(output, value.Specification);
    }
}
