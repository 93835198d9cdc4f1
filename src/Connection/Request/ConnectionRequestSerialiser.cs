/*
 * Writes a connection handshake into a byte buffer: protocol byte, a fixed second byte,
 * capabilities, the principal as UTF-8, then credentials in a form chosen by the client's
 * capabilities, closed by a record delimiter and message separator.
 */
using System;
using EvteNex.ClientInterface.Client.Security.Principal;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialisation;

namespace EvteNex.ClientInterface.Connection.Request
{
	/// <summary>
	/// Serialiser for the ConnectionRequest class.
	/// </summary>
	internal sealed class ConnectionRequestSerialiser : AbstractByteBufferSerialiser<ConnectionRequest>
	{
		/// <summary>
		/// Serialise a ConnectionRequest object to a stream.
		/// </summary>
		/// <param name="destination">The stream to serialise to.</param>
		/// <param name="request">The ConnectionRequest object to be serialised.</param>
		protected override void DoWrite(ByteBuffer destination, ConnectionRequest request)
		{
			destination.Put(ProtocolConstants.PROTOCOL_BYTE);
			destination.Put((byte)10);

			destination.Put(request.Capabilities.AsByte());

			destination.PutUtf8(request.Principal);

			var credentials = request.Credentials;

			// Unified-API clients tunnel any credential type as an encoded string; other clients
			// may send only plain passwords, as raw bytes, while NONE adds no field at all.
			if (request.Capabilities.IsUnifiedApi)
			{
				destination.Put(Protocol4Constants.P4_FIELD_DELIMITER);

				destination.PutUtf8(Protocol4CredentialsTunnel.EncodeAsString(credentials));
			}
			else if (credentials.Type == CredentialsType.PLAIN_PASSWORD)
			{
				destination.Put(Protocol4Constants.P4_FIELD_DELIMITER);
				var encoded = credentials.ToBytes();
				destination.Put(encoded, 0, encoded.Length);
			}
			else if (credentials.Type != CredentialsType.NONE)
			{
				// By this point the header and principal bytes are already in destination.
				throw new ArgumentException("Only NONE and PLAIN_PASSWORD credentials are supported for non-UCI clients.");
			}
			// Both terminators follow every accepted case, including NONE with no credentials
			// field.
			destination.Put(Protocol4Constants.P4_RECORD_DELIMITER);
			destination.Put(Protocol4Constants.P4_MESSAGE_SEPARATOR);
		}
	}
}
