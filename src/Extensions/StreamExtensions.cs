using System;
using System.IO;

namespace EvteNex.ClientInterface.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="Stream"/>.
    /// </summary>
    internal static class StreamExtensions
    {
        /// <summary>
        /// Reads exactly <paramref name="count"/> bytes from the stream into <paramref name="buffer"/>.
        /// </summary>
        /// <remarks>
        /// A stream may return fewer bytes than asked for, so the stream is read until the whole count has
        /// arrived.
        /// </remarks>
        /// <param name="stream">The stream to read from.</param>
        /// <param name="buffer">The array to read into.</param>
        /// <param name="offset">The index in <paramref name="buffer"/> of the first byte read.</param>
        /// <param name="count">The number of bytes to read.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="stream"/> or <paramref name="buffer"/> is <c>null</c>.</exception>
        /// <exception cref="IndexOutOfRangeException">If <paramref name="offset"/> or <paramref name="count"/> is out of range for <paramref name="buffer"/>.</exception>
        /// <exception cref="EndOfStreamException">If the stream ends before <paramref name="count"/> bytes are read.</exception>
        public static void ReadExact(this Stream stream, byte[] buffer, int offset, int count)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            buffer.CheckBounds(offset, count);

            while (count > 0)
            {
                int read = stream.Read(buffer, offset, count);
                // A read of zero bytes means the stream has ended, with bytes still missing.
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }

                offset += read;
                count -= read;
            }
        }

        /// <summary>
        /// Reads exactly one byte from the stream.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        /// <returns>The byte read.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="stream"/> is <c>null</c>.</exception>
        /// <exception cref="EndOfStreamException">If the stream has ended.</exception>
        public static byte ReadExactByte(this Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            int result = stream.ReadByte();
            // The stream returns -1 at the end, which is turned into an exception.
            if (result == -1)
            {
                throw new EndOfStreamException();
            }

            return (byte)result;
        }
    }
}
