using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// Enumeration of actions to take when a client connects with an anonymous
    /// principal.
    /// </summary>
    public enum AnonymousConnectionAction : byte
    {
        /// <summary>
        /// Allow the connection. The connection will be assigned the roles
        /// provided.
        /// </summary>
        ALLOW = 0,

        /// <summary>
        /// Deny the connection.
        /// </summary>
        DENY = 1,

        /// <summary>
        /// Defer the decision as to whether the connection should be allowed.
        /// </summary>
        ABSTAIN = 2
    }

    /// <summary>
    /// Registers named IControlAuthenticator handlers and revokes authentication for a session. Per
    /// ISystemAuthenticationConfiguration, an ABSTAIN anonymous action defers to the handler
    /// configured here. The registration is returned as an IRegistration, and each call has an
    /// overload taking a CancellationToken.
    /// </summary>
    public interface IAuthenticationControl : IFeature
    {
        /// <summary>
        /// Set the handler for authenticating clients.
        /// </summary>
        /// <param name="name">the handler name.</param>
        /// <param name="authenticator">the callback handler.</param>
        /// <returns>{@link IRegistration} the registered callback handler.</returns>
        Task<IRegistration> SetAuthenticationHandlerAsync(string name, IControlAuthenticator authenticator);

        /// <summary>
        /// Same as the overload above, with cancellation.
        /// </summary>
        Task<IRegistration> SetAuthenticationHandlerAsync(string name, IControlAuthenticator authenticator,
            CancellationToken cancellationToken);

        /// <summary>
        /// Revoke any authentication that has been granted for the sessionId.
        /// This is useful in at least two ways: revoking authentication
        /// meaning the client has to be re-admitted e.g. to invalidate any
        /// permissions or security checks that have already been performed, and
        /// revoking authentication meaning that the client is disconnected, e.g.
        /// because its underlying authentication is no longer valid.
        /// </summary>
        /// <param name="sessionId">{@link ISessionId} the client identifier.</param>
        /// <returns>{@link Task{Object}}</returns>
        Task<object> RevokeAuthenticationAsync(ISessionId sessionId);

        /// <summary>
        /// Revoke any authentication that has been granted for the sessionId.
        /// This is useful in at least two ways: revoking authentication
        /// meaning the client has to be re-admitted e.g. to invalidate any
        /// permissions or security checks that have already been performed, and
        /// revoking authentication meaning that the client is disconnected, e.g.
        /// because its underlying authentication is no longer valid.
        /// </summary>
        /// <param name="sessionId">{@link ISessionId} the client identifier.</param>
        /// <param name="cancellationToken">the <see cref="CancellationToken"/> associated with this session.</param>
        /// <returns>{@link Task{Object}}</returns>
        Task<object> RevokeAuthenticationAsync(ISessionId sessionId, CancellationToken cancellationToken);
    }
}
