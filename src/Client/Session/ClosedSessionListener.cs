using System;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// Internal session listener that runs an action when the session closes.
    /// </summary>
    internal sealed class ClosedSessionListener : IInternalSessionListener
    {
        /// <summary>
        /// The action run when the session moves to a closed state.
        /// </summary>
        private readonly Action onClosed;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="onClosed">The action run when the session closes.</param>
        public ClosedSessionListener(Action onClosed)
        {
            this.onClosed = onClosed;
        }

        public void OnSessionEvent(IInternalSession session, SessionState oldState, SessionState newState)
        {
            // A closed state is terminal, so the action runs at most once per session; every other
            // change is ignored.
            if (newState.Closed)
            {
                onClosed?.Invoke();
            }
        }
    }
}
