/*
 * Exercises the client's wire encoding: the EncodedDataCodec primitives, the serializers that
 * CommandSerializers finds for service request and response types, and two single-purpose
 * serializers. Values are written to a MemoryStream and checked byte for byte where the layout
 * matters. They are then read back, and each read must use up exactly the bytes written.
 * TrickleStream and short buffers cover the partial reads and early end of data that a network
 * stream can produce.
 */
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Features.SessionTrees;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialization;
using Xunit;
using System;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Commands.Send;
using EvteNex.ClientInterface.CommandServices.Serializers;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Subscription;
using EvteNex.ClientInterface.Topics.Control;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.Client.Tests
{
    public class SerializationTests
    {
        [Fact]
        public void CodecRoundTripsBoundaryValuesMostSignificantByteFirst()
        {
            var stream = new MemoryStream();
            EncodedDataCodec.WriteInt32(stream, int.MinValue);
            EncodedDataCodec.WriteInt32(stream, int.MaxValue);
            EncodedDataCodec.WriteInt64(stream, long.MinValue);
            EncodedDataCodec.WriteInt64(stream, long.MaxValue);
            EncodedDataCodec.WriteString(stream, string.Empty);
            EncodedDataCodec.WriteString(stream, "é€😀");
            EncodedDataCodec.WriteBytes(stream, new byte[0]);

            var bytes = stream.ToArray();
            // int.MinValue is 0x80000000 and int.MaxValue is 0x7FFFFFFF, so these eight bytes show
            // big-endian order. By offset, the two int32 values fill bytes 0 to 7 and the two
            // int64 values fill bytes 8 to 23. The empty string takes 24 to 27 as a zero length,
            // which places the next string's length prefix at 28 to 31.
            Assert.Equal(new byte[] { 0x80, 0, 0, 0, 0x7F, 0xFF, 0xFF, 0xFF }, bytes[..8]);
            // The string length counts UTF-8 bytes, not characters.
            Assert.Equal(new byte[] { 0, 0, 0, 9 }, bytes[28..32]);

            // Nothing in the bytes marks which type comes next, so the reads must follow the same
            // order and types as the writes.
            stream.Position = 0;
            Assert.Equal(int.MinValue, EncodedDataCodec.ReadInt32(stream));
            Assert.Equal(int.MaxValue, EncodedDataCodec.ReadInt32(stream));
            Assert.Equal(long.MinValue, EncodedDataCodec.ReadInt64(stream));
            Assert.Equal(long.MaxValue, EncodedDataCodec.ReadInt64(stream));
            Assert.Equal(string.Empty, EncodedDataCodec.ReadString(stream));
            Assert.Equal("é€😀", EncodedDataCodec.ReadString(stream));
            Assert.Empty(EncodedDataCodec.ReadBytes(stream));
            // Position equal to Length proves the reads used up every byte written, with nothing
            // left over or read past.
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void RequestsAndResponsesOfServicesReadBackThroughTheSessionsRegistry()
        {
            // Serializers are looked up by the CLR type that a standard service gives for its
            // request or response.
            var serializers = new CommandSerializers(new DataTypes());
            var json = Diffusion.DataTypes.JSON;
            // The body is the JSON value {"a":1} as internal bytes, so the send request and
            // response can be compared by those bytes after the round trip.
            var body = (IInternalBytes)json.ToBytes(json.FromJSONString("{\"a\":1}"));
            var add = new TopicAddRequest("a/b",
                Diffusion.NewSpecification(TopicType.JSON).WithProperty(TopicSpecificationProperty.Persistent, "false"));
            var subscribe = new TopicSelectionRequest("?a//", "");

            // The add and subscribe requests must compare equal to their copies that were read
            // back, so every field has to survive. The messaging types below are checked field by
            // field instead.
            Assert.Equal(add, RoundTrip(serializers, StandardServices.TOPIC_ADD.RequestType, add));
            Assert.Equal(AddTopicResult.Exists,
                RoundTrip(serializers, StandardServices.TOPIC_ADD.ResponseType, AddTopicResult.Exists));
            Assert.Equal(subscribe, RoundTrip(serializers, StandardServices.SUBSCRIBE.RequestType, subscribe));
            var send = (MessagingSendRequest)RoundTrip(
                serializers, StandardServices.MESSAGING_SEND.RequestType, new MessagingSendRequest("a/b", json, body));
            Assert.Equal("a/b", send.Path);
            Assert.Equal("json", send.DataType.TypeName);
            Assert.Equal(body, send.Request);
            var response = (MessagingResponse)RoundTrip(
                serializers, StandardServices.MESSAGING_SEND.ResponseType, new MessagingResponse(json, body));
            Assert.Equal("json", response.DataType.TypeName);
            Assert.Equal(body, response.Response);
        }

        [Fact]
        public void ConversationIdRoundTripsThroughTheUntypedSerializerAcrossShortReads()
        {
            // The service adapter sees request and response serializers only as ISerializer.
            ISerializer serializer = new ConversationIdSerializer();
            var stream = new MemoryStream();

            // long.MaxValue sets all but the sign bit, so a dropped or reordered byte would change
            // the value read back.
            serializer.Write(stream, new ConversationId(long.MaxValue));

            // The written length must match GetSize, the size the serializer reports for an id.
            Assert.Equal(ConversationIdSerializer.GetSize(), stream.Length);
            // TrickleStream returns one byte per Read call, so this passes only if the serializer
            // keeps reading until it has all the bytes.
            Assert.Equal(new ConversationId(long.MaxValue), serializer.Read(new TrickleStream(stream.ToArray())));
        }

        [Fact]
        public void TruncatedInputRaisesTheIOExceptionResponseReadersCatchAndANegativeLengthIsCorruptData()
        {
            var serializer = new ConversationIdSerializer();
            var branches = new SessionTreeBranchListSerializer();

            // Seven zero bytes are too few for an id, so the read runs into the end of the stream.
            var error = Assert.Throws<EndOfStreamException>(() => serializer.Read(new MemoryStream(new byte[7])));

            Assert.IsAssignableFrom<IOException>(error);
            // A length running past the end fails the same way.
            Assert.Throws<EndOfStreamException>(() => branches.Read(new MemoryStream(new byte[] { 0, 0, 0, 1, 0, 0, 0, 2, 1 })));
            // 0xFFFFFFFF as a signed int32 is -1. A negative length is refused as corrupt data,
            // not treated as end of stream.
            Assert.Throws<InvalidDataException>(() => branches.Read(new MemoryStream(new byte[] { 0, 0, 0, 1, 0xFF, 0xFF, 0xFF, 0xFF })));
        }

        [Fact]
        public void StringCollectionIsItsCountThenEachStringByItsUtf8Length()
        {
            var serializer = new SessionTreeBranchListSerializer();
            var stream = new MemoryStream();

            serializer.Write(stream, new SessionTreeBranchList(new List<string> { "a", "é€😀" }));

            // The layout is a 4-byte count of 2, then each string as a 4-byte UTF-8 byte length
            // and its bytes. 'a' takes 1 byte, while é, € and 😀 take 2, 3 and 4 bytes, 9 in all.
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

            /// <summary>
            /// Capping count at 1 keeps everything else about MemoryStream, including returning 0
            /// at the end of the data.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                return base.Read(buffer, offset, System.Math.Min(count, 1));
            }
        }

        /// <summary>
        /// Writes a value with the serializer registered for the given type, then reads it back
        /// from the start. It fails unless the read used up exactly the written bytes, and returns
        /// the value read so the caller can compare it.
        /// </summary>
        private static object RoundTrip(CommandSerializers serializers, Type type, object value)
        {
            var serializer = serializers.SerializerFor(type);
            var stream = new MemoryStream();
            serializer.Write(stream, value);
            stream.Position = 0;
            var result = serializer.Read(stream);
            Assert.Equal(stream.Length, stream.Position);
            return result;
        }
    }
}
