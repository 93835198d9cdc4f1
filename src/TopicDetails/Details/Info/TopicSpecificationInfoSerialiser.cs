/*
 * Serialises a topic specification entry as a 32-bit topic id, the topic path string and the
 * specification written by the injected TopicSpecificationSerialiser. ReadUnchecked consumes the
 * fields in that same order.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TopicDetails.Details.Info
{
    /// <summary>
    ///     Serialiser for the TopicSpecificationInfo object type.
    /// </summary>
    internal sealed class TopicSpecificationInfoSerialiser : AbstractSerialiser<TopicSpecificationInfo>
    {
        /// <summary>
        /// Handles only the nested specification; the id and path are encoded here directly with
        /// EncodedDataCodec.
        /// </summary>
        private readonly TopicSpecificationSerialiser specification_serialiser;

        /// <summary>
        ///     Prepare the serialiser instance ready for use.
        /// </summary>
        ///
        /// <param name="specificationSerialiser">The topic specification serialiser to use.</param>
        public TopicSpecificationInfoSerialiser(TopicSpecificationSerialiser specificationSerialiser)
        {
            specification_serialiser = specificationSerialiser;
        }

        protected override TopicSpecificationInfo ReadUnchecked(Stream input)
        {
            // Each field is read into a local in wire order: id, then path, then specification.
            // This order must match Write, or later fields are read from the wrong bytes.
            int topicId = EncodedDataCodec.ReadInt32(input);
            string path = EncodedDataCodec.ReadString(input);
            ITopicSpecification specification = specification_serialiser.Read(input);
            return new TopicSpecificationInfo(topicId, path, specification);
        }

        public override void Write(Stream output, TopicSpecificationInfo value)
        {
            EncodedDataCodec.WriteInt32(output, value.TopicId);
            EncodedDataCodec.WriteString(output, value.TopicPath);
            specification_serialiser.Write(output, value.Specification);
        }
    }
}
