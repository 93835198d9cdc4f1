namespace EvteNex.ClientInterface.Client.Internal.Services
{
    using NLog;
    using Routing;
    using CommandServices.Commands.Send;
    using Callbacks;
    using EvteNex.ClientInterface.Services;
    using System;
    using V4StackClient.Session;
    using Content;
    using Types;

    /// <summary>
    /// A service that handles the <see cref="SendRequest"/> command.
    /// <para>
    /// INTERNAL.
    /// </para>
    /// </summary>
    [System.Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class SendService : IService, IMessageRouting
    {
        /// <summary>
        /// The listener for incoming messages. This is volatile so that threads can
        /// find this listener without the need to synchronize.
        /// </summary>
        private volatile IMessageListener listener = new Listener();

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The default message listener.
        /// </summary>
        [System.Obsolete("INTERNAL: Will be removed in a future release.")]
        internal sealed class Listener : IMessageListener
        {
            /// <inheritdoc/>
            public bool OnMessageReceived(IInternalSession session, String path, IContent content, IReceiveContext context)
            {
                // This default listener is in place until SetListener is called, so messages that
                // arrive before messaging is set up are logged and refused.
                LOG.Info("Session {0} has received a message for path {1}, but is not " +
                    "using the Messaging feature. The message will be discarded.", session.SessionId, path);

                return false;
            }
        }

        /// <inheritdoc/>
        public void OnRequest(IInternalSession session, Object command, IServiceCallback callback)
        {
            var request = (SendRequest)command;

            // A false result means no stream accepted the message, and the sender gets a failure
            // instead of an acknowledgement.
            if (listener.OnMessageReceived(session, request.TopicPath, request.Content,
                new ReceiveContext(request.SendOptions.HeadersList)))
            {
                callback.Respond(null);
            }
            else
            {
                callback.Fail(
                    ErrorReason.COMMUNICATION_FAILURE,
                    $"Session {session.SessionId} ha no registered streams "
                    + $"for message sent to path '{request.TopicPath}'.");
            }
        }

        /// <inheritdoc/>
        public void SetListener(IMessageListener listener)
        {
            // The volatile field makes the new listener visible to request threads without
            // locking; requests already running may still use the old one.
            this.listener = listener;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
