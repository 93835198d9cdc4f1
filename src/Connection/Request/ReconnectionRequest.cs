/*
 * Holds what a client sends to resume a session: its capabilities, the session token, and the
 * available client and last server sequence numbers.
 */
using System;
using EvteNex.DiffusionCore.Connection.CommonProtocol.Clients.Token;

namespace EvteNex.ClientInterface.Connection.Request
{
	internal readonly ref struct ReconnectionRequest
	{
		public ISessionToken Token { get; }

		public int AvailableClientSequence { get; }

		public int LastServerSequence { get; }

		public ConnectionCapabilities Capabilities { get; }

		public ReconnectionRequest(
			ConnectionCapabilities capabilities,
			ISessionToken token,
			int availableClientSequence,
			int lastServerSequence)
		{
			// Only the token is checked for null; both sequence numbers are stored without
			// validation.
			Token = token ?? throw new ArgumentNullException(nameof(token));
			Capabilities = capabilities;
			AvailableClientSequence = availableClientSequence;
			LastServerSequence = lastServerSequence;
		}

		public override string ToString()
		{
			return
				$"Capabilities={Capabilities}, " +
				$"Token={Token}, " +
				$"AvailableClientSequence={AvailableClientSequence}, " +
				$"LastServerSequence={LastServerSequence}";
		}
	}
}
