using System.IO;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.IO.CBOR
{
    /// <summary>
    /// A serializer for CBOR that writes the encoded values to the underlying 
    /// output stream.
    /// </summary>
    public sealed class CBORWriter
    {
        /// <summary>
        /// Gets the number of bytes needed to store the given integer value as an 
        /// encoded byte sequence.
        /// </summary>
        /// <param name="integerValue">The value</param>
        /// <returns>The number of bytes to store the value</returns>
        public static int GetEncodedIntegerSize(long integerValue)
        {
            // A negative value n is stored as -1 - n. For example, -1 is stored as 0 and -256 as
            // 255.
            if (integerValue < 0)
            {
                integerValue = -1 - integerValue;
            }

            // Values up to 23 fit in the header byte, and each width step adds 1, 2, 4 or 8 bytes.
            // For example, 24 takes 2 bytes, 256 takes 3 and 65536 takes 5.
            if (integerValue <= 23)
            {
                return 1;
            }
            if (integerValue < 0x100)
            {
                return 2;
            }
            if (integerValue < 0x10000)
            {
                return 3;
            }
            if (integerValue < 0x100000000)
            {
                return 5;
            }
            
            return 9;
        }

        /// <summary>
        /// Gets the number of bytes needed to store a byte sequence with the given
        /// length.
        /// </summary>
        /// <param name="byteLength">The length of the byte sequence</param>
        /// <returns>The number of bytes</returns>
        public static int GetEncodedByteSize(int byteLength)
        {
            // The length prefix is added to the data. A 30-byte sequence needs 2 + 30 = 32 bytes.
            return byteLength + GetEncodedIntegerSize(byteLength);
        }

        /// <summary>
        /// Gets the number of bytes needed to store the given character sequence as an 
        /// encoded byte sequence.
        /// </summary>
        /// <param name="stringValue">The sequence</param>
        /// <returns>The number of bytes</returns>
        public static int GetEncodedStringSize(string stringValue)
        {
            // The size uses the UTF-8 byte count, not the number of characters. "é" counts as 2
            // bytes plus 1 header byte.
            var byteCount = System.Text.Encoding.UTF8.GetByteCount(stringValue);
            var intCount = GetEncodedIntegerSize(byteCount);
            return byteCount + intCount;
        }

        /// <summary>
        /// Gets the <see cref="System.IO.Stream"/> that this writes to.
        /// </summary>
        public Stream BaseStream
        {
            get { return writer.BaseStream; }
        }

        private readonly FlexibleBinaryWriter writer;
        /// <summary>
        /// This 8-byte scratch buffer is shared by every write, so one writer must not be used from
        /// several threads at once.
        /// </summary>
        private readonly byte[] buffer;

        /// <summary>
        /// Creates a writer that wraps the given stream.
        /// </summary>
        /// <param name="outputStream">The output stream to wrap</param>
        public CBORWriter(Stream outputStream)
        {
            writer = new FlexibleBinaryWriter(outputStream, ByteOrder.MostSignificantByte);
            buffer = new byte[8];
        }

        /// <summary>
        /// Writes an encoded null. This equates to a JSON null.
        /// </summary>
        public void WriteNull()
        {
            writer.Write(CBORConstants.BYTE_NULL);
        }

        /// <summary>
        /// Finishes the last indefinite array.
        /// </summary>
        /// <seealso cref="WriteArray()" />
        public void WriteBreak()
        {
            writer.Write(CBORConstants.BYTE_BREAK);
        }

        /// <summary>
        /// Starts a new array of indefinite length continuing until <code>WriteBreak()</code> is called.
        /// </summary>
        /// <seealso cref="WriteBreak()" />
        public void WriteArray()
        {
            WriteArray(CBORConstants.VALUE_INDEFINITE_LENGTH);
        }

        /// <summary>
        /// Starts an array of the given length. If the length is negative then the behavior is 
        /// identical to calling <code>WriteArray()</code>.
        /// </summary>
        /// <param name="length">The length or a negative value if it is indefinite</param>
        /// <seealso cref="WriteArray()" />
        /// <seealso cref="WriteBreak()" />
        public void WriteArray(int length)
        {
            if (length < 0)
            {
                writer.Write((byte)(CBORConstants.PREFIX_ARRAY + CBORConstants.SUFFIX_INDEFINITE));
            }
            else
            {
                WriteIntegerBytes(CBORConstants.PREFIX_ARRAY, length);
            }
        }

        /// <summary>
        /// Starts a new object of indefinite length continuing until <code>WriteBreak()</code> is called.
        /// </summary>
        /// <seealso cref="WriteBreak"/>
        public void WriteObject()
        {
            WriteObject(CBORConstants.VALUE_INDEFINITE_LENGTH);
        }

        /// <summary>
        /// Starts a new object of the given number of fields. If the length is negative then the behavior is 
        /// identical to calling <code>WriteObject()</code>.
        /// </summary>
        /// <param name="length">The length or a negative value if it is indefinite</param>
        /// <seealso cref="WriteObject()" />
        /// <seealso cref="WriteBreak()" />
        public void WriteObject(int length)
        {
            if (length < 0)
            {
                writer.Write((byte)(CBORConstants.PREFIX_OBJECT + CBORConstants.SUFFIX_INDEFINITE));
            }
            else
            {
                WriteIntegerBytes(CBORConstants.PREFIX_OBJECT, length);
            }
        }

        /// <summary>
        /// Converts the boolean value into either a JSON true or JSON false value and writes
        /// it with the underlying stream.
        /// </summary>
        /// <param name="value">True or false</param>
        /// <exception cref="IOException" />
        public void Write(bool value)
        {
            writer.Write(value ? CBORConstants.BYTE_TRUE : CBORConstants.BYTE_FALSE);
        }

        /// <summary>
        /// Converts the signed, integer long into a JSON number and writes it with the 
        /// underlying stream.
        /// </summary>
        /// <param name="value">The number</param>
        /// <exception cref="IOException" />
        public void Write(long value)
        {
            if (value < 0)
            {
                // Using -1 - value keeps long.MinValue in range, because it maps to long.MaxValue.
                WriteIntegerBytes(CBORConstants.PREFIX_NEGATIVE_INT, -1 - value);
            }
            else
            {
                WriteIntegerBytes(CBORConstants.PREFIX_POSITIVE_INT, value);
            }
        }

        /// <summary>
        /// Converts the single precision floating point value into a JSON number and writes it with the 
        /// underlying stream.
        /// </summary>
        /// <param name="value">The floating point value</param>
        /// <exception cref="IOException" />
        public void Write(float value)
        {
            writer.Write(CBORConstants.BYTE_SINGLE);
            FlexibleBitConverter.GetBytes(value, buffer, 0, ByteOrder.MostSignificantByte);
            writer.Write(buffer, 0, 4);
        }

        /// <summary>
        /// Converts the double precision floating point value into a JSON number and writes it with the 
        /// underlying stream.
        /// </summary>
        /// <param name="value">The floating point value</param>
        /// <exception cref="IOException" />
        public void Write(double value)
        {
            writer.Write(CBORConstants.BYTE_DOUBLE);
            FlexibleBitConverter.GetBytes(value, buffer, 0, ByteOrder.MostSignificantByte);
            writer.Write(buffer, 0, 8);
        }

        /// <summary>
        /// Writes a block of byte values as a CBOR byte sequence with a definite length.
        /// </summary>
        /// <param name="value">The byte array</param>
        /// <param name="offset">The array index to start</param>
        /// <param name="length">The number of bytes to write</param>
        /// <exception cref="IOException" />
        public void Write(byte[] value, int offset, int length)
        {
            // The bounds are checked before the header is written, so a rejected call leaves
            // nothing behind in the stream.
            value.CheckBounds(offset, length);

            WriteIntegerBytes(CBORConstants.PREFIX_BYTES, length);
            writer.Write(value, offset, length);
        }

        /// <summary>
        /// Writes the encoded byte sequence header for an indefinite sequence of byte sequences. 
        /// This can be used instead of a Write(byte[], int, int) to serialize a stream of byte data
        /// into a CBOR compatible byte stream.
        /// </summary>
        public void WriteIndefiniteBytes()
        {
            writer.Write((byte)(CBORConstants.PREFIX_BYTES + CBORConstants.SUFFIX_INDEFINITE));
        }

        /// <summary>
        /// Writes a string in CBOR format consisting of a definite length sequence of UTF-8 encoded characters. 
        /// </summary>
        /// <param name="value">The string</param>
        /// <exception cref="IOException" />
        public void Write(string value)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(value);
            WriteIntegerBytes(CBORConstants.PREFIX_UNICODE, bytes.Length);
            writer.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Writes the encoded string header for an indefinite sequence of text sequences. 
        /// This can be used instead of a Write(string) to serialize a stream of text data
        /// into a CBOR compatible character stream.
        /// </summary>
        public void WriteIndefiniteString()
        {
            writer.Write((byte)(CBORConstants.PREFIX_UNICODE + CBORConstants.SUFFIX_INDEFINITE));
        }

        /// <summary>
        /// Completes any outstanding write operations to the underlying stream.
        /// </summary>
        /// <exception cref="IOException" />
        public void Flush()
        {
            writer.Flush();
        }

        // Writes the given bytes into the stream in a variable length format that minimises the size of
        // the resulting bytes. 
        void WriteIntegerBytes(int prefix, long value)
        {
            // Callers pass only non-negative values. The prefix is the major type already shifted
            // into the top three bits, and the argument width is added to it.
            if (value <= 23)
            {
                writer.Write((byte)(prefix + value));
            }
            else if (value < 0x100)
            {
                writer.Write((byte)(prefix + CBORConstants.SUFFIX_BITS8));
                writer.Write((byte)value);
            }
            else if (value < 0x10000)
            {
                writer.Write((byte)(prefix + CBORConstants.SUFFIX_BITS16));
                FlexibleBitConverter.GetBytes((ushort)value, buffer, 0, ByteOrder.MostSignificantByte);
                writer.Write(buffer, 0, 2);
            }
            else if (value < 0x100000000)
            {
                writer.Write((byte)(prefix + CBORConstants.SUFFIX_BITS32));
                FlexibleBitConverter.GetBytes((uint)value, buffer, 0, ByteOrder.MostSignificantByte);
                writer.Write(buffer, 0, 4);
            }
            else
            {
                writer.Write((byte)(prefix + CBORConstants.SUFFIX_BITS64));
                FlexibleBitConverter.GetBytes(value, buffer, 0, ByteOrder.MostSignificantByte);
                writer.Write(buffer, 0, 8);
            }
        }
    }
}
