using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.V4StackClient.Session {
    /// <summary>
    /// Listens for changes of state of an <see cref="IInternalSession"/>.
    /// </summary>
    internal interface IInternalSessionListener {
        /// <summary>
        /// Called after the state of the session has changed.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="oldState">The state before the change.</param>
        /// <param name="newState">The state after the change.</param>
        void OnSessionEvent(IInternalSession session, SessionState oldState, SessionState newState);
    }
}
