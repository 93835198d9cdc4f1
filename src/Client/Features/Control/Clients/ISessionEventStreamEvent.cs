using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// A session event stream event represents an event on the server
    /// relating to the state of client sessions.
    /// </summary>
    public interface ISessionEventStreamEvent
    {
        /// <summary>
        /// Gets the session identifier of the event.
        /// </summary>
        /// <returns>The identifier of the session.</returns>
        ISessionId SessionId { get; }

        /// <summary>
        /// Gets the event type.
        /// </summary>
        /// <returns>the event type.</returns>
        SessionEventStreamEventType SessionEventStreamEventType { get; }

        /// <summary>
        /// Gets the session event state of this event.
        ///
        /// <para>
        /// All events for the same client session will have the same state, which can be either
        /// primary or secondary. The first event provided is always for the primary state. Secondary
        /// state events will only ever be available in a multiple server cluster environment.
        /// </para>
        ///
        /// <para>
        /// When only one server is in play, the server part may be safely ignored. However, in a
        /// cluster environment, all events should be aggregated e.g. for the timestamps in order to
        /// get a view of the latest values across the entire system.
        /// </para>
        /// <para>Events for a client session are sent from servers in order.</para>
        /// </summary>
        /// <returns><see cref="SessionEventStreamEventState"/></returns>
        SessionEventStreamEventState SessionEventStreamEventState { get;  }

        /// <summary>
        /// Will return <c>true</c> if this session event relates to a new session,
        /// i.e. there was no existing state for the client session.
        ///
        /// <para>
        /// This allows a listener to handle the first event it receives for a client session.
        /// </para>
        /// <para>
        /// When using a session event stream with anything but the latest view, this can be used to
        /// allow the listener to detect whether there may be any missing state between the requested
        /// timestamp and the event provided. If an open event is detected e.g during a resynch, then it
        /// implies that a session was closed during the desynchronisation, and there is some state
        /// that needs to be cleared down.
        /// </para>
        /// </summary>
        /// <returns>
        /// <c>true</c> if this session is currently connected, at the time it was detected.
        /// </returns>
        bool IsOpenEvent { get; }

        /// <summary>
        /// Gets all session properties and their latest values
        /// at the time of an open or close event.
        /// </summary>
        /// <returns>the properties of this session.</returns>
        IReadOnlyDictionary<string, string> Properties { get; }

        /// <summary>
        /// Gets only the changed session properties and their values since the
        /// last event of the same type.
        /// </summary>
        /// <returns>the properties that have changed.</returns>
        IReadOnlyDictionary<string, string> ChangedProperties { get; }

        /// <summary>
        ///  Gets the close reason for a client session that closed.
        ///  See also IClientSession.GetCloseReasonAsync
        /// <para>
        /// In the event that the client session has not stored the close reason, then UNKNOWN
        /// is returned.
        /// </para>
        /// </summary>
        CloseReason CloseReason { get; }
    }
}
