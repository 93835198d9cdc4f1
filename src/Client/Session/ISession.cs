using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Features.Metrics;
using EvteNex.ClientInterface.Client.Features.SessionTrees;
using EvteNex.ClientInterface.Client.Features.TimeSeries;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// A session with the server.
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// Gets the topic subscription manager.
        /// </summary>
        ITopics Topics { get; }

        /// <summary>
        /// Gets the topic update manager.
        /// </summary>
        ITopicUpdate TopicUpdate { get; }

        /// <summary>
        /// Gets the topic views.
        /// </summary>
        ITopicViews TopicViews { get; }

        /// <summary>
        /// Gets the ping.
        /// </summary>
        IPings Ping { get; }

        /// <summary>
        /// Gets the topics control.
        /// </summary>
        ITopicControl TopicControl { get; }

        /// <summary>
        /// Gets the subscription control.
        /// </summary>
        ISubscriptionControl SubscriptionControl { get; }

        /// <summary>
        /// Gets the authentication control.
        /// </summary>
        IAuthenticationControl AuthenticationControl { get; }

        /// <summary>
        /// Gets the system authentication control.
        /// </summary>
        ISystemAuthenticationControl SystemAuthenticationControl { get; }

        /// <summary>
        /// Gets the security object.
        /// </summary>
        ISecurity Security { get; }

        /// <summary>
        /// Gets the messaging object.
        /// </summary>
        IMessaging Messaging { get; }

        /// <summary>
        /// Gets the metrics object.
        /// </summary>
        IMetrics Metrics { get; }

        /// <summary>
        /// Gets the client control object.
        /// </summary>
        IClientControl ClientControl { get; }

        /// <summary>
        /// Gets the security control object.
        /// </summary>
        ISecurityControl SecurityControl { get; }

        /// <summary>
        /// Gets the time series object.
        /// </summary>
        ITimeSeries TimeSeries { get; }

        /// <summary>
        /// Gets the topic notifications object.
        /// </summary>
        ITopicNotifications TopicNotifications { get; }

        /// <summary>
        /// Gets the remote servers object.
        /// </summary>
        IRemoteServers RemoteServers { get; }

        /// <summary>
        /// Gets the session tree object.
        /// </summary>
        ISessionTrees SessionTrees { get; }

        /// <summary>
        /// Closes the session.
        /// </summary>
        void Close();

        /// <summary>
        /// Locks the session.
        /// </summary>
        /// <param name="lockName">The name of the lock</param>
        /// <returns>The session lock.</returns>
        Task<ISessionLock> LockAsync(string lockName);

        /// <summary>
        /// Locks the session.
        /// </summary>
        /// <param name="lockName">The name of the lock</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The session lock.</returns>
        Task<ISessionLock> LockAsync(string lockName, CancellationToken cancellationToken);

        /// <summary>
        /// Locks the session.
        /// </summary>
        /// <param name="lockName">The name of the lock</param>
        /// <param name="scope">The scope of the session lock.</param>
        /// <returns>The session lock.</returns>
        Task<ISessionLock> LockAsync(string lockName, SessionLockScope scope);

        /// <summary>
        /// Locks the session.
        /// </summary>
        /// <param name="lockName">The name of the lock</param>
        /// <param name="scope">The scope of the session lock.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The session lock.</returns>
        Task<ISessionLock> LockAsync(string lockName, SessionLockScope scope, CancellationToken cancellationToken);

        /// <summary>
        /// Returns the properties of the session.
        /// </summary>
        /// <returns>The dictionary of properties.</returns>
        /// <exception cref="InvalidOperationException">If the session is closed</exception>
        Task<IReadOnlyDictionary<string, string>> GetSessionPropertiesAsync();

        /// <summary>
        /// Returns the properties of the session.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The dictionary of properties.</returns>
        /// <exception cref="InvalidOperationException">If the session is closed</exception>
        Task<IReadOnlyDictionary<string, string>> GetSessionPropertiesAsync(CancellationToken cancellationToken);

        /// <summary>
        ///     State change notification. If the notification fails with an error then the
        ///     caller should call Close to release all resources.
        /// </summary>
        event EventHandler<SessionListenerEventArgs> StateChanged;

        /// <summary>
        ///  Error notification. This event is raised when errors are notified that are not
        ///  associated with a session federation event, such as the failure of a message.
        ///  Session errors are notified to this event instead of being raised as exceptions because
        ///  they are asychronnous and outside the control of client application code.
        /// </summary>
        event EventHandler<SessionErrorHandlerEventArgs> ErrorNotified;

        /// <summary>
        ///     Gets the session id.
        /// </summary>
        ISessionId SessionId { get; }

        /// <summary>
        ///     Gets the principal the session has authenticated with.
        /// </summary>
        string Principal { get; }

        /// <summary>
        ///     Gets the session attributes provided by the factory.
        /// </summary>
        ISessionAttributes Attributes { get; }

        /// <summary>
        ///     Gets the current state of the session.
        /// </summary>
        SessionState State { get; }
    }
}
