using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System;
using System.IO;

namespace EvteNex.ClientInterface.Topics.Control
{
    /// <summary>
    /// Content of a request for adding a topic.
    /// </summary>
    sealed internal class TopicAddRequest
    {
        /// <summary>
        /// Gets the path of the topic to be added.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Gets the specification of the topic to be created.
        /// </summary>
        public ITopicSpecification Specification { get; }

        /// <summary>
        /// Constructs a message representing a topic addition request.
        /// </summary>
        /// <param name="topicPath">Topic node path to be added.</param>
        /// <param name="topicSpecification">Specification of the topic to be created.</param>
        /// <exception cref="ArgumentNullException">If topicPath or topicSpecification is null.</exception>
        public TopicAddRequest(string topicPath, ITopicSpecification topicSpecification)
        {
            // Both values are required, because Equals, GetHashCode and the serializer use them
            // without further null checks.
            Path = topicPath ?? throw new ArgumentNullException(nameof(topicPath));
            Specification = topicSpecification ?? throw new ArgumentNullException(nameof(topicSpecification));
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Combines the same two fields that Equals compares.
            return HashCode.Combine(Path.GetHashCode(), Specification.GetHashCode());
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var other = obj as TopicAddRequest;

            return other != null
                && Path == other.Path
                && Specification.Equals(other.Specification);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("Path={0}, Specification={1}", Path, Specification);
        }
    }

    /// <summary>
    /// Content serializer for topic add requests.
    /// </summary>
    sealed internal class TopicAddRequestSerializer : AbstractSerializer<TopicAddRequest>
    {
        /// <summary>
        /// Serializer for the topic specification embedded in the topic add request.
        /// </summary>
        private readonly AbstractSerializer<ITopicSpecification> topicSpecificationSerializer;

        /// <summary>
        /// Constructs a topic add request serializer.
        /// </summary>
        /// <param name="topicSpecificationSerializer">The serializer for topic specifications.</param>
        /// <exception cref="ArgumentNullException">If topicSpecificationSerializer is null.</exception>
        public TopicAddRequestSerializer(AbstractSerializer<ITopicSpecification> topicSpecificationSerializer)
        {
            // The specification serializer is required, since Write and ReadUnchecked both call it
            // for every request.
            this.topicSpecificationSerializer = topicSpecificationSerializer
                ?? throw new ArgumentNullException(nameof(topicSpecificationSerializer));
        }

        /// <inheritdoc/>
        public override void Write(Stream output, TopicAddRequest value)
        {
            // Wire order is the path string, then the specification. ReadUnchecked reads them in
            // the same order, and changing one side alone would misalign the stream.
            EncodedDataCodec.WriteString(output, value.Path);
            topicSpecificationSerializer.Write(output, value.Specification);
        }

        /// <inheritdoc/>
        protected override TopicAddRequest ReadUnchecked(Stream input)
        {
            var path = EncodedDataCodec.ReadString(input);
            // The specification is read after the path, mirroring Write.
            var specification = topicSpecificationSerializer.Read(input);
            return new TopicAddRequest(path, specification);
        }
    }
}
