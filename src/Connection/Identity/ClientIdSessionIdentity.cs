/*
 * Session identity built from an ASCII client ID string instead of a session ID; equality, hashing
 * and the text form all follow that string, and asking it for a session ID throws.
 */
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Session;
using System;
using System.Linq;
using System.Text;

namespace EvteNex.ClientInterface.Connection.Identity
{
	internal sealed class ClientIdSessionIdentity : ISessionIdentity
	{
		public static ClientIdSessionIdentity ParseASCII(byte[] bytes)
		{
			// Only bytes from 32 to 127 inclusive are accepted; an empty array passes and yields
			// an empty ID.
			if (bytes.Select(t => t & 0xFF).Any(c => c < 32 || c > 127))
			{
				throw new ArgumentException("Invalid client ID.");
			}

			return new ClientIdSessionIdentity(Encoding.ASCII.GetString(bytes));
		}

		private readonly string id;

		private ClientIdSessionIdentity(string id)
		{
			this.id = id;
		}

		public IInternalSessionId ToSessionId()
		{
			// A client ID has no session ID form, so any caller that reaches this gets
			// InvalidOperationException.
			throw new InvalidOperationException("Not a session Id.");
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			var clientIdSessionIdentity = obj as ClientIdSessionIdentity;
			return clientIdSessionIdentity != null && id == clientIdSessionIdentity.id;
		}

		public override int GetHashCode()
		{
			return id.GetHashCode();
		}

		public override string ToString()
		{
			return id;
		}
	}
}
