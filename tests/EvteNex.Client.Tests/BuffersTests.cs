using System.IO;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore;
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

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == nameof(IClientConnection.HandleBufferMessage))
                {
                    var message = (ByteBuffer)args[0];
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
            var recorder = (RecordingConnection)(object)connection;
            var payload = new byte[300];
            payload[299] = 7;
            var frames = new List<byte> { 0x82, 3, 1, 2, 3, 0x82, 126, 1, 44 };
            frames.AddRange(payload);
            frames.AddRange(new byte[] { 0x82, 0x80 | 2, 1, 2, 3, 4, 5 ^ 1, 6 ^ 2 });
            var wire = frames.ToArray();
            var unpacker = new WebSocketMessageBufferUnpacker();
            var buffer = new ByteBuffer(8, true);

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

        [Fact]
        public void FlippedBytesReadBackAsBigEndianIntegers()
        {
            var buffer = new ByteBuffer(14, false);
            buffer.Put(new byte[] { 0x80, 0, 0, 1, 0xFF, 0xFE }, 0, 6);
            buffer.Put(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 0, 8);
            buffer.Flip();

            Assert.Equal(unchecked((int)0x80000001), buffer.GetInt32());
            Assert.Equal((short)-2, buffer.GetInt16());
            Assert.Equal(0x0102030405060708L, buffer.GetInt64());
            Assert.False(buffer.HasRemaining);
        }

        [Fact]
        public void ReadingPastTheLimitUnderflowsWithoutMoving()
        {
            var buffer = new ByteBuffer(8, true);
            buffer.Put(new byte[] { 1, 2, 3 }, 0, 3);
            buffer.Flip();

            Assert.Throws<BufferUnderflowException>(() => buffer.GetInt32());
            Assert.Equal(0, buffer.Position);
            Assert.Throws<BufferUnderflowException>(() => buffer.Skip(4));
        }

        [Fact]
        public void WritingPastTheLimitOfAFlippedBufferOverflowsUntilCompacted()
        {
            var buffer = new ByteBuffer(4, true);
            buffer.Put(new byte[] { 1, 2, 3 }, 0, 3);
            buffer.Flip();
            buffer.Get();

            Assert.Throws<BufferOverflowException>(() => buffer.Put(new byte[] { 9, 9, 9, 9 }, 0, 4));

            buffer.Compact();
            buffer.Put(new byte[] { 4, 5, 6, 7 }, 0, 4);
            buffer.Flip();
            var bytes = new byte[6];
            buffer.Get(bytes, 0, 6);
            Assert.Equal(new byte[] { 2, 3, 4, 5, 6, 7 }, bytes);
        }

        [Fact]
        public void CloseReasonIsFoundByItsCodeAndAnUnknownCodeIsRefused()
        {
            Assert.Same(CloseReason.SESSION_TAKEN_OVER, CodeEnum<CloseReason, byte>.FromCode(15));
            Assert.Equal("SESSION_TAKEN_OVER", CloseReason.SESSION_TAKEN_OVER.ToString());

            Assert.Throws<InvalidDataException>(() => CodeEnum<CloseReason, byte>.FromCode(16));
        }
    }
}
