using System;

namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>
	/// The SessionListener Event Args, which holds session state information.
	/// </summary>
	public sealed class SessionListenerEventArgs
		: EventArgs
	{
		/// <summary>
		/// The session
		/// </summary>
		public ISession Session { get; }

		/// <summary>
		/// The previous state
		/// </summary>
		public SessionState OldState { get; }

		/// <summary>
		/// The new state
		/// </summary>
		public SessionState NewState { get; }

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="SessionListenerEventArgs"/>
		/// class.
		/// </summary>
		/// <param name="session">
		/// the 'owning' session.
		/// </param>
		/// <param name="oldState">
		/// the old <see cref="SessionState"/>
		/// </param>
		/// <param name="newState">
		/// the new <see cref="SessionState"/>
		/// </param>
		internal SessionListenerEventArgs(
			ISession session,
			SessionState oldState,
			SessionState newState )
		{
			// No null checks are made here, so the creator must supply a session and both states.
			Session = session;
			OldState = oldState;
			NewState = newState;
		}
	}
}
