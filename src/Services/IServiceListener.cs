using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// Receives the requests for one service provided by the client.
    /// </summary>
    internal interface IServiceListener
    {
        /// <summary>
        /// Handles a request.
        /// </summary>
        /// <param name="source">The session that received the request.</param>
        /// <param name="cid">The conversation id of the request.</param>
        /// <param name="inputStream">The stream positioned at the request body.</param>
        void OnMessage(IInternalSession source, ConversationId cid, Stream inputStream);
    }
}
