using System;

namespace EvteNex.ClientInterface.Conversation
{
    /// <summary>
    ///     A set of open conversations.
    /// </summary>
    internal interface IConversationSet
    {
        /// <summary>
        ///     Gets the number of open conversations.
        /// </summary>
        int Size { get; }

        /// <summary>
        ///     Opens a new conversation.
        /// </summary>
        /// <param name="responseHandler">The handler for the responses.</param>
        /// <returns>The id of the new conversation.</returns>
        ConversationId NewConversation(IResponseHandler responseHandler);

        /// <summary>
        ///     Passes a response to a conversation.
        /// </summary>
        /// <param name="cid">The conversation id.</param>
        /// <param name="response">The response.</param>
        void Respond(ConversationId cid, object response);

        /// <summary>
        ///     Passes a response to a conversation if it is present.
        /// </summary>
        /// <param name="conversationId">The conversation id.</param>
        /// <param name="response">The response.</param>
        void RespondIfPresent(ConversationId conversationId, object response);

        /// <summary>
        ///     Discards a conversation.
        /// </summary>
        /// <param name="cid">The conversation id.</param>
        /// <param name="reason">The reason.</param>
        void Discard(ConversationId cid, Exception reason);

        /// <summary>
        ///     Discards all conversations.
        /// </summary>
        /// <param name="reason">The reason.</param>
        void DiscardAll(Exception reason);
    }
}
