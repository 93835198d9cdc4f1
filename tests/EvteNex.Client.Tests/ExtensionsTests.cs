using System.IO;
using System.Text;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.IO;
using EvteNex.ClientInterface.IO.JSON;
using Xunit;

namespace EvteNex.Client.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void EscapeStringGivesJsonStyleEscapesForQuotesBackslashesAndControlCharacters()
        {
            Assert.Equal("a/\\\"b\\\"/c\\\\d\\te\\u0001", Diffusion.EscapeString("a/\"b\"/c\\d\te\u0001"));
        }

        [Fact]
        public void EscapeKeepsAnEscapedSequenceUnlessStrictAsTheJsonWriterIs()
        {
            Assert.Equal("a\\\"b", Diffusion.EscapeString("a\\\"b"));

            var stream = new MemoryStream();
            var writer = new JSONWriter(stream);
            writer.Write("a\\\"b");
            writer.Flush();

            Assert.Equal("\"a\\\\\\\"b\"", Encoding.UTF8.GetString(stream.ToArray()));
        }

        [Fact]
        public void ReadExactReadsAcrossShortReadsAndThrowsEndOfStreamWhenTheStreamEndsEarly()
        {
            var buffer = new byte[4];

            new TrickleStream(new byte[] { 1, 2, 3, 4 }).ReadExact(buffer, 0, 4);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, buffer);

            Assert.Throws<EndOfStreamException>(() => new TrickleStream(new byte[] { 1, 2, 3 }).ReadExact(buffer, 0, 4));
        }

        [Fact]
        public void BinaryReaderDecodesBigEndianIntegersAndHalfPrecisionValues()
        {
            var reader = new FlexibleBinaryReader(
                new MemoryStream(new byte[] { 0x01, 0x02, 0x03, 0x04, 0x3C, 0x00, 0xC0, 0x00, 0x00, 0x01 }),
                ByteOrder.MostSignificantByte);

            Assert.Equal(0x01020304, reader.ReadInt32());
            Assert.Equal(1.0f, reader.ReadHalf());
            Assert.Equal(-2.0f, reader.ReadHalf());
            Assert.Equal(1.0f / (1 << 24), reader.ReadHalf());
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
