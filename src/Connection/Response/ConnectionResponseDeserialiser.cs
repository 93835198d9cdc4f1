using System;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Connection.Identity;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.CommonProtocol.Clients.Token;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialisation;

namespace EvteNex.ClientInterface.Connection.Response
{
	/// <summary>
	/// Deserialiser for the ConnectionResponse class.
	/// </summary>
	internal sealed class ConnectionResponseDeserialiser : AbstractByteBufferDeserialiser<ConnectionResponse>
	{
		private readonly IByteBufferDeserialiser<ISessionToken> tokenDeserialiser = new SessionTokenDeserialiser();

		/// <summary>
		/// Deserialise a ConnectionResponse object from a stream.
		/// </summary>
		/// <param name="source">The stream containing the data to be deserialised.</param>
		/// <returns>The deserialised ConnectionResponse object.</returns>
		protected override IDeserialised<ConnectionResponse> DoRead(ByteBuffer source)
		{
			// The first two bytes must match the protocol byte and version; any other value means
			// the stream is not a response this client understands, so it is reported as
			// unrecognised rather than parsed further.
			if (source.Get() != ProtocolConstants.PROTOCOL_BYTE)
				return Unrecognised();

			if (source.Get() != ProtocolConstants.PROTOCOL_VERSION)
				return Unrecognised();

			// else got the right protocol:
			// which response code did we get?
			ResponseCode code = ConvertResponseCode(source.Get());

			// get the session, session token and reconnection interval if connected OK
			if (code.IsSuccess)
			{
				// new response contains the Long-form session identity
				ISessionIdentity sessionId =
					SessionIdentityParser.ForSessionId(new InternalSessionId(source.GetInt64(), source.GetInt64()));

				// use the new format session token
				IDeserialised<ISessionToken> tokenResponse = tokenDeserialiser.Read(source);

				// A session token split across reads leaves the buffer incomplete; returning
				// insufficient data lets the caller retry once more bytes arrive.
				if (tokenResponse.Result == DeserialisationResult.INSUFFICIENT_DATA)
					return InsufficientData();

				// The interval is read straight after the token, so the field order here must
				// match the server's write order exactly.
				long reconnectInterval = -1;
				reconnectInterval = source.GetInt64();

				int minReconnectDelay = 0;

				// Read the minimum reconnection back-off if successfully reconnected
				if (code == ResponseCode.RECONNECTED)
				{
					minReconnectDelay = source.GetInt32();
				}

				return Success(new ConnectionResponse(code, sessionId, tokenResponse.Value, reconnectInterval,
					minReconnectDelay));
			}

			// Failure responses carry no session data, so identity and token are null, the
			// interval -1 and the delay 0.
			return Success(new ConnectionResponse(code, null, null, -1, 0));
		}

		/// <summary>
		/// Maps an unknown code byte to a deserialisation error so the caller sees a protocol fault
		/// rather than a bare argument error.
		/// </summary>
		private ResponseCode ConvertResponseCode(byte b)
		{
			try
			{
				return ResponseCode.FromByte(b);
			}
			catch (ArgumentException e)
			{
				throw new DeserialisationException("Unknown response code.", e);
			}
		}
	}
}
