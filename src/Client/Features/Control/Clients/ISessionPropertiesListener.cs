using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// Event notification handler interface for session properties events.
    /// </summary>
    [System.Obsolete("Deprecated since 6.12. Use IClientControl.AddSessionEventListenerAsync instead.")]
    public interface ISessionPropertiesListener : EvteNex.ClientInterface.Client.Callbacks.IServerHandler
    {
        /// <summary>
        /// Notify a session creation.
        /// <para>
        /// This is the first notification to a client for a given session.
        /// </para>
        /// </summary>
        /// <param name="sessionId">the session identifier.</param>
        /// <param name="properties">the session properties.</param>
        void OnSessionOpen(ISessionId sessionId, IDictionary<string, string> properties);

        /// <summary>
        /// Notify an event on a session.
        /// <para>
        /// This may be an update, or the initial notification of the values of the requested properties.
        /// </para>
        /// </summary>
        /// <param name="sessionId">the session identifier.</param>
        /// <param name="eventType">the type of event.</param>
        /// <param name="properties">the full set of requested properties.</param>
        /// <param name="previousValues">the set of requested properties that changed.</param>
        void OnSessionEvent(ISessionId sessionId,
                            SessionPropertiesListenerEventType? eventType,
                            IDictionary<string, string> properties,
                            IDictionary<string, string> previousValues);

        /// <summary>
        /// Notify a session closure.
        /// <para>
        /// This is the final notification to a client for a given session.
        /// </para>
        /// </summary>
        /// <param name="sessionId">the session identifier.</param>
        /// <param name="properties">the session properties.</param>
        /// <param name="closeReason">The reason that the session closed.</param>
        void OnSessionClose(ISessionId sessionId,
                            IDictionary<string, string> properties,
                            CloseReason closeReason);
    }
}
