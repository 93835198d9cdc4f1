using System;

using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Represents a request to update a topic using a delta.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    sealed class UpdateTopicDeltaRequest : IRequest
    {
        /// <summary>
        /// The topic path.
        /// </summary>
        public string TopicPath { get; private set; }

        /// <summary>
        /// The delta value.
        /// </summary>
        public IInternalBytes Delta { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="delta">The delta value.</param>
        public UpdateTopicDeltaRequest(string topicPath,
                                       IInternalBytes delta)
        {
            // Both fields are required, so that the hashing and equality code can dereference them
            // freely.
            TopicPath = topicPath
                        ?? throw new ArgumentNullException(nameof(topicPath));

            Delta = delta
                    ?? throw new ArgumentNullException(nameof(delta));
        }

        /// <see cref="IRequest.GetSize"/>
        public int GetSize()
        {
            // The size estimate lives in the serializer, next to the layout it describes.
            return UpdateTopicDeltaRequestSerializer.GetSize(this);
        }

        /// <see cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            // This hashes exactly the fields that Equals compares.
            return HashCode.Combine(
                TopicPath.GetHashCode(),
                Delta.GetHashCode()
            );
        }

        /// <see cref="object.Equals"/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, this))
            {
                return true;
            }
            if (!(obj is UpdateTopicDeltaRequest op))
            {
                return false;
            }
            return TopicPath == op.TopicPath
                   && Delta.Equals(op.Delta);
        }

        /// <see cref="object.ToString"/>
        public override string ToString()
        {
            // Only the size of the delta is printed, not its bytes.
            return $"{nameof(UpdateTopicDeltaRequest)}[{TopicPath}, {Delta.Length} bytes]";
        }
    }
}
