using System.IO;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.DiffusionCore.Serialization.Encoding
{
    /// <summary>
    /// The encoding of the primitive values that every request, response and connection frame is
    /// built from.
    /// </summary>
    /// <remarks>
    /// A byte is one raw byte. An Int32 is four bytes and an Int64 eight, both most significant
    /// byte first. A byte array is its length as an Int32 followed by the bytes, and a string is
    /// its UTF-8 encoding written as a byte array. There is no encoding for a null string or a
    /// null array. A stream that ends inside a value raises <see cref="EndOfStreamException"/>,
    /// an <see cref="IOException"/>, which is what the readers of responses catch.
    /// </remarks>
    internal static class EncodedDataCodec
    {
        private static readonly System.Text.Encoding UTF8 = new System.Text.UTF8Encoding(false);

        /// <summary>
        /// Writes one byte.
        /// </summary>
        /// <param name="output">The stream to write to.</param>
        /// <param name="value">The byte.</param>
        public static void WriteByte(Stream output, byte value)
        {
            output.WriteByte(value);
        }

        /// <summary>
        /// Reads one byte.
        /// </summary>
        /// <param name="input">The stream to read from.</param>
        /// <returns>The byte.</returns>
        /// <exception cref="EndOfStreamException">If the stream has ended.</exception>
        public static byte ReadByte(Stream input)
        {
            var value = input.ReadByte();
            if (value < 0)
            {
                throw new EndOfStreamException();
            }

            return (byte) value;
        }

        /// <summary>
        /// Writes a 32-bit integer as four bytes, most significant first.
        /// </summary>
        /// <param name="output">The stream to write to.</param>
        /// <param name="value">The integer.</param>
        public static void WriteInt32(Stream output, int value)
        {
            var bytes = new byte[sizeof(int)];
            FlexibleBitConverter.GetBytes(value, bytes, 0, ByteOrder.MostSignificantByte);
            output.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads a 32-bit integer written by <see cref="WriteInt32"/>.
        /// </summary>
        /// <param name="input">The stream to read from.</param>
        /// <returns>The integer.</returns>
        /// <exception cref="EndOfStreamException">If the stream ends before the four bytes.</exception>
        public static int ReadInt32(Stream input)
        {
            return FlexibleBitConverter.ToInt32(ReadExact(input, sizeof(int)), 0, ByteOrder.MostSignificantByte);
        }

        /// <summary>
        /// Writes a 64-bit integer as eight bytes, most significant first.
        /// </summary>
        /// <param name="output">The stream to write to.</param>
        /// <param name="value">The integer.</param>
        public static void WriteInt64(Stream output, long value)
        {
            var bytes = new byte[sizeof(long)];
            FlexibleBitConverter.GetBytes(value, bytes, 0, ByteOrder.MostSignificantByte);
            output.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads a 64-bit integer written by <see cref="WriteInt64"/>.
        /// </summary>
        /// <param name="input">The stream to read from.</param>
        /// <returns>The integer.</returns>
        /// <exception cref="EndOfStreamException">If the stream ends before the eight bytes.</exception>
        public static long ReadInt64(Stream input)
        {
            return FlexibleBitConverter.ToInt64(ReadExact(input, sizeof(long)), 0, ByteOrder.MostSignificantByte);
        }

        /// <summary>
        /// Writes a string as the length of its UTF-8 encoding, then the encoded bytes.
        /// </summary>
        /// <param name="output">The stream to write to.</param>
        /// <param name="value">The string; there is no wire form for null.</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="value"/> is null.</exception>
        public static void WriteString(Stream output, string value)
        {
            WriteBytes(output, UTF8.GetBytes(value));
        }

        /// <summary>
        /// Reads a string written by <see cref="WriteString"/>.
        /// </summary>
        /// <param name="input">The stream to read from.</param>
        /// <returns>The string, never null.</returns>
        /// <exception cref="EndOfStreamException">If the stream ends before the string does.</exception>
        /// <exception cref="InvalidDataException">If the length is negative.</exception>
        public static string ReadString(Stream input)
        {
            return UTF8.GetString(ReadBytes(input));
        }

        /// <summary>
        /// Writes a byte array as its length, then its bytes.
        /// </summary>
        /// <param name="output">The stream to write to.</param>
        /// <param name="value">The bytes.</param>
        public static void WriteBytes(Stream output, byte[] value)
        {
            WriteBytes(output, value, 0, value.Length);
        }

        /// <summary>
        /// Writes part of a buffer in the form of <see cref="WriteBytes(Stream, byte[])"/>.
        /// </summary>
        /// <param name="output">The stream to write to.</param>
        /// <param name="buffer">The buffer holding the bytes.</param>
        /// <param name="offset">The index of the first byte to write.</param>
        /// <param name="length">The number of bytes to write.</param>
        public static void WriteBytes(Stream output, byte[] buffer, int offset, int length)
        {
            WriteInt32(output, length);
            output.Write(buffer, offset, length);
        }

        /// <summary>
        /// Reads a byte array written by <see cref="WriteBytes(Stream, byte[])"/>.
        /// </summary>
        /// <param name="input">The stream to read from.</param>
        /// <returns>The bytes, never null.</returns>
        /// <exception cref="EndOfStreamException">If the stream ends before the bytes do.</exception>
        /// <exception cref="InvalidDataException">If the length is negative.</exception>
        public static byte[] ReadBytes(Stream input)
        {
            var length = ReadInt32(input);
            // A negative length would make the array allocation throw, so it is rejected as corrupt
            // data first.
            if (length < 0)
            {
                throw new InvalidDataException("Invalid byte array length: " + length);
            }

            // On a stream that can seek, a length past the end fails before the buffer is
            // allocated. Without seeking, ReadExact detects the short read instead.
            if (input.CanSeek && length > input.Length - input.Position)
            {
                throw new EndOfStreamException();
            }

            return ReadExact(input, length);
        }

        /// <summary>
        /// Reads the next <paramref name="count"/> bytes into a new array.
        /// </summary>
        private static byte[] ReadExact(Stream input, int count)
        {
            var bytes = new byte[count];
            input.ReadExact(bytes, 0, count);
            return bytes;
        }
    }
}
