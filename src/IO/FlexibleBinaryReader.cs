using System;
using System.IO;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.IO
{
    /// <summary>
    /// Reads (primitive) values from a stream.
    /// </summary>
    /// <remarks>
    /// This class is a non-thread-safe class used to read little or big endian (primitive) values (e.g. <see cref="System.Int32"/>) from an
    /// underlying <see cref="Stream"/>.
    /// </remarks>
    public sealed class FlexibleBinaryReader
    {
        /// <summary>
        /// Stores the input read buffer.
        /// </summary>
        private readonly byte[] buffer;

        /// <summary>
        /// The underlying stream.
        /// </summary>
        private readonly Stream inputStream;

        /// <summary>
        /// Indicates the byte order to read from the underlying stream.
        /// </summary>
        private readonly ByteOrder byteOrder;

        /// <summary>
        /// Indicates the byte order that this class instance will use to read values.
        /// </summary>
        public ByteOrder ByteOrder { get { return this.byteOrder; } }

        /// <summary>
        /// <c>True</c> if the end of the stream has been reached.
        /// </summary>
        public bool IsEndOfStream { get { return this.inputStream.Position >= this.inputStream.Length; } }

        /// <summary>
        /// Get the base stream.
        /// </summary>
        public Stream BaseStream { get { return this.inputStream; } }

        /// <summary>
        /// Constructs a new <see cref="FlexibleBinaryReader"/> instance.
        /// </summary>
        /// <param name="inputStream">
        /// The underlying <see cref="Stream"/> to read from.
        /// </param>
        /// <param name="valueByteOrder">
        /// Indicates if the incoming data in the underlying stream to read is encoded as little or big endian values.
        /// </param>
        public FlexibleBinaryReader(Stream inputStream, ByteOrder valueByteOrder)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException("inputStream");
            }

            // Checked up front so that a write-only stream fails at construction rather than on
            // the first read.
            if (inputStream.CanRead == false)
            {
                throw new ArgumentException("Input stream must support reading.", "inputStream");
            }
            
            this.inputStream = inputStream;
            this.byteOrder = valueByteOrder;
            // Eight bytes is the widest value read, a long or a double, so one scratch buffer
            // serves every read.
            this.buffer = new byte[8];
        }

        /// <summary>
        /// Reads from the underlying stream an array of byte(s).
        /// </summary>
        /// <param name="outputBuffer">The array to output to.</param>
        /// <param name="offset">The start offset in the output buffer write to.</param>
        /// <param name="length">The number of elements to write in the output buffer.</param>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>length</c>.</exception>
        /// <remarks>
        /// Blocks until length bytes are read from the underlying stream.
        /// </remarks>
        public void Read(byte[] outputBuffer, int offset, int length)
        {
            outputBuffer.CheckBounds(offset, length);
            // Reads repeatedly until length bytes arrive; the stream ending first is reported as end
            // of stream.
            this.ReadFully(outputBuffer, offset, length);
        }

        /// <summary>
        /// Reads from the underlying stream an array of byte(s).
        /// </summary>
        /// <param name="length">The number of bytes to read.</param>
        /// <returns>The byte(s) in an <see cref="System.Array"/>.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>length</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">If <c>length</c> is less than 0.</exception>
        /// <remarks>
        /// Blocks until length bytes are read from the underlying stream.
        /// </remarks>
        public byte[] Read(int length)
        {
            // Zero is allowed and yields an empty array.
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length", "Must be greater than or equal to 0.");
            }

            byte[] result = new byte[length];
            this.ReadFully(result, 0, length);

            return result;
        }

        /// <summary>
        /// Reads one byte from the incoming data and advances the stream position by one byte.
        /// </summary>
        /// <returns>The next byte in the current stream or throws an exception if no more bytes will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(byte)</c>.</exception>
        public byte ReadByte()
        {
            int result = this.inputStream.ReadByte();
            // The stream returns -1 at the end, which is turned into an exception.
            if (result == -1)
            {
                throw new EndOfStreamException();
            }
            else
            {
                return (byte)result;
            }
        }

        /// <summary>
        /// Reads one byte from the incoming data and advances the stream position by one byte.
        /// </summary>
        /// <returns>The next byte in the current stream or throws an exception if no more bytes will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(sbyte)</c>.</exception>
        public sbyte ReadSByte()
        {
            return (sbyte)this.ReadByte();
        }

        /// <summary>
        /// Reads one character from the incoming data and advances the stream position by the number of bytes read.
        /// </summary>
        /// <returns>The next character in the current stream or throws an exception if no more characters will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(char)</c>.</exception>
        public char ReadChar()
        {
            // Reads two bytes in the reader's byte order.
            return (char)this.ReadInt16();
        }

        /// <summary>
        /// Reads a 16-bit (signed), short value from the incoming data.
        /// </summary>
        /// <returns>The next 16-bit (signed) integer in the current stream or throws an exception if no more characters will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(short)</c>.</exception>
        public short ReadInt16()
        {
            this.InternalRead(2);
            return FlexibleBitConverter.ToInt16(this.buffer, 0, this.byteOrder);
        }

        /// <summary>
        /// Reads a 16-bit (unsigned), short value from the incoming data.
        /// </summary>
        /// <returns>The next 16-bit (unsigned) integer in the current stream or throws an exception if no more characters will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(ushort)</c>.</exception>
        public ushort ReadUInt16()
        {
            this.InternalRead(2);
            return FlexibleBitConverter.ToUInt16(this.buffer, 0, this.byteOrder);
        }

        /// <summary>
        /// Reads a 32-bit (signed), int value from the incoming data.
        /// </summary>
        /// <returns>The next 32-bit (signed) integer in the current stream or throws an exception if no more characters will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(int)</c>.</exception>
        public int ReadInt32()
        {
            this.InternalRead(4);
            return FlexibleBitConverter.ToInt32(this.buffer, 0, this.byteOrder);
        }

        /// <summary>
        /// Reads a 32-bit (unsigned), int value from the incoming data.
        /// </summary>
        /// <returns>The next 32-bit (unsigned) integer in the current stream or throws an exception if no more characters will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(uint)</c>.</exception>
        public uint ReadUInt32()
        {
            this.InternalRead(4);
            return FlexibleBitConverter.ToUInt32(this.buffer, 0, this.byteOrder);
        }


        /// <summary>
        /// Reads a 64-bit (signed), long value from the incoming data.
        /// </summary>
        /// <returns>The next 64-bit (signed) integer in the current stream or throws an exception if no more characters will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(long)</c>.</exception>
        public long ReadInt64()
        {
            this.InternalRead(8);
            return FlexibleBitConverter.ToInt64(this.buffer, 0, this.byteOrder);
        }

        /// <summary>
        /// Reads a 64-bit (unsigned), long value from the incoming data.
        /// </summary>
        /// <returns>The next 64-bit (unsigned) integer in the current stream or throws an exception if no more characters will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(ulong)</c>.</exception>
        public ulong ReadUInt64()
        {
            this.InternalRead(8);
            return FlexibleBitConverter.ToUInt64(this.buffer, 0, this.byteOrder);
        }

        /// <summary>
        /// Reads a 16-bit, half-precision floating point value (see IEEE 754-2008) from the incoming data.
        /// </summary>
        /// <returns>The next 16-bit, half-precision floating point value in the current stream or throws an exception if no more characters will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(Half)</c>.</exception>
        public float ReadHalf()
        {
            this.InternalRead(2);
            return FlexibleBitConverter.ToHalf(this.buffer, 0, this.byteOrder);
        }

        /// <summary>
        /// Reads a 32-bit, single-precision floating point value (see IEEE 754 standard for floating point arithmetic) from the incoming data.
        /// </summary>
        /// <returns>The next 32-bit, single-precision floating point value in the current stream or throws an exception if no more characters will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(float)</c>.</exception>
        public float ReadSingle()
        {
            this.InternalRead(4);
            return FlexibleBitConverter.ToSingle(this.buffer, 0, this.byteOrder);
        }

        /// <summary>
        /// Reads a 64-bit, double-precision floating point value from the incoming data.
        /// </summary>
        /// <returns>The next 64-bit, double-precision floating point value in the current stream or throws an exception if no more characters will be available.</returns>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>sizeof(double)</c>.</exception>
        public double ReadDouble()
        {
            this.InternalRead(8);
            return FlexibleBitConverter.ToDouble(this.buffer, 0, this.byteOrder);
        }

        /// <summary>
        /// Reads size bytes from the stream into <c>buffer</c>.
        /// </summary>
        /// <param name="size">The number of bytes to read from the stream.</param>
        /// <exception cref="EndOfStreamException">If the number of bytes left in the stream is less than <c>size</c>.</exception>
        /// <exception cref="IOException">If there is a generic I/O error reading the stream.</exception>
        private void InternalRead(int size)
        {
            // The size must fit the 8-byte scratch buffer.
            if (size < 0 || size > this.buffer.Length)
            {
                throw new IOException(string.Format("Requested invalid size ({0}) to read from stream.", size));
            }

            // Values are decoded from the start of the buffer, so every read refills it from index
            // 0.
            this.ReadFully(this.buffer, 0, size);
        }

        /// <summary>
        /// Reads exactly length bytes from the stream into target, calling Read as often as needed.
        /// </summary>
        private void ReadFully(byte[] target, int offset, int length)
        {
            while (length > 0)
            {
                int read = this.inputStream.Read(target, offset, length);
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }

                offset += read;
                length -= read;
            }
        }
    }
}
