using System;
using System.IO;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// A request to add a topic.
    /// </summary>
    internal sealed class TopicAddRequest
    {
        /// <summary>
        /// The path for the new topic.
        /// </summary>
        public string Path { get; }
        
        /// <summary>
        /// The specification of the topic.
        /// </summary>
        public ITopicSpecification Specification { get; }
        
        /// <summary>
        /// Initializes a new instance of <see cref="TopicAddRequest"/>.
        /// </summary>
        /// <param name="topicPath">
        /// The path for the new topic.
        /// </param>
        /// <param name="topicSpecification">
        /// The specification to create the new topic.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// The topic path or topic specification is null.
        /// </exception>
        public TopicAddRequest(string topicPath, ITopicSpecification topicSpecification)
        {
            // Null checks keep both properties non-null, which Equals and GetHashCode rely on
            // without further checks.
            this.Path = topicPath ?? throw new ArgumentNullException(nameof(topicPath));
            this.Specification = topicSpecification ?? throw new ArgumentNullException(nameof(topicSpecification));
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // No seed value is passed here, unlike the other request types; hash still covers the
            // same two fields as Equals.
            return HashCode.Calculate<object>(this.Path, this.Specification);
        }

        /// <inheritdoc />
        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The pattern match rejects null and other types before the fields are compared.
            return obj is TopicAddRequest request &&
                   this.Path == request.Path &&
                   this.Specification.Equals(request.Specification);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"Topic Add : {Path} [{Specification}]";
        }
    }

    /// <summary>
    /// Serialiser for <see cref="TopicAddRequest"/> that sent from server to client to 
    /// request that a topic is added.
    /// </summary>
    internal sealed class TopicAddRequestSerialiser
        : AbstractSerialiser<TopicAddRequest>
    {
        /// <summary>
        /// The <see cref="ITopicSpecification"/> serialiser.
        /// </summary>
        private readonly AbstractSerialiser<ITopicSpecification> topicSpecificationSerialiser;

        /// <summary>
        /// Initializes a new instance of <see cref="TopicAddRequestSerialiser"/>.
        /// </summary>
        /// <param name="topicSpecificationSerialiser">
        /// The specification serialiser.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// The topic specification serialiser is null.
        /// </exception>
        public TopicAddRequestSerialiser(AbstractSerialiser<ITopicSpecification> topicSpecificationSerialiser)
        {
            // Checked at construction because both Write and ReadUnchecked use it unconditionally.
            this.topicSpecificationSerialiser = topicSpecificationSerialiser ?? 
                    throw new ArgumentNullException(nameof(topicSpecificationSerialiser));
        }

        #region IPushSerialiser implementation

        /// <inheritdoc />
        public override void Write(Stream output, TopicAddRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Path);
            topicSpecificationSerialiser.Write(output, value.Specification);
        }

        /// <inheritdoc />
        protected override TopicAddRequest ReadUnchecked(Stream input)
        {
            // C# evaluates arguments left to right, so the path is read before the specification,
            // matching Write.
            return new TopicAddRequest(EncodedDataCodec.ReadString(input), topicSpecificationSerialiser.Read(input));
        }
        #endregion
    }
}
