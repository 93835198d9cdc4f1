/*
 * Wraps a segment of a byte array as a value without copying it. The constructor keeps the
 * caller's array reference with an offset and length, and every reader (streams, copies, equality,
 * hashing, text) works only inside that segment. The static factories adapt other sources: they
 * reuse an existing internal value, copy any other IBytes, or share the backing array of a
 * MemoryStream or ByteBuffer and then advance that source to its end. Delta operations go through
 * one lazily created BinaryDeltaType that all instances share.
 */
using System;
using System.IO;
using System.Text;
using EvteNex.ClientInterface.Extensions;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// Provides the implementation of an <see cref="IInternalBytes"/> value.
    /// </summary>
    internal class Bytes : IInternalBytes
    {
        #region Static members

        /// <summary>
        /// Lazy builds the delta type on first access and then reuses it. The third converter
        /// builds a new Bytes over the same Buffer, Offset and Length without copying.
        /// </summary>
        private static readonly Lazy<BinaryDeltaType<IInternalBytes, Bytes>>
            BINARY_DELTA_TYPE =
            new Lazy<BinaryDeltaType<IInternalBytes, Bytes>>(
                () => new BinaryDeltaType<IInternalBytes, Bytes>(
                    x => (Bytes)x, x => x, x => new Bytes(x.Buffer, x.Offset, x.Length)));

        public static BinaryDeltaType<IInternalBytes, Bytes> BinaryDeltaType
        {
            get { return BINARY_DELTA_TYPE.Value; }
        }

        /// <summary>
        /// Convert an <see cref="IBytes"/> value to an <see cref="IInternalBytes"/> value.
        /// The resulting value may or may not be a copy of the input buffer.
        /// </summary>
        public static IInternalBytes FromBytes(IBytes bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }

            // An IInternalBytes input is returned unchanged, so the result may share its array
            // with the caller; only other IBytes implementations are copied below.
            var result = bytes as IInternalBytes;
            if (result != null)
            {
                return result;
            }

            var buffer = bytes.ToByteArray();
            return new Bytes(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Obtain the readonly bytes from a memory stream.
        /// The memory stream will be empty after this method completes.
        /// </summary>
        public static IInternalBytes FromMemoryStream(MemoryStream memoryStream)
        {
            // GetBuffer exposes the stream's backing array, so the result shares it. The segment
            // runs from Position to Length: Position 4 and Length 10 give offset 4 and length 6.
            var result = new Bytes(
                memoryStream.GetBuffer(),
                (int)memoryStream.Position,
                (int)(memoryStream.Length - memoryStream.Position));
            // Moving Position to the end marks the bytes as consumed, so a later read from the
            // stream returns nothing.
            memoryStream.Position = memoryStream.Length;
            return result;
        }

        /// <summary>
        /// Obtain the readonly bytes from a byte buffer.
        /// The byte buffer will be empty after this method completes.
        /// </summary>
        public static IInternalBytes FromByteBuffer(ByteBuffer byteBuffer)
        {
            // Shares the buffer's array from Position for Remaining bytes; setting Position to
            // Limit then leaves nothing remaining in the byte buffer.
            var result = new Bytes(byteBuffer.Bytes, byteBuffer.Position, byteBuffer.Remaining);
            byteBuffer.Position = byteBuffer.Limit;
            return result;
        }

        #endregion Static members

        #region Instance members

        private readonly byte[] buffer;
        private readonly int offset;
        private readonly int length;

        public Bytes(byte[] value, int offset, int length)
        {
            // The array is stored, not copied, so any later write to it by the caller changes this
            // value.
            value.CheckBounds(offset, length);
            this.buffer = value;
            this.offset = offset;
            this.length = length;
        }

        #endregion Instance members

        /// <inheritdoc/>
        public IBinaryDelta BinaryDiff(IInternalBytes original)
        {
            return BinaryDeltaType.Diff(original, this);
        }

        /// <inheritdoc/>
        public IInternalBytes Apply(IBinaryDelta delta)
        {
            return BinaryDeltaType.Apply(this, delta);
        }

        /// <inheritdoc/>
        public int Length
        {
            get { return length; }
        }

        /// <inheritdoc/>
        public byte[] Buffer
        {
            get { return buffer; }
        }

        /// <inheritdoc/>
        public int Offset
        {
            get { return offset; }
        }

        /// <inheritdoc/>
        public Stream AsInputStream()
        {
            // The stream is read-only and not publicly visible, so callers can neither write to
            // the shared array nor reach it through GetBuffer; reads see only the segment.
            return new MemoryStream(buffer, offset, length, false, false);
        }

        /// <inheritdoc/>
        public byte[] ToByteArray()
        {
            var result = new byte[length];
            // Copies just the segment: with offset 3 and length 4, elements 3 to 6 of the buffer
            // become elements 0 to 3 of the result.
            Array.Copy(buffer, offset, result, 0, result.Length);
            return result;
        }

        /// <inheritdoc/>
        public void CopyTo(Stream outputStream)
        {
            if (outputStream == null)
            {
                throw new ArgumentNullException("outputStream");
            }

            outputStream.Write(buffer, offset, length);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes only the segment's bytes, which matches Equals, since Equals also compares
            // segments rather than whole arrays.
            return HashCode.GetValueHashCode(new ArraySegment<byte>(buffer, offset, length));
        }

        /// <inheritdoc/>
        public override bool Equals(System.Object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Any Bytes-derived instance, a subclass included, compares by content. Length is
            // checked first, so the segment comparison only runs over ranges of equal length.
            var bytes = obj as Bytes;
            return bytes != null &&
                this.length == bytes.length &&
                this.buffer.IsSegmentEqual(this.offset, bytes.buffer, bytes.offset, this.length);
        }

        /// <inheritdoc/>
        public override String ToString()
        {
            // At most 80 bytes are decoded as UTF-8. A 100-byte value prints its length and its
            // first 80 bytes, followed by an ellipsis.
            int n = Math.Min(80, length);
            string r = String.Format(
                "[{0} bytes]: {1}", length, Encoding.UTF8.GetString(buffer, offset, n));
            return (n == length) ? r : (r + "...");
        }
    }
}
