using System;

namespace EvteNex.ClientInterface.Conversation
{
    /// <summary>
    ///     Handles the responses of a conversation.
    /// </summary>
    internal interface IResponseHandler
    {
        /// <summary>
        ///     Called when the conversation is opened.
        /// </summary>
        /// <param name="id">The conversation id.</param>
        void OnOpen(ConversationId id);

        /// <summary>
        ///     Called when a response is received.
        /// </summary>
        /// <param name="id">The conversation id.</param>
        /// <param name="response">The response.</param>
        /// <returns>The result of handling the response.</returns>
        ResponseResult OnResponse(ConversationId id, object response);

        /// <summary>
        ///     Called when the conversation is discarded.
        /// </summary>
        /// <param name="id">The conversation id.</param>
        /// <param name="reason">The reason.</param>
        void OnDiscard(ConversationId id, Exception reason);
    }
}
