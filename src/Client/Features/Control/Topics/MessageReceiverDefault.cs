namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using Callbacks;
    using Content;
    using Session;
    using Types;
    using System;
    using NLog;

    /// <summary>
    /// Receives messages on topics.
    /// @deprecated Since 4.1.0 Messaging API is replaced with Messaging and Session Control Service support which allows a client
    ///             to register a handler for a session filter. All existing code using this API should therefore be converted to
    ///             use the newer Service API or adapted to your security implementation.
    ///             See Diffusion.Features.Control.Clients.RegisterServiceHandler for more information.
    /// </summary>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public class MessageReceiverDefault : IMessageHandler
    {
        /// <summary>
        /// Logger instance
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// <see cref="IMessageHandler.OnActive(string, IRegisteredHandler)"/>
        /// </summary>
        public virtual void OnActive(string topicPath, IRegisteredHandler registeredHandler)
        {
        }

        /// <summary>
        /// <see cref="IMessageHandler.OnClose(string)"/>
        /// </summary>
        public virtual void OnClose(string topicPath)
        {
        }

        /// <summary>
        /// <see cref="IMessageHandler.OnMessage(ISessionId, string, IContent, IReceiveContext)"/>
        /// </summary>
        public virtual void OnMessage(ISessionId sessionId, string topicPath, IContent content, IReceiveContext context)
        {
            // The default handler only logs incoming messages and does not reply. Content is
            // logged through its string form only when Debug logging is enabled.
            LOG.Debug("Content sent from client '{0}' on topic '{1}': {2}", sessionId, topicPath, content);
        }
    }
}
