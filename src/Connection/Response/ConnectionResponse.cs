/*
 * Immutable result of a connection or reconnection attempt: a response code plus, for success
 * codes, the session identity, token, ping period and recovery sequence. The factory methods build
 * the three shapes, and RecoverySequence can be read only for a RECONNECTED response.
 */
using System;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Connection.Identity;
using EvteNex.DiffusionCore.Connection.CommonProtocol.Clients.Token;

namespace EvteNex.ClientInterface.Connection.Response
{
	internal sealed class ConnectionResponse
	{
		public static ConnectionResponse CreateConnectionResponse(
			IInternalSessionId sessionId,
			ISessionToken sessionToken,
			long systemPingPeriod)
		{
			// A fresh connection always reports OK with a recovery sequence of 0.
			return new ConnectionResponse(
				ResponseCode.OK,
				SessionIdentityParser.ForSessionId(sessionId),
				sessionToken,
				systemPingPeriod,
				0);
		}

		public static ConnectionResponse CreateReconnectionResponse(
			ResponseCode responseCode,
			IInternalSessionId sessionId,
			ISessionToken sessionToken,
			long systemPingPeriod,
			int recoverySequence)
		{
			return new ConnectionResponse(
				responseCode,
				SessionIdentityParser.ForSessionId(sessionId),
				sessionToken,
				systemPingPeriod,
				recoverySequence);
		}

		public static ConnectionResponse CreateResponse(ResponseCode responseCode)
		{
			// This is the failure shape: no identity and no token, with -1 as the ping period.
			return new ConnectionResponse(responseCode, null, null, -1, 0);
		}

		public ISessionIdentity Identity { get; private set; }

		public ISessionToken SessionToken { get; private set; }

		public ResponseCode Code { get; private set; }

		public long SystemPingPeriod { get; private set; }

		private readonly int recoverySequence;
		public int RecoverySequence
		{
			get
			{
				// This compares against the shared instance by reference, so even
				// RECONNECTED_WITH_MESSAGE_LOSS throws here, and callers check Code before reading
				// the value.
				if (Code != ResponseCode.RECONNECTED)
				{
					throw new InvalidOperationException("Response code: " + Code);
				}
				return recoverySequence;
			}
		}

		public ConnectionResponse(
			ResponseCode code,
			ISessionIdentity identifier,
			ISessionToken sessionToken,
			long systemPingPeriod,
			int recoverySequence)
		{
			Code = code;
			// The identity is taken as given, so a client ID identity can be stored here as well
			// as a session ID identity.
			Identity = identifier;
			SessionToken = sessionToken;
			SystemPingPeriod = systemPingPeriod;
			this.recoverySequence = recoverySequence;
		}

		public override string ToString()
		{
			return string.Format("{0} session {1}", Code, Identity);
		}
	}
}
