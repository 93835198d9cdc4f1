/*
 * Feeds a byte stream of WebSocket frames to the unpacker in small pieces and checks which whole
 * messages reach the connection. A proxy stands in for the connection and keeps a copy of each
 * message it receives.
 */
using EvteNex.DiffusionCore.Buffering;
using Xunit;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using EvteNex.DiffusionCore.BufferUnpacker;
using EvteNex.DiffusionCore.Connection.Connectors;

namespace EvteNex.Client.Tests
{
    public class BuffersTests
    {
        /// <summary>
        /// Records the messages the unpacker hands to <see cref="IClientConnection.HandleBufferMessage"/>.
        /// </summary>
        public class RecordingConnection : DispatchProxy
        {
            public List<byte[]> Messages { get; } = new List<byte[]>();

            /// <summary>
            /// Only HandleBufferMessage is recorded; every other interface call is ignored and
            /// answered with null.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == nameof(IClientConnection.HandleBufferMessage))
                {
                    var message = (ByteBuffer)args[0];
                    // Copies the unread bytes into a new array, so each recorded message is a
                    // plain array that the assertions can compare.
                    var bytes = new byte[message.Remaining];
                    message.Get(bytes, 0, bytes.Length);
                    Messages.Add(bytes);
                }
                return null;
            }
        }

        [Fact]
        public void UnpackerDeliversFramesSplitAcrossReadsAndGrowsForALargeOne()
        {
            var connection = DispatchProxy.Create<IClientConnection, RecordingConnection>();
            // The generated proxy is itself a RecordingConnection, so this cast reaches the
            // recorded Messages.
            var recorder = (RecordingConnection)(object)connection;
            var payload = new byte[300];
            payload[299] = 7;
            // First frame: 0x82 with length 3, carrying 1, 2, 3. Second frame: length byte 126, so
            // a two-byte length follows; 1, 44 is 256 + 44 = 300.
            var frames = new List<byte> { 0x82, 3, 1, 2, 3, 0x82, 126, 1, 44 };
            frames.AddRange(payload);
            // Masked frame of length 2 (0x80 | 2) with mask key 1, 2, 3, 4. The payload bytes are
            // XORed with the key, so unmasking gives 5 and 6.
            frames.AddRange(new byte[] { 0x82, 0x80 | 2, 1, 2, 3, 4, 5 ^ 1, 6 ^ 2 });
            var wire = frames.ToArray();
            var unpacker = new WebSocketMessageBufferUnpacker();
            // An 8-byte buffer is far smaller than the 300-byte frame, which is the growth the
            // test name refers to.
            var buffer = new ByteBuffer(8, true);

            // Seven bytes per read means frame headers and payloads are split across calls. The
            // wire is 5 + 4 + 300 + 8 = 317 bytes, which takes 46 reads, the last one 2 bytes
            // long.
            for (var offset = 0; offset < wire.Length; offset += 7)
            {
                buffer.Put(wire, offset, System.Math.Min(7, wire.Length - offset));
                buffer.Flip();
                unpacker.Unpack(buffer, connection, 1000, CancellationToken.None);
            }

            Assert.Equal(new byte[] { 1, 2, 3 }, recorder.Messages[0]);
            Assert.Equal(payload, recorder.Messages[1]);
            Assert.Equal(new byte[] { 5, 6 }, recorder.Messages[2]);
            Assert.Equal(3, recorder.Messages.Count);
        }
    }
}
