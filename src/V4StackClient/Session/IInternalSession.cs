using System;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.V4StackClient.Session {
    /// <summary>
    /// The internal view of a session: its connection state machine, its open conversations and
    /// the services it can call.
    /// </summary>
    internal interface IInternalSession {
        /// <summary>
        /// Gets or sets the principal of the session: the one it was opened with, until a change of
        /// principal is accepted by the server.
        /// </summary>
        string Principal { get; set; }

        /// <summary>
        /// Gets the locator used to obtain references to the server's services.
        /// </summary>
        IServiceLocator ServiceLocator { get; }

        /// <summary>
        /// Gets the session id assigned by the server, or null before the session has connected.
        /// </summary>
        IInternalSessionId SessionId { get; }

        /// <summary>
        /// Gets the set of open conversations. The set may be replaced after a reconnection.
        /// </summary>
        IConversationSet Conversations { get; }

        /// <summary>
        /// Gets the current state of the session.
        /// </summary>
        SessionState State { get; }

        /// <summary>
        /// Raised for each error reported through <see cref="OnError"/>.
        /// </summary>
        event Action<ISessionError> ErrorNotified;

        /// <summary>
        /// Opens the connection, blocking until the session is connected or has failed.
        /// </summary>
        void Connect();

        /// <summary>
        /// Adds a listener that is told of every change of state.
        /// </summary>
        /// <param name="listener">The listener.</param>
        void AddListener(IInternalSessionListener listener);

        /// <summary>
        /// Notifies the session that a system ping has been received from the server.
        /// </summary>
        void OnSystemPing();

        /// <summary>
        /// Closes the session at the client's request.
        /// </summary>
        void Close();

        /// <summary>
        /// Reports an error that does not close the session.
        /// </summary>
        /// <param name="sessionError">The error.</param>
        void OnError(ISessionError sessionError);

        /// <summary>
        /// Moves the session to a new state unless it is already closed.
        /// </summary>
        /// <param name="newState">The new state.</param>
        /// <returns>True if the state changed.</returns>
        bool SetState(SessionState newState);
    }
}
