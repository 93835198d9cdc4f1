/*
 * Writes a message as a binary frame: a prefix byte, a payload length in one of three sizes, then
 * the message bytes.
 */
using System.IO;
using EvteNex.ClientInterface.Connection.Response;
using EvteNex.ClientInterface.Messaging;

namespace EvteNex.ClientInterface.Connection.Protocols
{
	internal sealed class WebSocketProtocol : IConnectionProtocol
	{
		public void Write(IMessage message, Stream outputStream)
		{
			outputStream.WriteByte(ProtocolConstantsEx.WebSocket.BINARY_FRAME_PREFIX);

			var length = message.Size + 1; // +1 byte for the message type

			// Lengths under 126 fit in one byte; lengths up to 65535 write a marker byte and then
			// two big-endian bytes; larger lengths write a marker and then eight bytes. For
			// example, a Size of 200 gives a length of 201, written as the two-byte marker
			// followed by 0x00 0xC9.
			if (length < 126)
			{
				outputStream.WriteByte((byte)length);
			}
			else if (length <= ushort.MaxValue)
			{
				outputStream.WriteByte(ProtocolConstantsEx.WebSocket.PAYLOAD_LENGTH_SIZE2);

				var bytes = FlexibleBitConverter.GetBytes((short)length, ByteOrder.MostSignificantByte);
				outputStream.Write(bytes, 0, bytes.Length);
			}
			else
			{
				outputStream.WriteByte(ProtocolConstantsEx.WebSocket.PAYLOAD_LENGTH_SIZE8);

				var bytes = FlexibleBitConverter.GetBytes((long)length, ByteOrder.MostSignificantByte);
				outputStream.Write(bytes, 0, bytes.Length);
			}

			message.Write(outputStream);
		}
	}
}
