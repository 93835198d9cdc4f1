using System.ComponentModel;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// An event that occurs on a session.
    /// </summary>
    /// <since>5.5</since>
    internal sealed class SessionDetailsEvent : AbstractContextInjectable
    {
        /// <summary>
        /// An enum with the different session event types.
        /// </summary>
        /// <since>5.5</since>
        public enum EventType
        {
            /// <summary>
            /// When a session is opened or authenticated.
            /// </summary>
            /// <since>5.5</since>
            OPEN,

            /// <summary>
            /// When a session is updated.
            /// </summary>
            /// <since>5.5</since>
            UPDATE,

            /// <summary>
            /// When a session is closed.
            /// </summary>
            /// <since>5.5</since>
            CLOSE
        }

        /// <summary>
        /// The type of event
        /// </summary>
        /// <since>5.5</since>
        public EventType Type { get; private set; }

        /// <summary>
        /// The Session ID the event is associated with.
        /// </summary>
        /// <since>5.5</since>
        public ISessionId SessionId { get; private set; }

        /// <summary>
        /// Any additional client details associated with the event.
        /// </summary>
        /// <since>5.5</since>
        public ISessionDetails SessionDetails { get; private set; }

        /// <summary>
        /// Any additional close reason associated with the event.
        /// </summary>
        /// <since>5.5</since>
        public CloseReason CloseReason { get; private set; }

        /// <summary>
        /// Create a session details event with the required information.
        /// </summary>
        /// <param name="type">the type of event.</param>
        /// <param name="sessionId">the session id the event is associated with.</param>
        /// <param name="details">any additional details associated with the event.</param>
        /// <param name="closeReason">the reason the session has been closed/lost.</param>
        public SessionDetailsEvent(EventType type, ISessionId sessionId, ISessionDetails details, CloseReason closeReason)
            : this(type, sessionId, details, closeReason, null)
        {
        }

        /// <summary>
        /// Create a session details event with the required information.
        /// </summary>
        /// <param name="type">the type of event.</param>
        /// <param name="sessionId">the session id the event is associated with.</param>
        /// <param name="details">any additional details associated with the event.</param>
        /// <param name="closeReason">the reason the session has been closed/lost.</param>
        /// <param name="conversationId">the conversation ID associated with the event.</param>
        public SessionDetailsEvent(EventType type, ISessionId sessionId, ISessionDetails details, CloseReason closeReason, ConversationId conversationId)
            : base(conversationId)
        {
            // Nothing here checks that CloseReason fits the type: the factories pass null for OPEN
            // and UPDATE and a reason only for CLOSE.
            this.SessionId = sessionId;
            this.SessionDetails = details;
            this.Type = type;
            this.CloseReason = closeReason;
        }

        /// <summary>
        /// Create an open session event.
        /// </summary>
        /// <param name="sessionId">the session id.</param>
        /// <param name="details">the client details.</param>
        /// <returns>the event.</returns>
        public static SessionDetailsEvent CreateSessionOpenEvent(ISessionId sessionId, ISessionDetails details)
        {
            // Open and update events carry no close reason, so null is passed.
            return new SessionDetailsEvent(EventType.OPEN, sessionId, details, null);
        }

        /// <summary>
        /// Create an update session event.
        /// </summary>
        /// <param name="sessionId">the session id.</param>
        /// <param name="details">the client details.</param>
        /// <returns>the event.</returns>
        public static SessionDetailsEvent CreateSessionUpdateEvent(ISessionId sessionId, ISessionDetails details)
        {
            return new SessionDetailsEvent(EventType.UPDATE, sessionId, details, null);
        }

        /// <summary>
        /// Create a closed session event.
        /// </summary>
        /// <param name="sessionId">the session id.</param>
        /// <param name="details">the client details.</param>
        /// <param name="closeReason">the reason the session was lost/closed.</param>
        /// <returns>the event.</returns>
        public static SessionDetailsEvent CreateSessionCloseEvent(ISessionId sessionId, ISessionDetails details, CloseReason closeReason)
        {
            return new SessionDetailsEvent(EventType.CLOSE, sessionId, details, closeReason);
        }

        /// <inheritdoc />
        [Localizable(false)]
        public override string ToString()
        {
            // The close reason is shown only for CLOSE events, e.g. "SessionDetailsEvent :
            // CLOSE(reason) : id : details : context".
            return GetType().Name + " : " +
                (Type != EventType.CLOSE ? Type.ToString() : Type + "(" + CloseReason + ")") +
                " : " + SessionId +
                " : " + SessionDetails +
                " : " + GetContextUnchecked();
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The close reason is compared by reference, which holds when reasons are shared
            // instances such as those FromCode returns. The other fields use Equals, and the
            // conversation context is compared through base.Equals.
            var other = obj as SessionDetailsEvent;
            return other != null && base.Equals(other) && Type == other.Type &&
                    Equals(SessionId, other.SessionId) && Equals(SessionDetails, other.SessionDetails) &&
                    ReferenceEquals(CloseReason, other.CloseReason);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash uses the same fields as Equals, so equal events hash alike.
            return HashCode.Calculate<object>(base.GetHashCode(), Type, SessionId, SessionDetails, CloseReason);
        }
    }
}
