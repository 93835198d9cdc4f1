using System;
using EvteNex.ClientInterface.Client.Session;


namespace EvteNex.ClientInterface.Client.Args {

    /// <summary>
    /// Provides data for the <code>SessionStateChanged</code> event that occurs when a
    /// session's state has changed.
    /// <para/>
    /// <b>Note:</b> Applications should not retain references to the session
    /// provided in the event arguments due to potential memory leaks and other
    /// unexpected behaviors.
    /// </summary>
    public class SessionStateChangedEventArgs : EventArgs {

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <returns>The session.</returns>
        public ISession Session { get; private set; }

        /// <summary>
        /// Gets the old state.
        /// </summary>
        /// <returns>The state the session was in before the event.</returns>
        public SessionState OldState { get; private set; }

        /// <summary>
        /// Gets the new state.
        /// </summary>
        /// <returns>The new state that the session is in.</returns>
        public SessionState NewState { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="SessionStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="oldState">The old state.</param>
        /// <param name="newState">The new state.</param>
        public SessionStateChangedEventArgs(ISession session, SessionState oldState, SessionState newState) {
            // The values are set once here; the private setters stop handlers from changing them
            // afterwards.
            this.Session = session;
            // Both states are saved as they stood when the change happened, so they are still
            // correct even if the session moves on again later.
            this.OldState = oldState;
            this.NewState = newState;
        }
    }
}
