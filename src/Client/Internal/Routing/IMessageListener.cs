using System;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// A routing protocol between a low level router layer and a higher level feature
    /// interface which provides subscriptions.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal interface IMessageListener
    {
        /// <summary>
        /// Invoked by the router to pass a new message to the subscriptions layer. This provides an opportunity for
        /// an intervening layer to well intercept a message, but it will normally simply pass it to subscription
        /// handlers.
        /// </summary>
        /// <param name="session">The session by which the message has been received.</param>
        /// <param name="path">The topic path.</param>
        /// <param name="content">The content.</param>
        /// <param name="context">The context.</param>
        /// <returns><tt>True</tt> if such a handler has been found and invoked; in this
        /// case the message has been 'seen'. If <tt>false</tt> is returned, the caller should
        /// forward the message to a topic tree handler, if present and available.</returns>
        bool OnMessageReceived(IInternalSession session, string path, IContent content, IReceiveContext context);
    }
}
