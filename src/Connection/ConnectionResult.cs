/*
 * Wraps a connection response that must carry a success code (OK, RECONNECTED or
 * RECONNECTED_WITH_MESSAGE_LOSS); any other code makes the constructor throw ArgumentException.
 */
using System;
using EvteNex.ClientInterface.Connection.Response;

namespace EvteNex.ClientInterface.Connection
{
	internal sealed class ConnectionResult
	{
		public ConnectionResponse Response { get; private set; }

		public ConnectionResult(ConnectionResponse response)
		{
			if (!response.Code.IsSuccess)
			{
				throw new ArgumentException("Response must be successful.");
			}
			Response = response;
		}
	}
}
