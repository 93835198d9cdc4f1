using System;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// Internal session listener implementation.
    /// </summary>
    internal sealed class SessionListener : IInternalSessionListener
    {
        /// <summary>
        /// The registered on state changed listener.
        /// </summary>
        private readonly Action<SessionState, SessionState> onStateChanged;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="onStateChanged">The registered on state changed listener.</param>
        public SessionListener(Action<SessionState, SessionState> onStateChanged)
        {
            this.onStateChanged = onStateChanged;
        }

        public void OnSessionEvent(IInternalSession session, SessionState oldState, SessionState newState)
        {
            // The session passed in is ignored; only the two states are forwarded, and a null
            // callback is skipped.
            onStateChanged?.Invoke(oldState, newState);
        }
    }
}
