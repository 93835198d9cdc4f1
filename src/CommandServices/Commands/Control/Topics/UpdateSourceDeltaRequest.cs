/*
 * Carries a delta update for a topic within a conversation: the conversation identifier, topic
 * path and delta bytes, none of which may be null. Its serialized size comes from the matching
 * serializer. Equality, hashing and text output use the same three values.
 */
using System;

using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Represents a request to update a topic using a delta.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    sealed class UpdateSourceDeltaRequest : IRequest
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
        /// The delta value.
        /// </summary>
        public IInternalBytes Delta { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversationId">The conversation identifier.</param>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="delta">The delta value.</param>
        public UpdateSourceDeltaRequest(ConversationId conversationId,
                                        string topicPath,
                                        IInternalBytes delta)
        {
            // Each argument is checked as it is assigned, so a null throws ArgumentNullException
            // naming that parameter and no partly built request is returned.
            ConversationId = conversationId
                             ?? throw new ArgumentNullException(nameof(conversationId));

            TopicPath = topicPath
                        ?? throw new ArgumentNullException(nameof(topicPath));

            Delta = delta
                    ?? throw new ArgumentNullException(nameof(delta));
        }

        /// <see cref="IRequest.GetSize"/>
        public int GetSize()
        {
            // Returns the serializer's estimate: conversation id size, plus a fixed 12, plus the
            // path length in characters, plus the delta length. For path "a/b" and a 10-byte
            // delta, that is the id size plus 25.
            return UpdateSourceDeltaRequestSerializer.GetSize(this);
        }

        /// <see cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            return HashCode.Combine(
                ConversationId.GetHashCode(),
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
            // Only another UpdateSourceDeltaRequest can be equal; a null argument also fails here.
            if (!(obj is UpdateSourceDeltaRequest op))
            {
                return false;
            }
            return ConversationId.Equals(op.ConversationId)
                   && TopicPath == op.TopicPath
                   && Delta.Equals(op.Delta);
        }

        /// <see cref="object.ToString"/>
        public override string ToString()
        {
            // Shows the delta's length, not its bytes.
            return $"{nameof(UpdateSourceDeltaRequest)}[{ConversationId}, {TopicPath}, {Delta.Length} bytes]";
        }
    }
}
