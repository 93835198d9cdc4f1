using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// Interface for client controls.
    /// </summary>
    public interface IClientControl : IFeature
    {
        /// <summary>
        /// Add an <see cref="ISessionEventStream"/> for receipt of sessions
        /// events, either open or close events.
        /// </summary>
        /// <param name="listener">the listener.</param>
        /// <param name="parameters">a <see cref="ISessionEventParameters"/>.</param>
        /// <returns>{@link Task{T}} an <see cref="IRegistration"/> if successful.</returns>
        Task<IRegistration> AddSessionEventListenerAsync(ISessionEventStream listener, ISessionEventParameters parameters);

        Task<IRegistration> AddSessionEventListenerAsync(ISessionEventStream listener, ISessionEventParameters parameters,
            CancellationToken cancellationToken);

        /// <summary>
        /// Sets a session properties listener for receiving notifications
        /// relating to when session properties are opened and closed, and updated.
        /// <para>
        /// Only one session properties listener may be specified; calling this
        /// method a second time will replace the first listener with the second.
        /// </para><para>
        /// Properties are named, e.g. "Principal", and have a string value.
        /// </para><para>
        /// The <i>required properties</i> of a session are those that are
        /// required to be delivered to the listener.
        /// </para><para>
        /// If the <i>required properties</i> are empty (the default), then the
        /// listener receives only session close events. The close events will
        /// include any available session properties as if it was opened (e.g the
        /// same properties that a listener proceeding connection establishment
        /// would have).
        /// </para><para>
        /// Note that if the principal of a session changes then the session will
        /// be closed as per normal, followed by a new open event for the session.
        /// </para><para>
        /// It is held that properties received in session open and close events
        /// are implicitly required since they are required legitimately for
        /// defining session control. It follows that the
        /// <tt>requiredProperties</tt> parameter is <i>deprecated</i> and will
        /// be removed in a future release.
        /// </para>
        /// </summary>
        /// <param name="listener">the listener.</param>
        /// <param name="requiredProperties">the properties that must be provided.</param>
        /// <returns>void.</returns>
        /// <exception cref="ArgumentException">if the requiredProperties are empty.</exception>
        [Obsolete("Use the new AddSessionEventListenerAsync, which provides greater functionality and reports on sessions at all cluster members.This method will be removed in a future release.")]
        void SetSessionPropertiesListener(ISessionPropertiesListener listener, params string[] requiredProperties);

        /// <summary>
        ///  The session properties of a Client Session are only valid for as long as the session is active.
        /// </summary>
        /// <param name="sessionId">the Client Session Identifier.</param>
        /// <param name="requiredProperties">the List of required properties</param>
        /// <returns><see cref="IReadOnlyDictionary{String,String}"/>.</returns>
        Task<IReadOnlyDictionary<string, string>> GetSessionPropertiesAsync(ISessionId sessionId,
            List<string> requiredProperties);

        /// <summary>
        ///  The session properties of a Client Session are only valid for as long as the session is active.
        /// </summary>
        /// <param name="sessionId">the Client Session Identifier.</param>
        /// <param name="requiredProperties">the List of required properties</param>
        /// <param name="cancellationToken">the token.</param>
        /// <returns><see cref="IReadOnlyDictionary{String,String}"/>.</returns>
        Task<IReadOnlyDictionary<string, string>> GetSessionPropertiesAsync(ISessionId sessionId,
            List<string> requiredProperties,
            CancellationToken cancellationToken);

        /// <summary>
        ///  Client Sessions have property values that are only valid for as long as the session is active. These
        ///  may be set by the server, or a privileged client.
        ///  If you are running in a multiple node cluster then the properties may be not be set at other cluster
        ///  members until the next update event occurs.
        /// </summary>
        /// <param name="sessionId">the Client Session Identifier.</param>
        /// <param name="properties">the properties to set for this client session.</param>
        /// <returns><see cref="IReadOnlyDictionary{String,String}"/>.</returns>
        Task<IReadOnlyDictionary<string, string>> SetSessionPropertiesAsync(ISessionId sessionId,
            Dictionary<string, string> properties);

        /// <summary>
        ///  Client Sessions have property values that are only valid for as long as the session is active. These
        ///  may be set by the server, or a privileged client.
        ///  If you are running in a multiple node cluster then the properties may be not be set at other cluster
        ///  members until the next update event occurs.
        /// </summary>
        /// <param name="sessionId">the Client Session Identifier.</param>
        /// <param name="properties">the properties to set for this client session.</param>
        /// <param name="cancellationToken">the token.</param>
        /// <returns><see cref="IReadOnlyDictionary{String,String}"/>.</returns>
        Task<IReadOnlyDictionary<string, string>> SetSessionPropertiesAsync(ISessionId sessionId,
            Dictionary<string, string> properties, CancellationToken cancellationToken);

        /// <summary>
        /// A bulk operation to set session properties based on a filter. This is an asynchronous operation,
        /// and the caller will be notified of the results via the callback.
        /// </summary>
        /// <param name="filter">the Filter expression.</param>
        /// <param name="properties">the Properties to set.</param>
        /// <returns>int of operation updates</returns>
        Task<int> SetSessionPropertiesAsync(string filter, Dictionary<string, string> properties);

        /// <summary>
        /// A bulk operation to set session properties based on a filter. This is an asynchronous operation,
        /// and the caller will be notified of the results via the callback.
        /// </summary>
        /// <param name="filter">the Filter expression.</param>
        /// <param name="properties">the Properties to set.</param>
        /// <param name="cancellationToken">the token.</param>
        /// <returns>int of operation updates</returns>
        Task<int> SetSessionPropertiesAsync(string filter, Dictionary<string, string> properties, CancellationToken cancellationToken);

        /// <summary>
        /// Configures a session <see cref="IQueueEventStream"/> for clients.
        /// <para>
        /// An Slow client event is generated when a thrshold has been reached on a client message queue,
        /// or clear when a low threshold has been reached on a client message queue.
        /// </para>
        /// </summary>
        /// <param name="handler">the handler.</param>
        /// <returns>void.</returns>
        [Obsolete("Deprecated since 6.12. Use SetQueueEventHandlerAsync(IQueueEventStream) instead.")]
        void SetQueueEventHandler(IQueueEventHandler handler);

        /// <summary>
        /// Registers a queue event stream for reporting Slow/Fast Client events.
        /// </summary>
        /// <param name="handler">the handler.</param>
        /// <returns>IRegistration</returns>
        Task<IRegistration> SetQueueEventHandlerAsync(IQueueEventStream handler);

        /// <summary>
        /// Registers a queue event stream for reporting Slow/Fast Client events.
        /// </summary>
        /// <param name="handler">the handler</param>
        /// <param name="cancellationToken">the token.</param>
        /// <returns>IRegistration</returns>
        Task<IRegistration> SetQueueEventHandlerAsync(IQueueEventStream handler, CancellationToken cancellationToken);

        /// <summary>
        /// Close all Clients based on a filter.
        ///
        /// This call is scheduled asynchronously, the suppled callback is notified on completion of this server request.
        /// </summary>
        /// <param name="filter">the client filter.</param>
        /// <returns>The number of clients that match the filter</returns>
        Task<int> CloseAsync(string filter);

        /// <summary>
        /// Close all Clients based on a filter.
        ///
        /// This call is scheduled asynchronously, the supplied callback is notified on completion of this server request.
        /// </summary>
        /// <param name="filter">the client filter.</param>
        /// <param name="cancellationToken">the <see cref="CancellationToken"/> associated with this session.</param>
        /// <returns>The number of clients that match the filter</returns>
        Task<int> CloseAsync(string filter, CancellationToken cancellationToken);

        /// <summary>
        /// Close the <see cref="ISessionId"/> from the server.
        ///
        /// This call is scheduled asynchronously, the supplied callback is notified on completion of this server request.
        /// </summary>
        /// <param name="clientSessionId">the <see cref="ISessionId"/>.</param>
        /// <returns>{@link Task{Object}}</returns>
        Task<object> CloseAsync(ISessionId clientSessionId);

        /// <summary>
        /// Close the <see cref="ISessionId"/> from the server.
        ///
        /// This call is scheduled asynchronously, the supplied callback is notified on completion of this server request.
        /// </summary>
        /// <param name="clientSessionId">the <see cref="ISessionId"/>.</param>
        /// <param name="cancellationToken">the <see cref="CancellationToken"/> associated with this session.</param>
        /// <returns>{@link Task{Object}}</returns>
        Task<object> CloseAsync(ISessionId clientSessionId, CancellationToken cancellationToken);

        /// <summary>
        /// Allow or prevent client message conflation based on a filter. Conflation will only occur when
        /// the client topic specification allows for message conflation.
        ///
        /// This call is scheduled asynchronously, the supplied callback is notified on completion of this server request.
        /// </summary>
        /// <param name="filter">the client filter.</param>
        /// <param name="conflate">{@link boolean} the conflate flag.</param>
        /// <returns>{@link Task{int}}</returns>
        Task<int> SetConflatedAsync(string filter, bool conflate);

        /// <summary>
        /// Allow or prevent client message conflation based on a filter. Conflation will only occur when
        /// the client topic specification allows for message conflation.
        ///
        /// This call is scheduled asynchronously, the supplied callback is notified on completion of this server request.
        /// </summary>
        /// <param name="filter">the client filter.</param>
        /// <param name="conflate">{@link boolean} the conflate flag.</param>
        /// <param name="cancellationToken">the <see cref="CancellationToken"/> associated with this session.</param>
        /// <returns>{@link Task{int}}</returns>
        Task<int> SetConflatedAsync(string filter, bool conflate, CancellationToken cancellationToken);

        /// <summary>
        /// Allow or prevent client message conflation based on an <see cref="ISessionId"/>. Conflation will only occur when
        /// the client topic specification allows for message conflation.
        ///
        /// This call is scheduled asynchronously, the supplied callback is notified on completion of this server request.
        /// </summary>
        /// <param name="clientSessionId">the <see cref="ISessionId"/>.</param>
        /// <param name="conflate">{@link boolean} the conflate flag.</param>
        /// <returns>{@link Task{Object}}</returns>
        Task<object> SetConflatedAsync(ISessionId clientSessionId, bool conflate);

        /// <summary>
        /// Allow or prevent client message conflation based on an <see cref="ISessionId"/>. Conflation will only occur when
        /// the client topic specification allows for message conflation.
        ///
        /// This call is scheduled asynchronously, the supplied callback is notified on completion of this server request.
        /// </summary>
        /// <param name="clientSessionId">the <see cref="ISessionId"/>.</param>
        /// <param name="conflate">{@link boolean} the conflate flag.</param>
        /// <param name="cancellationToken">the <see cref="CancellationToken"/> associated with this session.</param>
        /// <returns>{@link Task{Object}}</returns>
        Task<object> SetConflatedAsync(ISessionId clientSessionId, bool conflate, CancellationToken cancellationToken);

        /// <summary>
        /// Convert a string to a <see cref="ISessionId"/>, if the string is a valid representation of an
        /// ISessionId.
        /// </summary>
        /// <param name="sessionIdAsString">the sessionId value asserting to represent an ISessionId.</param>
        /// <returns>
        /// {@link ISessionId} the identifier for this session.
        /// </returns>
        /// <exception cref="DiffusionException">if sessionIdAsString is invalid.</exception>
        /// <exception cref="ArgumentNullException">if sessionIdAsString is null.</exception>
        [Obsolete("Use Diffusion.SessionIdFromString static method."
                  + "This method will be removed in a future release.")]
        ISessionId SessionIdFromString(string sessionIdAsString);

        /// <summary>
        /// Change the assigned roles of a session matching the identifier defined by <see cref="ISessionId"/> scope.
        /// <para>
        /// If a role is not assigned to a session then no change will take place, and no error will occur.
        /// In the event that the role files are not associated with a user, then the user will be logged out of the session.
        /// </para>
        /// </summary>
        /// <param name="sessionId">the <see cref="ISessionId"/>.</param>
        /// <param name="rolesToRemove">the roles to remove.</param>
        /// <param name="rolesToAdd">the roles to add.</param>
        /// <returns>{@link Task{Object}}</returns>
        Task<object> ChangeRolesAsync(ISessionId sessionId, ICollection<string> rolesToRemove,
            ICollection<string> rolesToAdd);

        /// <summary>
        /// Change the assigned roles of a session matching the identifier defined by <see cref="ISessionId"/> scope.
        /// <para>
        /// If a role is not assigned to a session then no change will take place, and no error will occur.
        /// In the event that the role files are not associated with a user, then the user will be logged out of the session.
        /// </para>
        /// </summary>
        /// <param name="sessionId">the <see cref="ISessionId"/>.</param>
        /// <param name="rolesToRemove">the roles to remove.</param>
        /// <param name="rolesToAdd">the roles to add.</param>
        /// <param name="cancellationToken">the <see cref="CancellationToken"/> associated with this session.</param>
        /// <returns>{@link Task{Object}}</returns>
        Task<object> ChangeRolesAsync(ISessionId sessionId, ICollection<string> rolesToRemove,
            ICollection<string> rolesToAdd, CancellationToken cancellationToken);

        /// <summary>
        /// Change the assigned roles of a session matching the identifier defined by <see cref="ISessionId"/> scope.
        /// <para>
        /// If a role is not assigned to a session then no change will take place, and no error will occur.
        /// In the event that the role files are not associated with a user, then the user will be logged out of the session.
        /// </para>
        /// </summary>
        /// <param name="filter">the client filter.</param>
        /// <param name="rolesToRemove">the roles to remove.</param>
        /// <param name="rolesToAdd">the roles to add.</param>
        /// <returns>{@link Task{int}}</returns>
        Task<int> ChangeRolesAsync(string filter, ICollection<string> rolesToRemove, ICollection<string> rolesToAdd);

        /// <summary>
        /// Change the assigned roles of a session matching the identifier defined by <see cref="ISessionId"/> scope.
        /// <para>
        /// If a role is not assigned to a session then no change will take place, and no error will occur.
        /// In the event that the role files are not associated with a user, then the user will be logged out of the session.
        /// </para>
        /// </summary>
        /// <param name="filter">the client filter.</param>
        /// <param name="rolesToRemove">the roles to remove.</param>
        /// <param name="rolesToAdd">the roles to add.</param>
        /// <param name="cancellationToken">the <see cref="CancellationToken"/> associated with this session.</param>
        /// <returns>{@link Task{int}}</returns>
        Task<int> ChangeRolesAsync(string filter, ICollection<string> rolesToRemove, ICollection<string> rolesToAdd,
            CancellationToken cancellationToken);

        /// <summary>
        /// Looks up the description for a session lock with a given name.
        /// </summary>
        /// <param name="lockName">the name of the lock.</param>
        /// <returns><see cref="Task{ISessionLockDetails}"/></returns>
        Task<ISessionLockDetails> GetSessionLockAsync(string lockName);

        /// <summary>
        /// Looks up the description for a session lock with a given name.
        /// </summary>
        /// <param name="lockName">the name of the lock.</param>
        /// <param name="cancellationToken">the CancellationToken.</param>
        /// <returns><see cref="Task{ISessionLockDetails}"/></returns>
        Task<ISessionLockDetails> GetSessionLockAsync(string lockName, CancellationToken cancellationToken);

        /// <summary>
        /// Gets all the session locks this server knows about.
        /// </summary>
        /// <returns><see cref="IReadOnlyDictionary{String, ISessionLockDetails}"/></returns>
        Task<IReadOnlyDictionary<string, ISessionLockDetails>> GetSessionLocksAsync();

        /// <summary>
        /// Gets all the session locks this server knows about.
        /// </summary>
        /// <param name="cancellationToken">the CancellationToken.</param>
        /// <returns><see cref="IReadOnlyDictionary{String, ISessionLockDetails}"/></returns>
        Task<IReadOnlyDictionary<string, ISessionLockDetails>> GetSessionLocksAsync(CancellationToken cancellationToken);
    }
}
