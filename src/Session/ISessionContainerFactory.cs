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
    /// Creates the <see cref="ISession"/> that wraps an internal session, and connects it.
    /// </summary>
    internal interface ISessionContainerFactory {

        /// <summary>
        /// Creates the session container, wires the handlers to it and connects the internal
        /// session.
        /// </summary>
        /// <param name="dataTypes">The data types.</param>
        /// <param name="topicRouting">The topic routing.</param>
        /// <param name="requestStreamRegistry">The request stream registry.</param>
        /// <param name="sessionFactory">The factory that created the internal session.</param>
        /// <param name="internalSession">The internal session.</param>
        /// <param name="services">The services the client provides.</param>
        /// <param name="sessionAttributes">The session attributes.</param>
        /// <param name="eventHandler">The handler for state changes, or null.</param>
        /// <param name="errorHandler">The handler for errors, or null.</param>
        /// <param name="topicSelectorParser">The topic selector parser.</param>
        /// <returns>The connected session.</returns>
        ISession StartSession(
            IDataTypes dataTypes,
            ITopicRouting topicRouting,
            RequestStreamRegistry requestStreamRegistry,
            IInternalSessionFactory sessionFactory,
            IInternalSession internalSession,
            IServiceRegistry services,
            SessionAttributesCore sessionAttributes,
            EventHandler<SessionListenerEventArgs> eventHandler,
            EventHandler<SessionErrorHandlerEventArgs> errorHandler,
            ITopicSelectorParser topicSelectorParser);
    }
}
