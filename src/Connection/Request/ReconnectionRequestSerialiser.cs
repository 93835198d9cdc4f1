/*
 * Writes a reconnection request: the same two leading bytes as a connection request, then a
 * request-type byte, the capabilities byte and the session token.
 */
using EvteNex.ClientInterface.Connection.Session.Token;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialisation;
using EvteNex.DiffusionCore.Connection.CommonProtocol.Clients.Token;

namespace EvteNex.ClientInterface.Connection.Request
{
	/// <summary>
	/// Serialiser for the ReconnectionRequest class.
	/// </summary>
	internal sealed class ReconnectionRequestSerialiser : AbstractByteBufferSerialiser<ReconnectionRequest>
	{
		/// <summary>
		/// One token serialiser is held per instance and reused for every write.
		/// </summary>
		private readonly SessionTokenSerialiser tokenSerialiser = new SessionTokenSerialiser();

		protected override void DoWrite(ByteBuffer destination, ReconnectionRequest request)
		{
			destination.Put(ProtocolConstants.PROTOCOL_BYTE);
			destination.Put((byte)10);
			// This type byte sits where a connection request puts its capabilities.
			destination.Put(ConnectionRequestType.RECONNECTION_REQUEST.AsByte());

			destination.Put(request.Capabilities.AsByte());

			tokenSerialiser.Write(destination, request.Token);
		}
	}
}
