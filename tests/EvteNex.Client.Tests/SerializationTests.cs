using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Features.SessionTrees;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialization;
using Xunit;

namespace EvteNex.Client.Tests
{
    public class SerializationTests
    {
        [Fact]
        public void ConversationIdRoundTripsThroughTheUntypedSerializerAcrossShortReads()
        {
            // The service adapter sees request and response serializers only as ISerializer.
            ISerializer serializer = new ConversationIdSerializer();
            var stream = new MemoryStream();

            serializer.Write(stream, new ConversationId(long.MaxValue));

            Assert.Equal(ConversationIdSerializer.GetSize(), stream.Length);
            Assert.Equal(new ConversationId(long.MaxValue), serializer.Read(new TrickleStream(stream.ToArray())));
        }

        [Fact]
        public void TruncatedInputRaisesTheIOExceptionResponseReadersCatchAndANegativeLengthIsCorruptData()
        {
            var serializer = new ConversationIdSerializer();
            var branches = new SessionTreeBranchListSerializer();

            var error = Assert.Throws<EndOfStreamException>(() => serializer.Read(new MemoryStream(new byte[7])));

            Assert.IsAssignableFrom<IOException>(error);
            // A length running past the end fails the same way.
            Assert.Throws<EndOfStreamException>(() => branches.Read(new MemoryStream(new byte[] { 0, 0, 0, 1, 0, 0, 0, 2, 1 })));
            Assert.Throws<InvalidDataException>(() => branches.Read(new MemoryStream(new byte[] { 0, 0, 0, 1, 0xFF, 0xFF, 0xFF, 0xFF })));
        }

        [Fact]
        public void StringCollectionIsItsCountThenEachStringByItsUtf8Length()
        {
            var serializer = new SessionTreeBranchListSerializer();
            var stream = new MemoryStream();

            serializer.Write(stream, new SessionTreeBranchList(new List<string> { "a", "é€😀" }));

            Assert.Equal(new byte[] { 0, 0, 0, 2, 0, 0, 0, 1, (byte)'a', 0, 0, 0, 9, 0xC3, 0xA9, 0xE2, 0x82, 0xAC, 0xF0, 0x9F, 0x98, 0x80 },
                stream.ToArray());
            stream.Position = 0;
            Assert.Equal(new List<string> { "a", "é€😀" }, serializer.Read(stream).Paths);
            Assert.Equal(stream.Length, stream.Position);
        }

        /// <summary>
        /// A stream that returns at most one byte a read, as a network stream may.
        /// </summary>
        private sealed class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] data) : base(data)
            {
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return base.Read(buffer, offset, System.Math.Min(count, 1));
            }
        }
    }
}
