using System.IO;
using EvteNex.ClientInterface.TopicDetails.Details.Info;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Serializes a sets request add topic request.
    /// </summary>
    /// <date>30 October 2012</date>
    /// <since>5.0</since>
    internal sealed class UpdateStreamAddTopicRequestSerializer : AbstractSerializer<UpdateStreamAddTopicRequest>
    {
        /// <summary>
        /// Topic specification serializer.
        /// </summary>
        private readonly TopicSpecificationSerializer specificationSerializer;

        /// <summary>
        /// Constraint serializer.
        /// </summary>
        private readonly UpdateConstraintSerializer constraintSerializer;

        /// <summary>
        /// Get a size estimate.
        /// </summary>
        /// <param name="value">value to get size estimate for</param>
        /// <returns>size estimate</returns>
        public static int GetSize(UpdateStreamAddTopicRequest value)
        {
            // A 4-byte allowance for the length plus Path.Length in chars. For example, "a/b"
            // gives 4 + 3 plus the specification and constraint sizes. Chars that encode to more
            // than one byte make this an estimate, not an exact size.
            return 4 // topic path length
                + value.Path.Length
                + TopicSpecificationSerializer.GetSize(value.Specification)
                + UpdateConstraintSerializer.GetSize(value.Constraint);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="specificationSerializer">specification serializer</param>
        /// <param name="constraintSerializer">constraint serializer</param>
        public UpdateStreamAddTopicRequestSerializer(TopicSpecificationSerializer specificationSerializer, UpdateConstraintSerializer constraintSerializer)
        {
            this.specificationSerializer = specificationSerializer ?? throw new System.ArgumentNullException("specificationSerializer");
            this.constraintSerializer = constraintSerializer ?? throw new System.ArgumentNullException("constraintSerializer");
        }

        /// <summary>
        /// Field order is path, specification, constraint; ReadUnchecked must read them back in the
        /// same order.
        /// </summary>
        public override void Write(Stream output, UpdateStreamAddTopicRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Path);
            specificationSerializer.Write(output, value.Specification);
            constraintSerializer.Write(output, value.Constraint);
        }

        protected override UpdateStreamAddTopicRequest ReadUnchecked(Stream input)
        {
            string topicPath = EncodedDataCodec.ReadString(input);
            var specification = specificationSerializer.Read(input);
            var constraint = constraintSerializer.Read(input);
            // Reading goes through the constructor again, so a null part that is read back still
            // throws.
            return new UpdateStreamAddTopicRequest(topicPath, specification, constraint);
        }
    }
}
