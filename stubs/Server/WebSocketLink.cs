// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its WebSocket transport: the HTTP upgrade that the client's
// connection stack sends, and the frames that carry one message each.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EvteNex.ClientInterface.Connection.Protocol.WebSocket;
using EvteNex.DiffusionCore.Connection.Connectors.ExternalClient;

namespace EvteNex.StandIn.Server
{
    /// <summary>
    /// One client connection after the upgrade: reads the client's (masked) frames and writes
    /// unmasked binary frames.
    /// </summary>
    internal sealed class WebSocketLink : IDisposable
    {
        private readonly Stream stream;
        private readonly object writeLock = new object();

        private WebSocketLink(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// Reads the upgrade request and answers it with 101 and the accept key.
        /// </summary>
        public static WebSocketLink Accept(Stream stream)
        {
            var request = HttpHeaders.FromStream(stream);
            var key = request.GetValue("Sec-WebSocket-Key")?.Trim()
                ?? throw new InvalidDataException("No Sec-WebSocket-Key in " + request.InitialHeader);
            string accept;
            using (var sha1 = SHA1.Create())
            {
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + WebSocketConstants.WEBSOCKET_GUID)));
            }
            var response = WebSocketConstants.WEB_SOCKET_HTTP_RESPONSE_V10 + "\r\nUpgrade:websocket\r\nConnection:Upgrade\r\n"
                + WebSocketConstants.WEBSOCKET_ACCEPT + ":" + accept + "\r\n\r\n";
            var bytes = Encoding.ASCII.GetBytes(response);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
            return new WebSocketLink(stream);
        }

        /// <summary>
        /// The payload of the next text or binary frame; control frames are skipped. Null once the
        /// client has gone.
        /// </summary>
        public byte[] ReadFrame()
        {
            while (true)
            {
                int first = stream.ReadByte();
                if (first < 0)
                {
                    return null;
                }
                int second = ReadByteOrThrow();
                long length = second & 0x7F;
                if (length == WebSocketConstants.PAYLOAD_LENGTH_SIZE_2)
                {
                    length = BinaryPrimitives.ReadUInt16BigEndian(ReadExactly(2));
                }
                else if (length == WebSocketConstants.PAYLOAD_LENGTH_SIZE_8)
                {
                    length = BinaryPrimitives.ReadInt64BigEndian(ReadExactly(8));
                }
                byte[] mask = (second & WebSocketConstants.HAS_MASK_FLAG) != 0 ? ReadExactly(WebSocketConstants.MASK_SIZE) : null;
                var payload = ReadExactly((int)length);
                if (mask != null)
                {
                    for (int i = 0; i < payload.Length; i++)
                    {
                        payload[i] ^= mask[i % 4];
                    }
                }
                int opcode = first & 0x0F;
                if (opcode == WebSocketConstants.CLOSE_OPCODE)
                {
                    return null;
                }
                if (opcode == WebSocketConstants.TEXT_FRAME_OPCODE || opcode == WebSocketConstants.BINARY_FRAME_OPCODE)
                {
                    return payload;
                }
            }
        }

        /// <summary>
        /// Writes one unmasked binary frame.
        /// </summary>
        public void WriteFrame(byte[] payload)
        {
            var header = new byte[10];
            int headerLength;
            header[0] = WebSocketConstants.BINARY_FRAME_PREFIX;
            if (payload.Length < 126)
            {
                header[1] = (byte)payload.Length;
                headerLength = 2;
            }
            else if (payload.Length < 65536)
            {
                header[1] = 126;
                BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(2), (ushort)payload.Length);
                headerLength = 4;
            }
            else
            {
                header[1] = 127;
                BinaryPrimitives.WriteInt64BigEndian(header.AsSpan(2), payload.Length);
                headerLength = 10;
            }
            lock (writeLock)
            {
                stream.Write(header, 0, headerLength);
                stream.Write(payload, 0, payload.Length);
                stream.Flush();
            }
        }

        private int ReadByteOrThrow()
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                throw new EndOfStreamException();
            }
            return b;
        }

        private byte[] ReadExactly(int count)
        {
            var bytes = new byte[count];
            stream.ReadExactly(bytes, 0, count);
            return bytes;
        }

        public void Dispose()
        {
            stream.Dispose();
        }
    }
}
