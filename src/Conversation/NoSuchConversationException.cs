using System;

namespace EvteNex.ClientInterface.Conversation
{
    /// <summary>
    /// Thrown when no active conversation exists for a given identifier.
    /// </summary>
    internal sealed class NoSuchConversationException : Exception
    {
        /// <summary>
        /// Creates a new exception.
        /// </summary>
        /// <param name="cid">The ID of the unknown conversation.</param>
        public NoSuchConversationException(ConversationId cid)
            : base(string.Format("Unknown conversation {0}", cid))
        {
        }
    }
}
