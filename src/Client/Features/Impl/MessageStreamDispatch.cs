using NLog;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.V4StackClient.Session;
using System;
using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.Client.Internal.Streams;
using EvteNex.ClientInterface.Client.Types;


namespace EvteNex.ClientInterface.Client.Features.Impl
{
    /// <summary>
    /// INTERNAL: Will be removed in a future release.
    ///  
    /// Implementation of the {@link MessageListener} capable of dispatching a message to all matching streams.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class MessageStreamDispatch : IMessageListener
    {
        // ReSharper disable once InconsistentNaming
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        private readonly MessageStreamRegistry streamRegistry;

        /// <summary>
        /// Constructs a new {@link MessageStreamDispatch} object.
        /// </summary>
        /// <param name="streamRegistry">The object that should be used to retrieve registered message streams.</param>
        public MessageStreamDispatch(MessageStreamRegistry streamRegistry)
        {
            this.streamRegistry = streamRegistry;
        }

        /// <summary>
        /// Called when a notification has been received that the message has been received on the server. <br />
        /// Sends the message to all message streams whose topic selector matches the topic path.
        /// </summary>
        /// <param name="session">The session from which the message was received.</param>
        /// <param name="path">The topic to which the message was sent.</param>
        /// <param name="content">The content of the message.</param>
        /// <param name="context">The context with which the message was sent.</param>
        /// <returns>True if the message could be dispatched successfully, false otherwise.</returns>
        public bool OnMessageReceived(IInternalSession session, string path, IContent content, IReceiveContext context)
        {
            // The matching streams are looked up again for every message, not cached in this
            // class.
            var messageStreams = streamRegistry.GetStreamsToNotify(path);
            // With no matching stream the message is delivered nowhere. False tells the caller it
            // was not dispatched, and the Info entry records the session and path.
            if (messageStreams.Count == 0)
            {
                LOG.Info("Session {0} has received a message for path '{1}', but has registered no " +
                         "streams that match that path.", session.SessionId, path);
                return false;
            }

            foreach (var messageStream in messageStreams)
            {
                // Each stream is isolated from the others. An exception from one is logged and the
                // loop continues, so the streams after it still receive the message.
                try
                {
                    messageStream.OnMessageReceived(path, content, context);
                }
                catch (Exception e)
                {
                    LOG.Error(e, "Exception caught in stream: {0}", e.Message);
                }
            }
            // True means at least one stream matched, even if every matching stream threw.
            return true;
        }
    }

}
