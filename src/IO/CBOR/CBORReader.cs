using System;
using System.IO;
using System.Text;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.IO.CBOR
{
    /// <summary>
    /// <para>CBOR reader that does not require the full stream to be buffered. 
    /// This implements version 1.0 of the CBOR standard.</para>
    /// 
    /// <para>CBOR spec: https://tools.ietf.org/html/rfc7049</para>
    /// </summary>
    public sealed class CBORReader
    {
        /// <summary>
        /// Reads the given stream and invokes methods on the given callback object for each token encountered. 
        /// </summary>
        /// <param name="reader">The reader</param>
        /// <param name="callback">The callback to invoke on each token</param>
        public static void Read(CBORReader reader, ICBORReaderCallback callback)
        {
            // Both arguments are checked before any token is read, so a null argument never
            // reaches the callback.
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            // Only an IOException is passed to OnError. A CBORException thrown here, or any other
            // exception, leaves this method without OnComplete being called.
            try
            {
                CBORType type;

                // A null type marks the end of the input at the top level. The loop then stops and
                // OnComplete runs.
                while ((type = reader.ReadNext()) != null)
                {
                    if (type == CBORType.ARRAY_START)
                    {
                        callback.OnArrayStart(reader);
                    }
                    else if (type == CBORType.ARRAY_END)
                    {
                        callback.OnArrayEnd(reader);
                    }
                    else if (type == CBORType.OBJECT_START)
                    {
                        callback.OnObjectStart(reader);
                    }
                    else if (type == CBORType.OBJECT_END)
                    {
                        callback.OnObjectEnd(reader);
                    }
                    else if (type == CBORType.FIELD_NAME)
                    {
                        // The field name is taken from the reader's state, which ReadNext has just
                        // set. The reader is passed as well so the callback can look at depth or
                        // position.
                        callback.OnFieldname(reader, reader.Fieldname);
                    }
                    else if (type == CBORType.BYTE_SEQUENCE)
                    {
                        callback.OnValueBytes(reader);
                    }
                    else if (type == CBORType.VALUE_STRING)
                    {
                        callback.OnValueString(reader);
                    }
                    else if (type == CBORType.VALUE_INTEGER)
                    {
                        callback.OnValueInteger(reader, reader.GetInteger());
                    }
                    else if (type == CBORType.VALUE_FLOAT)
                    {
                        callback.OnValueFloat(reader, reader.GetFloatingPoint());
                    }
                    else if (type == CBORType.VALUE_FALSE)
                    {
                        callback.OnValueBoolean(reader, false);
                    }
                    else if (type == CBORType.VALUE_TRUE)
                    {
                        callback.OnValueBoolean(reader, true);
                    }
                    else if (type == CBORType.VALUE_NULL)
                    {
                        callback.OnValueNull(reader);
                    }
                    else
                    {
                        // This branch is reached only by a CBORType that has none of the handlers
                        // above.
                        throw new CBORException("Unsupported CBOR type detected.");
                    }
                }

                callback.OnComplete();
            }
            catch (IOException error)
            {
                callback.OnError(error);
            }
        }

        /// <summary>
        /// The underlying reader uses big-endian order, which matches the byte order of multi-byte
        /// CBOR integers and floats.
        /// </summary>
        private readonly FlexibleBinaryReader reader;
        private readonly CBORContext context;
        private int sequenceLength;
        /// <summary>
        /// This is true while a string or byte sequence header has been read but its body has not.
        /// The body is read by GetString or GetBytes, or skipped by SkipIncomplete.
        /// </summary>
        private bool tokenIncomplete;
        private CBORType currentType;
        private string fieldname;
        private byte[] valueBytes;
        /// <summary>
        /// These are the raw argument bytes of the most recent tag, or null when the token had no
        /// tag.
        /// </summary>
        private byte[] tagBytes;
        /// <summary>
        /// When this is set, valueBytes holds n and the integer value is -1 - n.
        /// </summary>
        private bool isNegative;

        /// <summary>
        /// Gets the length of the last sequence returned via <code>ReadNext()</code> or
        /// the remaining length of the current sequence.
        /// </summary>
        public int SequenceLength
        {
            get { return sequenceLength; }
        }

        /// <summary>
        /// Gets the fieldname returned from the last <code>ReadNext()</code> call. 
        /// </summary>
        public string Fieldname
        {
            get { return fieldname; }
        }

        /// <summary>
        /// Gets the type of the token last returned via <code>ReadNext()</code>.
        /// </summary>
        public CBORType CurrentType
        {
            get { return currentType; }
        }

        /// <summary>
        /// Gets whether the next token is an object field name.
        /// </summary>
        public bool InObject
        {
            get { return context.IsObject; }
        }

        /// <summary>
        /// Gets whether the next token is the element of an array.
        /// </summary>
        public bool InArray
        {
            get { return context.IsArray; }
        }

        /// <summary>
        /// Gets the depth of the current structure. 
        /// Zero means that the next token will be at the top level and the structure is not yet started.
        /// </summary>
        public int StructureDepth
        {
            get { return context.Depth; }
        }

        /// <summary>
        /// Gets whether the end of the input stream has been reached.
        /// </summary>
        public bool IsEndOfStream
        {
            get { return reader.IsEndOfStream; }
        }

        /// <summary>
        /// Gets the base <see cref="System.IO.Stream"/> that is being read.
        /// </summary>
        public Stream BaseStream
        {
            get { return reader.BaseStream; }
        }

        /// <summary>
        /// Creates a CBOR reader for the given input stream.
        /// </summary>
        /// <param name="inputStream">The input stream</param>
        public CBORReader(Stream inputStream)
        {
            reader = new FlexibleBinaryReader(inputStream, ByteOrder.MostSignificantByte);
            context = new CBORContext();
            currentType = null;
            tokenIncomplete = false;
            sequenceLength = 0;
            fieldname = string.Empty;
            valueBytes = null;
            tagBytes = null;
            isNegative = false;
        }

        /// <summary>
        /// Gets an unsigned integer representing the tag of the current token or 
        /// <code>CBORConstants.VALUE_NO_TAG</code> if there is no tag.
        /// </summary>
        /// <returns>The tag or <code>CBORConstants.VALUE_NO_TAG</code> if there is no tag</returns>
        public long GetTag()
        {
            if (tagBytes == null)
            {
                return CBORConstants.VALUE_NO_TAG;
            }

            // The length of the tag bytes matches the width that ReadValue chose: 1, 2, 4 or 8
            // bytes. Any other length is reported as having no tag.
            switch (tagBytes.Length)
            {
                case 8:
                    // An unsigned 64-bit tag above long.MaxValue is clamped to long.MaxValue.
                    return (long)Math.Min(FlexibleBitConverter.ToUInt64(
                        tagBytes, 0, ByteOrder.MostSignificantByte), long.MaxValue);
                case 4:
                    return FlexibleBitConverter.ToUInt32(
                        tagBytes, 0, ByteOrder.MostSignificantByte);
                case 2:
                    return FlexibleBitConverter.ToUInt16(
                        tagBytes, 0, ByteOrder.MostSignificantByte);
                case 1:
                    return tagBytes[0];
                default:
                    return CBORConstants.VALUE_NO_TAG;
            }
        }

        /// <summary>
        /// Gets the integer value of the current token.
        /// </summary>
        /// <returns>The integer value</returns>
        /// <exception cref="CBORException">
        /// if the current token type is not a valid integer
        /// </exception>
        /// <seealso cref="sequenceLength"/>
        /// <seealso cref="GetBytes()"/>
        public long GetInteger()
        {
            // The value bytes are kept only for an integer token. Calling this after any other
            // token throws.
            if (valueBytes == null || !CBORType.VALUE_INTEGER.Equals(currentType))
            {
                throw new CBORException("Current type is not a valid integer.");
            }

            ulong uvalue;
            if (valueBytes.Length >= 8)
            {
                uvalue = FlexibleBitConverter.ToUInt64(valueBytes, 0, ByteOrder.MostSignificantByte);
            }
            else if (valueBytes.Length >= 4)
            {
                uvalue = FlexibleBitConverter.ToUInt32(valueBytes, 0, ByteOrder.MostSignificantByte);
            }
            else if (valueBytes.Length >= 2)
            {
                uvalue = FlexibleBitConverter.ToUInt16(valueBytes, 0, ByteOrder.MostSignificantByte);
            }
            else if (valueBytes.Length == 1)
            {
                uvalue = valueBytes[0];
            }
            else
            {
                // An empty value array gives zero.
                return 0;
            }

            // The magnitude is clamped to long.MaxValue before the sign is applied. The header
            // bytes 0x38 0x63 give n = 99 and a value of -100. A negative 64-bit n above
            // long.MaxValue comes out as long.MinValue.
            long value = (long)Math.Min(uvalue, long.MaxValue);
            return isNegative ? (-value) - 1 : value;
        }

        /// <summary>
        /// Gets the current floating point value of the current token. 
        /// </summary>
        /// <returns>The double precision value</returns>
        /// <exception cref="CBORException">
        /// if the current token type is not a valid floating point
        /// </exception>
        /// <seealso cref="sequenceLength"/>
        /// <seealso cref="GetBytes()"/>
        public double GetFloatingPoint()
        {
            if (valueBytes == null || !CBORType.VALUE_FLOAT.Equals(currentType))
            {
                throw new CBORException("Current type is not a valid floating point.");
            }
            // The width of the float follows the header: 8 bytes for a double, 4 for a single and
            // 2 for a half. A shorter array gives zero.
            if (valueBytes.Length >= 8)
            {
                return FlexibleBitConverter.ToDouble(valueBytes, 0, ByteOrder.MostSignificantByte);
            }
            if (valueBytes.Length >= 4)
            {
                return FlexibleBitConverter.ToSingle(valueBytes, 0, ByteOrder.MostSignificantByte);
            }
            if (valueBytes.Length >= 2)
            {
                return FlexibleBitConverter.ToHalf(valueBytes, 0, ByteOrder.MostSignificantByte);
            }
            return 0;
        }

        /// <summary>
        /// Gets the current boolean value of the current token.
        /// </summary>
        /// <returns><code>True</code> or <code>false</code> depending on the current value</returns>
        /// <exception cref="CBORException">
        /// if the current token type is not a valid boolean
        /// </exception>
        public bool GetBoolean()
        {
            // This throws when no token has been read yet, because currentType starts out null.
            if (currentType == null || !currentType.IsBoolean)
            {
                throw new CBORException("Current type is not a valid boolean.");
            }

            return CBORType.VALUE_TRUE.Equals(currentType);
        }

        /// <summary>
        /// Gets the string value of the current token. This should be called immediately 
        /// after the corresponding <code>ReadNext()</code> call otherwise it may return
        /// an empty string if the stream has been moved on.
        /// </summary>
        /// <returns>The full string</returns>
        /// <exception cref="CBORException">
        /// if the current token is not a valid sequence type
        /// </exception>
        /// <seealso cref="ReadNext()"/>
        public string GetString()
        {
            if (currentType == null || !currentType.IsSequence)
            {
                throw new CBORException("Current type is not a valid sequence type.");
            }

            // Strings have to be read because they may contain UTF8 characters.
            if (tokenIncomplete)
            {
                // A definite length is checked against the remaining input. An indefinite length
                // collects chunks up to the break byte.
                valueBytes = ReadBytes(sequenceLength);
                tokenIncomplete = false;
            }

            return valueBytes == null ? string.Empty : Encoding.UTF8.GetString(valueBytes);
        }

        /// <summary>
        /// Gets the bytes of the current byte sequence token. This should be called immediately 
        /// after the corresponding <code>ReadNext()</code> otherwise it may return all or part
        /// of the sequence bytes if the stream has been moved on.
        /// </summary>
        /// <returns>The full byte contents of the token</returns>
        /// <exception cref="CBORException">
        /// if the current token is not a valid sequence type
        /// </exception>
        /// <seealso cref="ReadNext()"/>
        public byte[] GetBytes()
        {
            if (currentType == null || !currentType.IsSequence)
            {
                throw new CBORException("Current type is not a valid sequence type.");
            }

            if (tokenIncomplete)
            {
                valueBytes = ReadBytes(sequenceLength);
                tokenIncomplete = false;
            }

            // A sequence with no body gives the shared zero-length array rather than null.
            return valueBytes ?? CBORConstants.VALUE_ZERO_BYTES;
        }

        /// <summary>
        /// Progresses the reader to the next part of the sequence and returns the component that this
        /// starts. The current part of the sequence may be skipped. If the full contents of the part is 
        /// required then it should be gathered with <code>GetString()</code> or <code>GetBytes()</code>. 
        /// </summary>
        /// <returns>The type of the next sequence part</returns>
        /// <exception cref="IOException" />
        /// <exception cref="CBORException">
        /// if the encoded data is invalid
        /// </exception>
        /// <seealso cref="GetBytes()"/>
        /// <seealso cref="GetString()"/>
        public CBORType ReadNext()
        {
            // Discard any incomplete part of the last token if it is a character or byte sequence.
            SkipIncomplete();

            // The per-token state is cleared so that a value from the previous token cannot be
            // read back through the getters.
            sequenceLength = 0;
            valueBytes = null;
            isNegative = false;

            // Inside an object, tokens alternate between field name and value. When the last token
            // was not a field name, the next token must be a field name or the object's end. After
            // a field name, control falls through to read the value as a normal token.
            if (context.IsObject)
            {
                if (!CBORType.FIELD_NAME.Equals(currentType))
                {
                    tagBytes = null;

                    if (context.IsExpectingValues)
                    {
                        ReadFieldname();
                    }
                    else
                    {
                        // When the object expects no more values, the context gives back the
                        // closing type without reading from the stream. This is how a fixed-length
                        // object produces OBJECT_END.
                        currentType = context.Switch(out sequenceLength);
                    }

                    return currentType;
                }
            }
            else if (context.IsArray && !context.IsExpectingValues)
            {
                tagBytes = null;
                currentType = context.Switch(out sequenceLength);
                return currentType;
            }

            // Read the next token.
            if (reader.IsEndOfStream)
            {
                currentType = null;
                return currentType;
            }

            int prefix, suffix;
            // For example, the header 0x18 splits into prefix 0 (an unsigned integer) and suffix
            // 24 (one following byte).
            var header = ReadHeader(out prefix, out suffix);

            // Check for a tag.
            if (prefix == CBORConstants.MAJOR_TYPE_TAG)
            {
                // Only one tag may precede a value. The header after the tag is re-read to find
                // the tagged item.
                tagBytes = ReadValue(suffix);
                header = ReadHeader(out prefix, out suffix);
            }
            else
            {
                tagBytes = null;
            }

            if (prefix == CBORConstants.MAJOR_TYPE_TAG)
            {
                throw new CBORException("More than one tag has been set as a prefix.");
            }

            // Parse remaining data.
            if (prefix == CBORConstants.MAJOR_TYPE_POSITIVE_INT ||
                prefix == CBORConstants.MAJOR_TYPE_NEGATIVE_INT)
            {
                valueBytes = ReadValue(suffix);
                isNegative = prefix == CBORConstants.MAJOR_TYPE_NEGATIVE_INT;

                currentType = CBORType.VALUE_INTEGER;
                // Every completed value advances the context, so that fixed-length containers
                // count down their entries.
                context.Next();
                return currentType;
            }
            else if (prefix == CBORConstants.MAJOR_TYPE_BYTES ||
                prefix == CBORConstants.MAJOR_TYPE_UNICODE)
            {
                // Only the length is read here. The body stays in the stream and tokenIncomplete
                // marks it as unread.
                sequenceLength = ReadLength(suffix);
                currentType = prefix == CBORConstants.MAJOR_TYPE_BYTES ? 
                    CBORType.BYTE_SEQUENCE : CBORType.VALUE_STRING;
                tokenIncomplete = true;
                context.Next();
                return currentType;
            }
            else if (prefix == CBORConstants.MAJOR_TYPE_ARRAY ||
                prefix == CBORConstants.MAJOR_TYPE_OBJECT)
            {
                sequenceLength = ReadLength(suffix);
                // The container itself counts as one entry of the enclosing structure. For that
                // reason Next is called before the new level is pushed.
                context.Next();

                if (prefix == CBORConstants.MAJOR_TYPE_ARRAY)
                {
                    currentType = CBORType.ARRAY_START;
                    context.SetArray(sequenceLength);
                }
                else
                {
                    currentType = CBORType.OBJECT_START;
                    context.SetObject(sequenceLength);
                }

                return currentType;
            }

            // The suffix can contain the actual value.
            if (header == CBORConstants.BYTE_TRUE)
            {
                context.Next();
                currentType = CBORType.VALUE_TRUE;
                return currentType;
            }
            if (header == CBORConstants.BYTE_FALSE)
            {
                context.Next();
                currentType = CBORType.VALUE_FALSE;
                return currentType;
            }
            if (header == CBORConstants.BYTE_NULL)
            {
                context.Next();
                currentType = CBORType.VALUE_NULL;
                return currentType;
            }
            if (header == CBORConstants.BYTE_HALF || header == CBORConstants.BYTE_SINGLE ||
                header == CBORConstants.BYTE_DOUBLE)
            {
                valueBytes = ReadValue(suffix);
                context.Next();
                currentType = CBORType.VALUE_FLOAT;
                return currentType;
            }
            // A break closes an indefinite array or object. The context turns it into the matching
            // end type, or gives null when no structure is open.
            if (header == CBORConstants.BYTE_BREAK)
            {
                fieldname = string.Empty;
                currentType = context.Switch(out sequenceLength);
                if (currentType == null)
                {
                    throw new CBORException("Received break signal without preceeding structure.");
                }

                return currentType;
            }

            throw new CBORException("Invalid cbor header byte " + header + " detected. " +
                "(Prefix: " + prefix + ", Suffix: " + suffix + ")");
        }

        // Reads the next header token taking up a single byte. 
        byte ReadHeader(out int prefix, out int suffix)
        {
            var header = reader.ReadByte();
            // The top three bits hold the major type (0 to 7) and the low five bits hold the
            // additional information (0 to 31).
            prefix = header >> 5;
            suffix = header & 0x1F;

            return header;
        }

        // Reads either <code>suffix</code> or the given length of bytes which may exceed a 
        // single byte, into a byte array.
        byte[] ReadValue(int suffix)
        {
            // Suffixes below the width markers carry the value in the header itself. For example,
            // the suffix 10 gives the single byte 10.
            if (suffix == CBORConstants.SUFFIX_BITS64)
            {
                return reader.Read(8);
            }
            if (suffix == CBORConstants.SUFFIX_BITS32)
            {
                return reader.Read(4);
            }
            if (suffix == CBORConstants.SUFFIX_BITS16)
            {
                return reader.Read(2);
            }
            if (suffix == CBORConstants.SUFFIX_BITS8)
            {
                return reader.Read(1);
            }

            // Only the low eight bits of the suffix are kept.
            return new[] { (byte)suffix };
        }

        // Reads either the given suffix or one or more following bytes into an integer representing the
        // number of sequence bytes that will follow.
        int ReadLength(int suffix)
        {
            // An indefinite length is returned as the sentinel value. Callers must check for it
            // before using the result as a count.
            if (suffix == CBORConstants.SUFFIX_INDEFINITE)
            {
                return CBORConstants.VALUE_INDEFINITE_LENGTH;
            }

            ulong ulength;
            if (suffix == CBORConstants.SUFFIX_BITS64)
            {
                ulength = reader.ReadUInt64();
            }
            else if (suffix == CBORConstants.SUFFIX_BITS32)
            {
                ulength = reader.ReadUInt32();
            }
            else if (suffix == CBORConstants.SUFFIX_BITS16)
            {
                ulength = reader.ReadUInt16();
            }
            else if (suffix == CBORConstants.SUFFIX_BITS8)
            {
                ulength = reader.ReadByte();
            }
            else
            {
                ulength = (uint)suffix;
            }

            // Lengths above int.MaxValue are clamped to int.MaxValue, and CheckAvailable then
            // rejects them on a seekable stream.
            return (int)Math.Min(ulength, int.MaxValue);
        }

        // Reads either <code>length</code> bytes or a combination of fixed length sequences that match until
        // the next break byte is found. 
        byte[] ReadBytes(int length)
        {
            // A definite sequence is read in one call, after its length has been checked against
            // the input.
            if (length != CBORConstants.VALUE_INDEFINITE_LENGTH)
            {
                CheckAvailable(length);
                return reader.Read(length);
            }

            // The chunks of an indefinite sequence are joined into a single array. Each chunk must
            // itself have a definite length.
            var bytes = new byte[0];
            while (true)
            {
                int prefix, suffix;
                var header = ReadHeader(out prefix, out suffix);
                // The break byte ends the chunk list. The major type of each chunk header is not
                // compared with the type of the parent sequence.
                if (header == CBORConstants.BYTE_BREAK)
                {
                    break;
                }

                length = ReadLength(suffix);
                if (length == CBORConstants.VALUE_INDEFINITE_LENGTH)
                {
                    throw new CBORException("A sequence of indefinite length can only contain fixed length child sequences.");
                }

                // This check runs before the resize, so the combined length cannot wrap around
                // int.
                if (length > int.MaxValue - bytes.Length)
                {
                    throw new CBORException("The combined length of the child sequences is too large.");
                }

                CheckAvailable(length);

                var start = bytes.Length;
                Array.Resize(ref bytes, bytes.Length + length);
                reader.Read(bytes, start, length);
            }

            return bytes;
        }

        // Ensures that a seekable input still holds at least <code>length</code> bytes.
        private void CheckAvailable(int length)
        {
            var stream = reader.BaseStream;
            // A negative length is always rejected. The remaining-bytes check applies only when
            // the stream can seek, because only then is Length available.
            if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
            {
                throw new CBORException("Sequence length " + length + " exceeds the remaining input.");
            }
        }

        // Reads the next object token as a field name.
        void ReadFieldname()
        {
            int prefix, suffix;
            var header = ReadHeader(out prefix, out suffix);
            // A break where a field name is expected closes an indefinite object.
            if (header == CBORConstants.BYTE_BREAK)
            {
                fieldname = string.Empty;
                currentType = context.Switch(out sequenceLength);
                if (currentType == null)
                {
                    throw new CBORException("Received break signal without preceding structure.");
                }

                return;
            }
            // Field names must be text or byte strings. Any other key type throws rather than
            // being converted.
            if (prefix != CBORConstants.MAJOR_TYPE_UNICODE && prefix != CBORConstants.MAJOR_TYPE_BYTES)
            {
                throw new CBORException("A fieldname can only contain strings or byte sequences. " +
                    "Header byte is " + header + " (Prefix: " + prefix + ", Suffix:" + suffix + ")");
            }

            int length = ReadLength(suffix);
            var bytes = ReadBytes(length);
            // Force ASCII encoding for byte sequence field names.
            fieldname = (prefix == CBORConstants.MAJOR_TYPE_BYTES) ?
                Encoding.ASCII.GetString(bytes) : Encoding.UTF8.GetString(bytes);
            currentType = CBORType.FIELD_NAME;
        }

        // Skips any part of the previous token that has not yet been extracted. 
        void SkipIncomplete()
        {
            // Nothing is skipped once GetString or GetBytes has already read the body.
            if (!tokenIncomplete)
            {
                return;
            }

            if (sequenceLength != CBORConstants.VALUE_INDEFINITE_LENGTH)
            {
                // Skipping relies on Seek, so the base stream must support seeking whenever a body
                // is left unread.
                reader.BaseStream.Seek(sequenceLength, SeekOrigin.Current);
                tokenIncomplete = false;
                return;
            }

            // Seek to end of indefinite byte sequence.
            while (true)
            {
                int prefix, suffix;
                var header = ReadHeader(out prefix, out suffix);
                if (header == CBORConstants.BYTE_BREAK)
                {
                    break;
                }

                var chunkLength = ReadLength(suffix);
                if (chunkLength == CBORConstants.VALUE_INDEFINITE_LENGTH)
                {
                    throw new CBORException("A sequence of indefinite length can only contain fixed length child sequences.");
                }

                reader.BaseStream.Seek(chunkLength, SeekOrigin.Current);
            }

            tokenIncomplete = false;
        }
    }
}
