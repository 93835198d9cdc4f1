using System;

namespace EvteNex.ClientInterface.Conversation
{
    /// <summary>
    /// Thrown when the supply of conversation IDs in a session have been exhausted.
    /// </summary>
    internal sealed class ConversationIdsExhaustedException : Exception
    {
        /// <summary>
        /// Creates a new exception.
        /// </summary>
        public ConversationIdsExhaustedException() : base("The conversations identifiers have been exhausted.")
        {
        }
    }
}
