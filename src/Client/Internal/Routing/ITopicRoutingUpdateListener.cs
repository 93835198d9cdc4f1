using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Types;
namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// A routing protocol between a low level router layer and a higher level feature
    /// interface which provides updates.
    /// </summary>
    internal interface ITopicRoutingUpdateListener
    {
        /// <summary>
        /// Invoked to convey a change in subscription state.
        /// </summary>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="content">The content.</param>
        /// <param name="context">The context.</param>
        void OnUpdateReceived(string topicPath, IContent content, IUpdateContext context);
    }
}
