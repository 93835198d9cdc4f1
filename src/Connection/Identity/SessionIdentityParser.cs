/*
 * Turns raw ASCII bytes into a session identity, trying a session ID first and falling back to a
 * client ID.
 */
using System;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Connection.Identity
{
	static class SessionIdentityParser
	{
		public static ISessionIdentity Parse(byte[] bytes)
		{
			try
			{
				return ForSessionId(InternalSessionId.ParseAscii(bytes));
			}
			catch (FormatException)
			{
				// Either parse failure falls back to client ID parsing, which throws
				// ArgumentException itself if any byte lies outside 32 to 127.
				return ClientIdSessionIdentity.ParseASCII(bytes);
			}
			catch (ArgumentException)
			{
				return ClientIdSessionIdentity.ParseASCII(bytes);
			}
		}

		public static ISessionIdentity ForSessionId(IInternalSessionId sessionId)
		{
			return new SessionIdSessionIdentity(sessionId);
		}
	}
}
