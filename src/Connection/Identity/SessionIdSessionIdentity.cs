/*
 * Session identity that wraps an internal session ID and hands equality, hashing, the text form
 * and ToSessionId to that ID.
 */
using System;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Connection.Identity
{
	internal sealed class SessionIdSessionIdentity : ISessionIdentity
	{
		private readonly IInternalSessionId sessionId;

		public SessionIdSessionIdentity(IInternalSessionId sessionId)
		{
			this.sessionId = sessionId;
		}

		public IInternalSessionId ToSessionId()
		{
			return sessionId;
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			var sessionIdSessionIdentity = obj as SessionIdSessionIdentity;
			// The wrapped IDs are compared with their own Equals, so two distinct identities that
			// wrap equal IDs are equal.
			return sessionIdSessionIdentity != null && sessionId.Equals(sessionIdSessionIdentity.sessionId);
		}

		public override int GetHashCode()
		{
			return sessionId.GetHashCode();
		}

		public override string ToString()
		{
			return sessionId.ToString();
		}
	}
}
