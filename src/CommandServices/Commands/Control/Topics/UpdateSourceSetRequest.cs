/*
 * Carries a full value to set on a topic within a conversation: the conversation identifier, topic
 * path and value bytes, none of which may be null. The size reported to the request layer comes
 * from the matching serializer. Equals, GetHashCode and ToString all work from these three values.
 */
using System;

using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Represents a request to update a topic.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    sealed class UpdateSourceSetRequest : IRequest
    {
        /// <summary>
        /// The conversation identifier.
        /// </summary>
        public ConversationId ConversationId { get; }

        /// <summary>
        /// The topic path.
        /// </summary>
        public string TopicPath { get; }

        /// <summary>
        /// The topic value.
        /// </summary>
        public IInternalBytes Value { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversationId">The conversation identifier.</param>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="value">The topic value.</param>
        public UpdateSourceSetRequest(ConversationId conversationId,
                                      string topicPath,
                                      IInternalBytes value)
        {
            // Null checks run in declaration order, so when several arguments are null the
            // exception names the conversation identifier first.
            ConversationId = conversationId
                             ?? throw new ArgumentNullException(nameof(conversationId));

            TopicPath = topicPath
                        ?? throw new ArgumentNullException(nameof(topicPath));

            Value = value
                    ?? throw new ArgumentNullException(nameof(value));
        }

        /// <see cref="IRequest.GetSize"/>
        public int GetSize()
        {
            // Size is the conversation id size, plus a fixed 8, plus the path length in
            // characters, plus the value's bytes. A path "a/b" with a 10-byte value gives the id
            // size plus 21, whereas the delta form's serializer adds 12 instead of 8.
            return UpdateSourceSetRequestSerializer.GetSize(this);
        }

        /// <see cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            // Combines the same three values that Equals compares, so equal requests get equal
            // hashes.
            return HashCode.Combine(
                ConversationId.GetHashCode(),
                TopicPath.GetHashCode(),
                Value.GetHashCode()
            );
        }

        /// <see cref="object.Equals"/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, this))
            {
                return true;
            }
            if (!(obj is UpdateSourceSetRequest op))
            {
                return false;
            }
            return ConversationId.Equals(op.ConversationId)
                   && TopicPath == op.TopicPath
                   && Value.Equals(op.Value);
        }

        /// <see cref="object.ToString"/>
        public override string ToString()
        {
            // Prints the value's byte count, not its contents.
            return $"{nameof(UpdateSourceSetRequest)}[{ConversationId}, {TopicPath}, {Value.Length} bytes]";
        }
    }
}
