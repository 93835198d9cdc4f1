// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its WebSocket transport: the HTTP upgrade that the client's
// connection stack sends, and the frames that carry one message each.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EvteNex.ClientInterface.Connection.Protocol.WebSocket;

namespace EvteNex.StandIn.Server
{
    /// <summary>
    /// One client connection after the upgrade: reads the client's (masked) frames and writes
    /// unmasked binary frames.
    /// </summary>
    internal sealed class WebSocketLink : IDisposable
    {
        private const string ACCEPT_MAGIC_KEY = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

        private readonly Stream stream;
        private readonly object writeLock = new object();

        /// <summary>The request line and headers of the upgrade.</summary>
        public HttpHeaders Request { get; }

        private WebSocketLink(Stream stream, HttpHeaders request)
        {
            this.stream = stream;
            Request = request;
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
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + ACCEPT_MAGIC_KEY)));
            }
            var response = "HTTP/1.1 101 Switching Protocols\r\nUpgrade:websocket\r\nConnection:Upgrade\r\n"
                + "Sec-WebSocket-Accept:" + accept + "\r\n\r\n";
            var bytes = Encoding.ASCII.GetBytes(response);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
            return new WebSocketLink(stream, request);
        }

        /// <summary>
        /// The path and query of the request line ("GET /diffusion?connect=initial HTTP/1.1").
        /// </summary>
        public string RequestTarget
        {
            get
            {
                var parts = Request.InitialHeader.Split(' ');
                return parts.Length > 1 ? parts[1] : string.Empty;
            }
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
                if (length == 126)
                {
                    length = BinaryPrimitives.ReadUInt16BigEndian(ReadExactly(2));
                }
                else if (length == 127)
                {
                    length = BinaryPrimitives.ReadInt64BigEndian(ReadExactly(8));
                }
                byte[] mask = (second & 0x80) != 0 ? ReadExactly(4) : null;
                var payload = ReadExactly((int)length);
                if (mask != null)
                {
                    for (int i = 0; i < payload.Length; i++)
                    {
                        payload[i] ^= mask[i % 4];
                    }
                }
                int opcode = first & 0x0F;
                if (opcode == 8)
                {
                    return null;
                }
                if (opcode == 1 || opcode == 2)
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
            header[0] = 0x82;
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
