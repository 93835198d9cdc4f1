/*
 * Checks two helpers: Diffusion.EscapeString, compared with the stricter JSONWriter, and the
 * big-endian reading of FlexibleBinaryReader, including IEEE half-precision values.
 */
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
        public void EscapeStringGivesJsonStyleEscapesAndKeepsAnEscapedSequenceUnlessStrictAsTheJsonWriterIs()
        {
            Assert.Equal("a/\\\"b\\\"/c\\\\d\\te\\u0001", Diffusion.EscapeString("a/\"b\"/c\\d\te\u0001"));
            // A backslash that already escapes a quote is kept as it is, not doubled.
            Assert.Equal("a\\\"b", Diffusion.EscapeString("a\\\"b"));

            var stream = new MemoryStream();
            var writer = new JSONWriter(stream);
            writer.Write("a\\\"b");
            writer.Flush();

            // The writer escapes the backslash and the quote separately and wraps the text in
            // quotes.
            Assert.Equal("\"a\\\\\\\"b\"", Encoding.UTF8.GetString(stream.ToArray()));
        }

        [Fact]
        public void BinaryReaderDecodesBigEndianIntegersAndHalfPrecisionValues()
        {
            var reader = new FlexibleBinaryReader(
                new MemoryStream(new byte[] { 0x01, 0x02, 0x03, 0x04, 0x3C, 0x00, 0xC0, 0x00, 0x00, 0x01 }),
                ByteOrder.MostSignificantByte);

            // Big-endian order: the first byte is the most significant.
            Assert.Equal(0x01020304, reader.ReadInt32());
            // 0x3C00 in half precision is 1.0, and 0xC000 is -2.0.
            Assert.Equal(1.0f, reader.ReadHalf());
            Assert.Equal(-2.0f, reader.ReadHalf());
            // 0x0001 is the smallest subnormal half value, 2^-24.
            Assert.Equal(1.0f / (1 << 24), reader.ReadHalf());
        }
    }
}
