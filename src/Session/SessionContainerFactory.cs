using System;
using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.Client.Internal.Streams;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Session {

    /// <summary>
    /// Factory class to create a <see cref="ISession"/>.
    /// </summary>
    /// <seealso cref="EvteNex.ClientInterface.Session.ISessionContainerFactory" />
    internal class SessionContainerFactory : ISessionContainerFactory {

        /// <inheritdoc/>
        public ISession StartSession(
            IDataTypes dataTypes,
            ITopicRouting topicRouting,
            RequestStreamRegistry requestStreamRegistry,
            IInternalSessionFactory sessionFactory,
            IInternalSession internalSession,
            IServiceRegistry services,
            SessionAttributesCore sessionAttributes,
            EventHandler<SessionListenerEventArgs> eventHandler,
            EventHandler<SessionErrorHandlerEventArgs> errorHandler,
            ITopicSelectorParser topicSelectorParser) {

            // Create a new session container.
            SessionImpl sessionContainer = new SessionImpl(
                internalSession, services, sessionAttributes, dataTypes,
                topicRouting, topicSelectorParser, requestStreamRegistry);
            // Adding a null handler to an event is a no-op, so unset handlers need no check.
            sessionContainer.StateChanged += eventHandler; // wire the new listener
            sessionContainer.ErrorNotified += errorHandler; // wire the new error handler

            // handle a close on the session
            sessionContainer.StateChanged += (o, args) => {
                // Topic routing is closed only on a transition to a closed state, which releases
                // local subscriptions and notifiers.
                if (args.NewState.Closed) {
                    // close local sessions resources - e.g. local notifiers and subscriptions.
                    topicRouting.Close();
                }
            };

            // Connect is called only after every handler is wired, so no early state change or
            // error is missed.
            internalSession.Connect();

            return sessionContainer;
        }
    }
}
