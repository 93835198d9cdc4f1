using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// A routing protocol between a low level router layer and a higher level feature
    /// interface which provides fetch operations.
    /// </summary>
    internal interface IFetchReplyListener
    {
        /// <summary>
        /// Invoked by the router to pass a new fetch reply to the subscriptions layer.
        /// </summary>
        /// <param name="topic">The topic for which this applies.</param>
        /// <param name="cid">The conversation id allocated for this callback.</param>
        /// <param name="content">The content.</param> 
        void OnFetchReply(ITopicPathSelector topic, ConversationId cid, IContent content);
    }
}
