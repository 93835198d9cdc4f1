using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.V4StackClient.Session;
using System;

namespace EvteNex.ClientInterface.Client.Features
{
	/// <summary>
	/// Base class for all feature implementations
	/// </summary>
	internal abstract class Feature : IFeature
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="internalSession">The session using this feature.</param>
		protected Feature(ISession session, IInternalSession internalSession)
		{
			// Both sessions are required; null throws ArgumentNullException at construction, so
			// members use them unchecked.
			this.Session = session ?? throw new ArgumentNullException(nameof(session));
			this.InternalSession = internalSession ?? throw new ArgumentNullException(nameof(internalSession));
		}

		public ISession Session { get; }

		/// <summary>
		/// HACK: storage of the implementation's session reference, until we have
		/// simplified the protocol implementations.  This is not safe to use long
		/// term, but it will allow us to get most of the protocols working.
		/// </summary>
		/// <value>The internal session.</value>
		protected IInternalSession InternalSession { get; }

		/// <inheritdoc/>
		public override string ToString()
		{
			// Uses the concrete type name, giving "Pings-" followed by the session ID for a ping
			// feature.
			return string.Format("{0}-{1}", this.GetType().Name, this.InternalSession.SessionId);
		}
	}
}
