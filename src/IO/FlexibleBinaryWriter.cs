using System;
using System.IO;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.IO
{
    /// <summary>
    /// Writes (primitive) values to a stream.
    /// </summary>
    /// <remarks>
    /// This class is a non-thread-safe class used to write little or big endian (primitive) values (e.g., <see cref="System.Int32"/>) to an
    /// underlying <see cref="Stream"/>. 
    /// </remarks>
    public sealed class FlexibleBinaryWriter
    {
        /// <summary>
        /// The buffer.
        /// </summary>
        private readonly byte[] buffer;

        /// <summary>
        /// The drain to write to.
        /// </summary>
        private readonly Stream outputStream;

        /// <summary>
        /// The byte order to encode to.
        /// </summary>
        private readonly ByteOrder byteOrder;

        /// <summary>
        /// Indicates the byte order that this class instance will use to write values.
        /// </summary>
        public ByteOrder ByteOrder { get { return this.byteOrder; } }

        /// <summary>
        /// Get the base stream.
        /// </summary>
        public Stream BaseStream { get { return this.outputStream; } }

        /// <summary>
        /// Constructs a new <see cref="FlexibleBinaryWriter"/> instance.
        /// </summary>
        /// <param name="outputStream">The underlying <see cref="Stream"/> to write to.</param>
        /// <param name="byteOrder">
        /// Indicates if the outgoing data to the underlying stream to write should be encoded as little or big endian values.
        /// </param>
        public FlexibleBinaryWriter(Stream outputStream, ByteOrder byteOrder)
        {
            if (outputStream == null)
            {
                throw new ArgumentNullException("outputStream");
            }

            // Checked up front so that a read-only stream fails at construction.
            if (outputStream.CanWrite == false)
            {
                throw new ArgumentException("Output stream must support writing.", "outputStream");
            }

            this.outputStream = outputStream;
            this.byteOrder = byteOrder;
            // Eight bytes covers the widest value written, a long or a double.
            this.buffer = new byte[8];
        }

        /// <summary>
        /// Writes to the underlying stream an array of byte(s).
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            this.outputStream.Write(value, 0, value.Length);
        }

        /// <summary>
        /// Writes to the underlying stream an array slice of byte(s).
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="offset">The start offset in the values to write from.</param>
        /// <param name="length">The number of elements to read in the value.</param>
        /// <exception cref="ArgumentNullException">On null value.</exception>
        /// <exception cref="IndexOutOfRangeException">If <c>offset</c> or <c>length</c> is out of range for <c>value</c>.</exception>
        public void Write(byte[] value, int offset, int length)
        {
            // Bounds are checked before anything is written, so an invalid slice writes nothing.
            value.CheckBounds(offset, length);
            this.outputStream.Write(value, offset, length);
        }

        /// <summary>
        /// Writes to the underlying stream a byte.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(byte value)
        {
            this.outputStream.WriteByte(value);
        }

        /// <summary>
        /// Writes to the underlying stream a sbyte.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(sbyte value)
        {
            this.outputStream.WriteByte((byte)value);
        }

        /// <summary>
        /// Writes to the underlying stream a char.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(char value)
        {
            // Writes two bytes, the full 16 bits of the char, matching the 2 bytes ReadChar takes.
            FlexibleBitConverter.GetBytes((ushort)value, this.buffer, 0, this.byteOrder);
            this.outputStream.Write(this.buffer, 0, 2);
        }

        /// <summary>
        /// Writes to the underlying stream a 16-bit, signed, integer.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(short value)
        {
            // Each write fills the start of the shared buffer and then sends only the value's
            // width, here 2 bytes.
            FlexibleBitConverter.GetBytes(value, this.buffer, 0, this.byteOrder);
            this.outputStream.Write(this.buffer, 0, 2);
        }

        /// <summary>
        /// Writes to the underlying stream a 16-bit, unsigned, integer.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(ushort value)
        {
            FlexibleBitConverter.GetBytes(value, this.buffer, 0, this.byteOrder);
            this.outputStream.Write(this.buffer, 0, 2);
        }

        /// <summary>
        /// Writes to the underlying stream a 32-bit, signed, integer.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(int value)
        {
            // The buffer is encoded in the chosen byte order. For example, 1 in big-endian is 00
            // 00 00 01.
            FlexibleBitConverter.GetBytes(value, this.buffer, 0, this.byteOrder);
            this.outputStream.Write(this.buffer, 0, 4);
        }

        /// <summary>
        /// Writes to the underlying stream a 32-bit, unsigned, integer.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(uint value)
        {
            FlexibleBitConverter.GetBytes(value, this.buffer, 0, this.byteOrder);
            this.outputStream.Write(this.buffer, 0, 4);
        }

        /// <summary>
        /// Writes to the underlying stream a 64-bit, signed, long.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(long value)
        {
            FlexibleBitConverter.GetBytes(value, this.buffer, 0, this.byteOrder);
            this.outputStream.Write(this.buffer, 0, 8);
        }

        /// <summary>
        /// Writes to the underlying stream a 64-bit, unsigned, long.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(ulong value)
        {
            FlexibleBitConverter.GetBytes(value, this.buffer, 0, this.byteOrder);
            this.outputStream.Write(this.buffer, 0, 8);
        }

        /// <summary>
        /// Writes to the underlying stream a 32-bit (single precision), signed, floating point value (see IEEE 754 standard for floating point arithmetic).
        /// </summary>
        /// <param name="value">The 32-bit (single precision) signed floating point value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(float value)
        {
            FlexibleBitConverter.GetBytes(value, this.buffer, 0, this.byteOrder);
            this.outputStream.Write(this.buffer, 0, 4);
        }

        /// <summary>
        /// Writes to the underlying stream a 64-bit (double precision), signed, floating point value.
        /// </summary>
        /// <param name="value">The 64-bit (double precision) signed floating point value to write.</param>
        /// <exception cref="IOException">On IO error.</exception>
        public void Write(double value)
        {
            FlexibleBitConverter.GetBytes(value, this.buffer, 0, this.byteOrder);
            this.outputStream.Write(this.buffer, 0, 8);
        }

        /// <summary>
        /// Commits all contents directly without waiting for the internal buffer to be filled to capacity.
        /// </summary>
        public void Flush()
        {
            // Passes through to the stream; this class itself buffers nothing between writes.
            this.outputStream.Flush();
        }
    }
}
