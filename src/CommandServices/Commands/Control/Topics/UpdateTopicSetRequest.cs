using System;

using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Represents a request to update a topic.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    sealed class UpdateTopicSetRequest : IRequest
    {
        /// <summary>
        /// The topic path.
        /// </summary>
        public string TopicPath { get; }

        /// <summary>
        /// The topic value.
        /// </summary>
        public IInternalBytes Value { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="value">The topic value.</param>
        public UpdateTopicSetRequest(string topicPath,
                                     IInternalBytes value)
        {
            // Null is rejected for both fields, which Equals and GetHashCode depend on.
            TopicPath = topicPath
                        ?? throw new ArgumentNullException(nameof(topicPath));

            Value = value
                    ?? throw new ArgumentNullException(nameof(value));
        }

        /// <see cref="IRequest.GetSize"/>
        public int GetSize()
        {
            // The size estimate is taken from the serializer layout.
            return UpdateTopicSetRequestSerializer.GetSize(this);
        }

        /// <see cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            // This hashes the same two fields that Equals compares.
            return HashCode.Combine(TopicPath.GetHashCode(), Value.GetHashCode());
        }

        /// <see cref="object.Equals"/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, this))
            {
                return true;
            }
            if (!(obj is UpdateTopicSetRequest op))
            {
                return false;
            }
            // The order of comparison does not change the result, only which check can
            // short-circuit first.
            return Value.Equals(op.Value)
                   && TopicPath == op.TopicPath;
        }

        /// <see cref="object.ToString"/>
        public override string ToString()
        {
            // The value is summarised by its length only.
            return $"{nameof(UpdateTopicSetRequest)}[{TopicPath}, {Value.Length} bytes]";
        }
    }
}
