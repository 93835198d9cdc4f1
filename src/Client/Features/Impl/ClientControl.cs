using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Exceptions;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    /// <summary>
    /// The client control feature.
    /// </summary>
    /// <seealso cref="IClientControl" />
    /// <seealso cref="Feature" />
    internal class ClientControl : Feature, IClientControl
    {
        /// <summary>
        /// Each operation has two service references, one addressing a single session by ID and one
        /// addressing every session a filter string matches; the filter variants return a count and
        /// report filter errors.
        /// </summary>
        private readonly IServiceReference closeService;
        private readonly IServiceReference closeFilterService;
        private readonly IServiceReference conflateService;
        private readonly IServiceReference conflateFilterService;

        private readonly IServiceReference changeRolesService;
        private readonly IServiceReference changeRolesFilterService;

        private readonly IServiceReference setSessionPropertiesFilterService;
        private readonly IServiceReference setSessionPropertiesService;
        private readonly IServiceReference getSessionPropertiesService;

        private readonly IServiceReference getSessionLockService;
        private readonly IServiceReference getSessionLocksService;

        private readonly IQueueEventHandlerRegistration queueEventHandlerRegistration;

        private readonly ISessionPropertiesRegistration sessionPropertiesRegistration;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientControl" /> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="internalSession">The internal session.</param>
        /// <param name="queueEventHandlerRegistration">The queue event handler registration.</param>
        public ClientControl(
            ISession session,
            IInternalSession internalSession,
            IQueueEventHandlerRegistration queueEventHandlerRegistration,
            ISessionPropertiesRegistration sessionPropertiesRegistration)
            : base(session, internalSession)
        {
            // Both registrations are kept rather than built here, so queue event handlers and
            // session property listeners are owned by whoever supplied them and outlive no state
            // in this object.
            this.queueEventHandlerRegistration = queueEventHandlerRegistration;
            this.sessionPropertiesRegistration = sessionPropertiesRegistration;

            // All services are obtained once at construction, so a service missing from the
            // locator fails here rather than on first use.
            IServiceLocator services = internalSession.ServiceLocator;
            closeService = services.ObtainService(StandardServices.CLOSE_CLIENT);
            closeFilterService = services.ObtainService(StandardServices.CLOSE_CLIENT_FILTER);
            conflateService = services.ObtainService(StandardServices.SET_CLIENT_CONFLATION);
            conflateFilterService = services.ObtainService(StandardServices.SET_CLIENT_CONFLATION_FILTER);
            changeRolesService = services.ObtainService(StandardServices.CHANGE_AUTHORISATION_ROLES);
            changeRolesFilterService = services.ObtainService(StandardServices.CHANGE_AUTHORISATION_ROLES_FILTER);
            setSessionPropertiesFilterService = services.ObtainService(StandardServices.SET_SESSION_PROPERTIES_FILTER);
            setSessionPropertiesService = services.ObtainService(StandardServices.SET_SESSION_PROPERTIES);
            getSessionPropertiesService = services.ObtainService(StandardServices.GET_SESSION_PROPERTIES);
            getSessionLockService = services.ObtainService(StandardServices.GET_SESSION_LOCK);
            getSessionLocksService = services.ObtainService(StandardServices.GET_SESSION_LOCKS);
        }

        /// <summary>
        /// Changes the authorisation roles.
        /// </summary>
        /// <param name="sessionId">The client session id.</param>
        /// <param name="rolesToRemove">The roles to remove.</param>
        /// <param name="rolesToAdd">The roles to add.</param>
        public Task<object> ChangeRolesAsync(ISessionId sessionId, ICollection<string> rolesToRemove, ICollection<string> rolesToAdd)
        {
            return ChangeRolesAsync(sessionId, rolesToRemove, rolesToAdd, CancellationToken.None);
        }

        /// <summary>
        /// Changes the authorisation roles.
        /// </summary>
        /// <param name="sessionId">The client session id.</param>
        /// <param name="rolesToRemove">The roles to remove.</param>
        /// <param name="rolesToAdd">The roles to add.</param>
        public Task<object> ChangeRolesAsync(ISessionId sessionId, ICollection<string> rolesToRemove, ICollection<string> rolesToAdd, CancellationToken cancellationToken)
        {
            // The null check comes before CheckRoles so a null session ID is reported as such even
            // when the role collections are also invalid.
            if (sessionId == null)
            {
                throw new System.ArgumentNullException(nameof(sessionId));
            }

            CheckRoles(rolesToRemove, rolesToAdd);

            // Duplicates are dropped before sending, so a caller passing the same role twice sends
            // it once; the order of first appearance is kept.
            List<string> rolesToAddList = rolesToAdd.Distinct().ToList();
            List<string> rolesToRemoveList = rolesToRemove.Distinct().ToList();

            // Only session IDs produced by this library carry the internal form the request needs;
            // any other ISessionId implementation is rejected here.
            if (!(sessionId is IInternalSessionId internalSessionId))
            {
                throw new ArgumentException("Invalid session identifier.", nameof(sessionId));
            }

            return this.changeRolesService.SendRequestAsync<object>(new ChangeAuthorisationRolesRequest(internalSessionId, rolesToRemoveList, rolesToAddList), cancellationToken);
        }

        /// <summary>
        /// Changes the authorisation roles for sessions matching a given session filter.
        /// </summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="rolesToRemove">The roles to remove.</param>
        /// <param name="rolesToAdd">The roles to add.</param>
        /// <returns>The number of sessions that changed roles</returns>
        public Task<int> ChangeRolesAsync(string filter, ICollection<string> rolesToRemove, ICollection<string> rolesToAdd)
        {
            return ChangeRolesAsync(filter, rolesToRemove, rolesToAdd, CancellationToken.None);
        }

        /// <summary>
        /// Changes the authorisation roles for sessions matching a given session filter.
        /// </summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="rolesToRemove">The roles to remove.</param>
        /// <param name="rolesToAdd">The roles to add.</param>
        /// <returns>The number of sessions that changed roles</returns>
        public async Task<int> ChangeRolesAsync(string filter, ICollection<string> rolesToRemove, ICollection<string> rolesToAdd, CancellationToken cancellationToken)
        {
            if (filter == null)
            {
                throw new System.ArgumentNullException(nameof(filter));
            }

            // CheckRoles runs before any request is built, so invalid role sets never reach the
            // server.
            CheckRoles(rolesToRemove, rolesToAdd);

            List<string> rolesToAddList = rolesToAdd.Distinct().ToList();
            List<string> rolesToRemoveList = rolesToRemove.Distinct().ToList();

            var changeRolesFilterRequest =
                new ChangeAuthorisationRolesFilterRequest(filter, rolesToRemoveList, rolesToAddList);

            ChangeAuthorisationRolesFilterResult changeRolesFilterResult =
                await this.changeRolesFilterService.SendRequestAsync<ChangeAuthorisationRolesFilterResult>(changeRolesFilterRequest, cancellationToken).ConfigureAwait(false);

            // The server reports a malformed filter as errors in the result rather than as a
            // failed request, so it has to be turned into an exception here.
            if (changeRolesFilterResult.Errors.Count > 0)
            {
                throw new InvalidFilterException("Invalid filter.", changeRolesFilterResult.Errors);
            }

            return changeRolesFilterResult.SessionChangedCount;
        }

        /// <summary>
        /// Rejects null collections, a request that would change nothing, and a role that is both
        /// added and removed, since the outcome of the last would be ambiguous.
        /// </summary>
        private void CheckRoles(ICollection<string> rolesToRemove, ICollection<string> rolesToAdd)
        {
            if (rolesToRemove == null)
            {
                throw new System.ArgumentNullException(nameof(rolesToRemove));
            }

            if (rolesToAdd == null)
            {
                throw new System.ArgumentNullException(nameof(rolesToAdd));
            }

            // Empty on one side is allowed; only both empty is refused.
            if (rolesToRemove.Count == 0 && rolesToAdd.Count == 0)
            {
                throw new System.ArgumentException("Both collections are empty.");
            }

            // Intersect compares with the default string equality, so roles differing only in case
            // are not treated as the same role here.
            if (rolesToRemove.Intersect(rolesToAdd).Any())
            {
                throw new System.ArgumentException("Both collections contain same role(s).");
            }
        }

        /// <summary>
        /// Sets the listener that will receive updates when the fields of session changes in the listed properties changes
        /// </summary>
        /// <param name="listener">The listener that receives the updates <seealso cref="ISessionPropertiesListener"/></param>
        /// <param name="requiredProperties">The required properties</param>
        /// <exception cref="ArgumentNullException">Thrown if the listener parameter is null</exception>
        /// <exception cref="ArgumentNullException">Thrown if the requiredProperties parameter is null</exception>
        public void SetSessionPropertiesListener(ISessionPropertiesListener listener, params string[] requiredProperties)
        {
            if (listener == null)
            {
                throw new System.ArgumentNullException(nameof(listener));
            }

            if (requiredProperties == null)
            {
                throw new System.ArgumentNullException(nameof(requiredProperties));
            }

            // The params array is copied to a list; passing no names gives an empty list rather
            // than null.
            sessionPropertiesRegistration.Register(this, requiredProperties.ToList(), listener);
        }

        /// <summary>
        /// Gets the session properties for a client session.
        /// </summary>
        /// <param name="sessionId">The session ID of the client session.</param>
        /// <param name="requiredProperties">The required properties.</param>
        /// <returns>A read-only dictionary of the requested session properties and their values.</returns>
        /// <exception cref="ArgumentException">Thrown if the session identifier is invalid.</exception>
        public Task<IReadOnlyDictionary<string, string>> GetSessionPropertiesAsync(
            ISessionId sessionId,
            List<string> requiredProperties)
        {
            return GetSessionPropertiesAsync(sessionId, requiredProperties, CancellationToken.None);
        }

        /// <summary>
        /// Gets the session properties for a client session.
        /// </summary>
        /// <param name="sessionId">The session ID of the client session.</param>
        /// <param name="requiredProperties">The required properties.</param>
        /// <param name="cancellationToken">The cancellation token to cancel operation.</param>
        /// <returns>A read-only dictionary of the requested session properties and their values.</returns>
        /// <exception cref="ArgumentException">Thrown if the session identifier is invalid.</exception>
        public async Task<IReadOnlyDictionary<string, string>> GetSessionPropertiesAsync(
            ISessionId sessionId,
            List<string> requiredProperties,
            CancellationToken cancellationToken)
        {
            if (sessionId == null)
            {
                throw new System.ArgumentNullException(nameof(sessionId));
            }

            // An empty list is accepted and sent as is; only null is refused.
            if(requiredProperties == null)
            {
                throw new System.ArgumentNullException(nameof(requiredProperties));
            }

            if (!(sessionId is IInternalSessionId internalSessionId))
            {
                throw new ArgumentException("Invalid session identifier.", nameof(sessionId));
            }

            var request = new GetSessionPropertiesRequest(internalSessionId, requiredProperties);

            GetSessionPropertiesResult getSessionPropertiesResult =
                await this.getSessionPropertiesService.SendRequestAsync<GetSessionPropertiesResult>(request, cancellationToken).ConfigureAwait(false);

            return getSessionPropertiesResult.Properties;
        }

        /// <summary>
        /// Sets the session properties for a client session.
        /// </summary>
        /// <param name="sessionId">The session ID of the client session.</param>
        /// <param name="properties">A dictionary containing keys for modification.</param>
        /// <returns>Return the new values for the properties that have changed.</returns>
        /// <exception cref="ArgumentNullException">Thrown if properties is not set.</exception>
        /// <exception cref="ArgumentException">Thrown if the session identifier is invalid.</exception>
        public Task<IReadOnlyDictionary<string, string>> SetSessionPropertiesAsync(
            ISessionId sessionId,
            Dictionary<string, string> properties)
        {
            return SetSessionPropertiesAsync(sessionId, properties, CancellationToken.None);
        }

        /// <summary>
        /// Sets the session properties for a client session.
        /// </summary>
        /// <param name="sessionId">The session ID of the client session.</param>
        /// <param name="properties">A dictionary containing keys for modification.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current asynchronous operation.</param>
        /// <returns>Return the new values for the properties that have changed.</returns>
        /// <exception cref="ArgumentNullException">Thrown if properties is not set.</exception>
        /// <exception cref="ArgumentException">Thrown if the session identifier is invalid.</exception>
        public async Task<IReadOnlyDictionary<string, string>> SetSessionPropertiesAsync(
            ISessionId sessionId,
            Dictionary<string, string> properties,
            CancellationToken cancellationToken)
        {
            // Unlike the other methods, properties are checked before the session ID, so with both
            // null the properties argument is the one reported.
            if (properties == null)
            {
                throw new System.ArgumentNullException(nameof(properties));
            }

            if (sessionId == null)
            {
                throw new System.ArgumentNullException(nameof(sessionId));
            }

            if (!(sessionId is IInternalSessionId internalSessionId))
            {
                throw new ArgumentException("Invalid session identifier.", nameof(sessionId));
            }

            // A null value to a property will result in the
            // property being overwritten with a null value so
            // the property need to be removed instead.
            Dictionary<string, string> overwriteProperties = new Dictionary<string, string>();
            List<string> removeProperties = new List<string>();

            // Splitting into overwrite and remove lists lets one dictionary both set and delete
            // properties: for example {"A":"1","B":null} sets A to "1" and removes B.
            ExtractOverwriteAndRemoveProperties(properties, overwriteProperties, removeProperties);

            SetSessionPropertiesResult setSessionPropertiesResult =
                await this.setSessionPropertiesService.SendRequestAsync<SetSessionPropertiesResult>(new SetSessionPropertiesRequest(internalSessionId, overwriteProperties, removeProperties), cancellationToken).ConfigureAwait(false);

            // This returns AllProperties from the result, not only the properties sent.
            return setSessionPropertiesResult.AllProperties;
        }

        /// <summary>
        /// Sets the session properties for a client session.
        /// </summary>
        /// <param name="filter">The session filter.</param>
        /// <param name="properties">A dictionary containing keys for modification.</param>
        /// <returns>The number of changed sessions.</returns>
        /// <exception cref="ArgumentNullException">Thrown if properties is not set.</exception>
        public Task<int> SetSessionPropertiesAsync(
            string filter,
            Dictionary<string, string> properties)
        {
            return SetSessionPropertiesAsync(filter, properties, CancellationToken.None);
        }

        /// <summary>
        /// Sets the session properties for a client session.
        /// </summary>
        /// <param name="filter">Filter: The session filter.</param>
        /// <param name="properties">A dictionary containing keys for modification.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current asynchronous operation.</param>
        /// <returns>The number of changed sessions.</returns>
        /// <exception cref="ArgumentNullException">Thrown if properties is not set.</exception>
        public async Task<int> SetSessionPropertiesAsync(
            string filter,
            Dictionary<string, string> properties,
            CancellationToken cancellationToken)
        {
            if (properties == null)
            {
                throw new System.ArgumentNullException(nameof(properties));
            }

            if (filter == null)
            {
                throw new System.ArgumentNullException(nameof(filter));
            }

            // A null value to a property will result in the
            // property being overwritten with a null value so
            // the property need to be removed instead.
            Dictionary<string, string> overwriteProperties = new Dictionary<string, string>();
            List<string> removeProperties = new List<string>();

            // The same split as the single-session form, so a null value removes that property
            // from every matching session.
            ExtractOverwriteAndRemoveProperties(properties, overwriteProperties, removeProperties);

            SetSessionPropertiesFilterResult setSessionPropertiesFilterResult =
                await setSessionPropertiesFilterService.SendRequestAsync<SetSessionPropertiesFilterResult>(
                    new SetSessionPropertiesFilterRequest(filter, overwriteProperties, removeProperties),
                    cancellationToken)
                .ConfigureAwait(false);

            // As with the other filter calls, filter errors come back in the result and are raised
            // here as InvalidFilterException.
            if (setSessionPropertiesFilterResult.Errors.Count > 0)
            {
                throw new InvalidFilterException("Invalid filter.", setSessionPropertiesFilterResult.Errors);
            }

            return setSessionPropertiesFilterResult.SessionChangedCount;
        }

        /// <summary>
        /// Extracts the overwrite and remove properties.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="overwriteProperties">The overwrite properties.</param>
        /// <param name="removeProperties">The remove properties.</param>
        private static void ExtractOverwriteAndRemoveProperties(
            Dictionary<string, string> properties,
            Dictionary<string, string> overwriteProperties,
            List<string> removeProperties)
        {
            // Keys are unique in the source dictionary, so Add on the overwrite dictionary cannot
            // hit a duplicate key.
            foreach (KeyValuePair<string, string> property in properties)
            {
                string value = property.Value;
                string key = property.Key;

                // A null value never reaches the overwrite dictionary; it goes only to the remove
                // list.
                if (value == null)
                {
                    removeProperties.Add(key);
                    continue;
                }

                overwriteProperties.Add(key, value);
            }
        }

        /// <summary>
        /// Sets the queueEventHandler the handler for the stack to let the client know when a queue become ready or full.
        /// </summary>
        /// <param name="handler">The listener.</param>
        /// <exception cref="ArgumentNullException">Thrown if the given handler is null</exception>
        public void SetQueueEventHandler(IQueueEventHandler handler)
        {
            if (handler == null)
            {
                // The argument here is passed as the parameter name of the exception.
                throw new System.ArgumentNullException("Handler must not be null.");
            }

            queueEventHandlerRegistration.RegisterQueueEventHandler(handler);
        }

        /// <summary>
        /// Sets the IQueueEventStream the handler for the stack to let the client know when a queue become ready or full.
        /// </summary>
        /// <param name="handler">The listener.</param>
        /// <exception cref="ArgumentNullException">Thrown if the given handler is null</exception>
        public Task<IRegistration> SetQueueEventHandlerAsync(IQueueEventStream handler)
        {
            return SetQueueEventHandlerAsync(handler, CancellationToken.None);
        }

        /// <summary>
        /// Sets the IQueueEventStream the handler for the stack to let the client know when a queue become ready or full.
        /// </summary>
        /// <param name="handler">The listener.</param>
        /// <exception cref="ArgumentNullException">Thrown if the given handler is null</exception>
        public async Task<IRegistration> SetQueueEventHandlerAsync(IQueueEventStream handler, CancellationToken cancellationToken)
        {
            if (handler == null)
            {
                throw new System.ArgumentNullException(nameof(handler));
            }

            // The returned registration is what the caller holds on to for this stream.
            return await queueEventHandlerRegistration.RegisterAsync(handler, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Closes a collection of client session.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>The number of clients that are selected.</returns>
        /// <exception cref="System.ArgumentNullException">filter</exception>
        /// <exception cref="InvalidFilterException">Thrown if the filter is invalid.</exception>
        public Task<int> CloseAsync(string filter)
        {
            return CloseAsync(filter, CancellationToken.None);
        }

        /// <summary>
        /// Closes a collection of client session.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current asynchronous operation.</param>
        /// <returns>The number of clients that are selected.</returns>
        /// <exception cref="System.ArgumentNullException">filter</exception>
        /// <exception cref="InvalidFilterException">Thrown if the filter is invalid.</exception>
        public async Task<int> CloseAsync(string filter, CancellationToken cancellationToken)
        {
            if (filter == null)
            {
                throw new System.ArgumentNullException(nameof(filter));
            }

            CloseClientFilterResult closeClientFilterResult =
                await closeFilterService.SendRequestAsync<CloseClientFilterResult>(
                    new CloseClientFilterRequest(filter), cancellationToken)
                .ConfigureAwait(false);

            // A filter that parses but matches nothing gives no errors and a count of zero, which
            // is returned rather than thrown.
            if (closeClientFilterResult.Errors.Count > 0)
            {
                throw new InvalidFilterException(
                    "Invalid filter.",
                    closeClientFilterResult.Errors);
            }

            // The count is of sessions selected by the filter, as reported by the server.
            return closeClientFilterResult.Selected;
        }

        /// <summary>
        /// Closes a client session.
        /// </summary>
        /// <param name="clientSessionId">The client session id.</param>
        public Task<object> CloseAsync(ISessionId clientSessionId)
        {
            return CloseAsync(clientSessionId, CancellationToken.None);
        }

        /// <summary>
        /// Closes a client session.
        /// </summary>
        /// <param name="clientSessionId">The client session id.</param>
        public async Task<object> CloseAsync(ISessionId clientSessionId, CancellationToken cancellationToken)
        {
            if (clientSessionId == null)
            {
                throw new System.ArgumentNullException(nameof(clientSessionId));
            }

            if (!(clientSessionId is IInternalSessionId internalSessionId))
            {
                throw new ArgumentException("Invalid session identifier.", nameof(clientSessionId));
            }

            return await this.closeService.SendRequestAsync<object>(
                new CloseClientRequest(internalSessionId),
                cancellationToken)
            .ConfigureAwait(false);
        }

        /// <summary>
        /// Set the message queue conflation policy of sessions matching a filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="conflate">if set to <c>true</c> [conflate].</param>
        /// <returns>Number of client sessions selected.</returns>
        /// <exception cref="System.ArgumentNullException">filter</exception>
        /// <exception cref="InvalidFilterException">Thrown if the filter is invalid.</exception>
        public Task<int> SetConflatedAsync(string filter, bool conflate)
        {
            return SetConflatedAsync(filter, conflate, CancellationToken.None);
        }

        /// <summary>
        /// Set the message queue conflation policy of sessions matching a filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="conflate">if set to <c>true</c> [conflate].</param>
        /// <returns>Number of client sessions selected.</returns>
        /// <exception cref="System.ArgumentNullException">filter</exception>
        /// <exception cref="InvalidFilterException">Thrown if the filter is invalid.</exception>
        public async Task<int> SetConflatedAsync(string filter, bool conflate, CancellationToken cancellationToken)
        {
            if (filter == null)
            {
                throw new System.ArgumentNullException(nameof(filter));
            }

            SetClientQueueConflationFilterResult filteredResult =
                await this.conflateFilterService.SendRequestAsync<SetClientQueueConflationFilterResult>(
                    new SetClientQueueConflationFilterRequest(filter, conflate), cancellationToken)
                .ConfigureAwait(false);

            if (filteredResult.Errors.Count > 0)
            {
                throw new InvalidFilterException(
                    "Invalid filter.",
                    filteredResult.Errors);
            }

            // This is the number of sessions selected by the filter, which may include sessions
            // whose policy was already the requested one.
            return filteredResult.Selected;
        }

        /// <summary>
        /// Set the message queue conflation policy of a specific client.
        /// </summary>
        /// <param name="clientSessionId">Session id of the client.</param>
        /// <param name="conflate">if set to <c>true</c> [conflate].</param>
        public Task<object> SetConflatedAsync(ISessionId clientSessionId, bool conflate)
        {
            return SetConflatedAsync(clientSessionId, conflate, CancellationToken.None);
        }
        
        /// <summary>
        /// Set the message queue conflation policy of a specific client.
        /// </summary>
        /// <param name="clientSessionId">Session id of the client.</param>
        /// <param name="conflate">if set to <c>true</c> [conflate].</param>
        /// <returns>Empty object.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the client session ID is not set.</exception>
        /// <exception cref="ArgumentException">Thrown if the session identifier is invalid.</exception>
        public async Task<object> SetConflatedAsync(ISessionId clientSessionId, bool conflate, CancellationToken cancellationToken)
        {
            if (clientSessionId == null)
            {
                throw new System.ArgumentNullException(nameof(clientSessionId));
            }

            if (!(clientSessionId is IInternalSessionId internalSessionId))
            {
                throw new ArgumentException("Invalid session identifier.", nameof(clientSessionId));
            }

            return await this.conflateService.SendRequestAsync<object>(
                new SetClientQueueConflationRequest(internalSessionId, conflate), cancellationToken)
            .ConfigureAwait(false);
        }

        /// <summary>
        /// Returns session from a given string.
        /// </summary>
        /// <param name="sessionIdAsString">Session ID of the session.</param>
        /// <returns>Session of the client.</returns>
        public ISessionId SessionIdFromString(string sessionIdAsString)
        {
            if (sessionIdAsString == null)
            {
                throw new ArgumentNullException(nameof(sessionIdAsString));
            }

            // Parsing and its failure on a malformed string are left to SessionId.FromString; only
            // null is checked here.
            return SessionId.FromString(sessionIdAsString);
        }

        /// <summary>
        /// Add a session event listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        /// <param name="parameters">The session event parameters.</param>
        public Task<IRegistration> AddSessionEventListenerAsync(ISessionEventStream listener, ISessionEventParameters parameters)
        {
            return AddSessionEventListenerAsync(listener, parameters, CancellationToken.None);
        }

        /// <summary>
        /// Add a session event listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        /// <param name="parameters">The session event parameters.</param>
        public async Task<IRegistration> AddSessionEventListenerAsync(ISessionEventStream listener, ISessionEventParameters parameters, CancellationToken cancellationToken)
        {
            // Parameters are checked before the listener, so with both null the parameters
            // argument is reported.
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            if (listener == null)
            {
                throw new ArgumentNullException(nameof(listener));
            }

            // Session event listeners share the session properties registration with
            // SetSessionPropertiesListener.
            return await this.sessionPropertiesRegistration.RegisterAsync(parameters, listener, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get a session lock.
        /// </summary>
        /// <param name="lockName">The lock name.</param>
        /// <returns>The session lock details.</returns>
        public Task<ISessionLockDetails> GetSessionLockAsync(string lockName)
        {
            return GetSessionLockAsync(lockName, CancellationToken.None);
        }

        /// <summary>
        /// Get a session lock.
        /// </summary>
        /// <param name="lockName">The lock name.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current asynchronous operation.</param>
        /// <returns>The session lock details.</returns>
        public async Task<ISessionLockDetails> GetSessionLockAsync(string lockName, CancellationToken cancellationToken)
        {
            // Only null is refused; an empty lock name is sent to the server as is.
            if (lockName == null)
            {
                throw new ArgumentNullException(nameof(lockName));
            }

            var getSessionLockResult = await
                getSessionLockService.SendRequestAsync<GetSessionLockResult>(lockName, cancellationToken).ConfigureAwait(false);
            return getSessionLockResult.LockDetails;
        }

        /// <summary>
        /// Get session locks.
        /// </summary>
        /// <returns>List of the session locks details.</returns>
        public Task<IReadOnlyDictionary<string, ISessionLockDetails>> GetSessionLocksAsync()
        {
            return GetSessionLocksAsync(CancellationToken.None);
        }

        /// <summary>
        /// Get session locks.
        /// </summary>
        /// <returns>List of the session locks details.</returns>
        public async Task<IReadOnlyDictionary<string, ISessionLockDetails>> GetSessionLocksAsync(CancellationToken cancellationToken)
        {
            // This request carries no body, so null is sent as the request value.
            var getSessionLocksResult = await
                getSessionLocksService.SendRequestAsync<GetSessionLocksResult>(null, cancellationToken).ConfigureAwait(false);
            return getSessionLocksResult.Details;
        }
    }
}
