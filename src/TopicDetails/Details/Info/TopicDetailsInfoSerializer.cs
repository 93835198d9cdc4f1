/*
 * Writes a TopicDetailsInfo as its topic id, then its path, then its details through the supplied
 * TopicDetailsSerializer, and reads them back in the same order. Write and ReadUnchecked must keep
 * the same field order, because the stream has no markers between fields.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TopicDetails.Details.Info
{
    internal sealed class TopicDetailsInfoSerializer : AbstractSerializer<TopicDetailsInfo>
    {
        public TopicDetailsInfoSerializer(
            TopicDetailsSerializer topicDetailsSerializer)
        {
            this.topicDetailsSerializer = topicDetailsSerializer;
        }

        public override void Write(Stream output, TopicDetailsInfo topicInfo)
        {
            EncodedDataCodec.WriteInt32(output, topicInfo.TopicId);
            EncodedDataCodec.WriteString(output, topicInfo.Path);
            // Details may be AbstractTopicDetails.NONE, which the details serializer encodes as a
            // single zero byte.
            topicDetailsSerializer.Write(output, topicInfo.Details);
        }

        protected override TopicDetailsInfo ReadUnchecked(Stream input)
        {
            var topicId = EncodedDataCodec.ReadInt32(input);
            var path = EncodedDataCodec.ReadString(input);
            var details = topicDetailsSerializer.Read(input);
            return new TopicDetailsInfo(topicId, path, details);
        }

        private readonly TopicDetailsSerializer topicDetailsSerializer;
    }
}
