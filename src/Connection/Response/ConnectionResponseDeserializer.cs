/*
 * Reads a connection response from a byte buffer in this order: protocol byte, protocol version,
 * response code, then for success codes the session ID, token, ping period and, after a
 * reconnection, the recovery sequence.
 */
using System;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Connection.Identity;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialization;
using EvteNex.DiffusionCore.Connection.CommonProtocol.Clients.Token;

namespace EvteNex.ClientInterface.Connection.Response
{
	internal sealed class ConnectionResponseDeserializer : AbstractByteBufferDeserializer<ConnectionResponse>
	{
		private readonly IByteBufferDeserializer<ISessionToken> tokenDeserializer = new SessionTokenDeserializer();

		private ResponseCode ConvertResponseCode(byte b)
		{
			try
			{
				return ResponseCode.FromByte(b);
			}
			catch (ArgumentException e)
			{
				// Unknown code bytes are rewrapped so that callers see a deserialization error
				// instead of ArgumentException.
				throw new DeserializationException("Unknown response code.", e);
			}
		}

		protected override IDeserialized<ConnectionResponse> DoRead(ByteBuffer source)
		{
			// A wrong protocol byte or version returns Unrecognised instead of throwing, and stops
			// before the code is read.
			if (source.Get() != ProtocolConstants.PROTOCOL_BYTE)
			{
				return Unrecognised();
			}
			if (source.Get() != ProtocolConstants.PROTOCOL_VERSION)
			{
				return Unrecognised();
			}
			var responseCode = ConvertResponseCode(source.Get());
			if (responseCode.IsSuccess )
			{
				// The reads follow the wire layout: two 64-bit values form the session ID, and the
				// token follows them.
				var identifier = SessionIdentityParser.ForSessionId(new InternalSessionId(source.GetInt64(), source.GetInt64()));
				var tokenDeserialized = tokenDeserializer.Read(source);
				if (tokenDeserialized.Result == DeserializationResult.INSUFFICIENT_DATA)
				{
					return InsufficientData();
				}

				long systemPingPeriod = -1;
				systemPingPeriod = source.GetInt64();

				var recoverySequence = 0;
				// Only RECONNECTED carries a 32-bit recovery sequence;
				// RECONNECTED_WITH_MESSAGE_LOSS does not carry one and keeps 0.
				if (responseCode == ResponseCode.RECONNECTED)
				{
					recoverySequence = source.GetInt32();
				}

				return Success(new ConnectionResponse(
					responseCode,
					identifier,
					tokenDeserialized.Value,
					systemPingPeriod,
					recoverySequence));
			}
			// Failure codes consume only the three header bytes.
			return Success(new ConnectionResponse(responseCode, null, null, -1, 0));
		}
	}
}
