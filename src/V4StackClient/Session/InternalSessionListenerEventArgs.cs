using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.V4StackClient.Session
{
    /// <summary>
    /// This carries one state change of a session. The old and new states are fixed when it is
    /// constructed.
    /// </summary>
    class InternalSessionListenerEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the session the event happened on.
        /// </summary>
        /// <value>
        /// The session, as a <see cref="IInternalSession"/> instance.
        /// </value>
        public IInternalSession Session { get; private set; }
        /// <summary>
        /// Gets the old session state.
        /// </summary>
        /// <value>
        /// The old state.
        /// </value>
        public SessionState OldState { get; private set; }
        /// <summary>
        /// Gets the new session state.
        /// </summary>
        /// <value>
        /// The new session state.
        /// </value>
        public SessionState NewState { get; private set; }

        public InternalSessionListenerEventArgs(IInternalSession session, SessionState oldState, SessionState newState)
        {
            // None of the arguments are null-checked, so listeners may receive null values.
            Session = session;
            OldState = oldState;
            NewState = newState;
        }
    }
}
