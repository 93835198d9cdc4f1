using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// The factory used to create the conversation set for a client session.
    /// </summary>
    internal sealed class SessionConversationSetFactory
    {
        /// <summary>
        /// The conversation ID generator shared by the created conversation sets.
        /// </summary>
        private readonly ConversationIdGenerator idGenerator;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="idGenerator">The conversation ID generator.</param>
        public SessionConversationSetFactory(ConversationIdGenerator idGenerator)
        {
            this.idGenerator = idGenerator;
        }

        /// <summary>
        /// Factory for the conversation set.
        /// </summary>
        /// <returns>a new <see cref="IConversationSet"/> for a session.</returns>
        public IConversationSet NewConversationSet()
        {
            // Each call returns a new conversation set, but all of them share the one ID generator
            // given to the constructor.
            return new ConversationSet(idGenerator);
        }
    }
}
