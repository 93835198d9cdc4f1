using System;
using System.Collections.Generic;
using System.IO;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.DiffusionCore.Serialization
{
    /// <summary>
    /// Base of the serializers: a subclass writes a value in <see cref="Write(Stream, T)"/> and
    /// reads it back in <see cref="ReadUnchecked(Stream)"/>, using the
    /// <see cref="EncodedDataCodec"/> and the collection and map helpers here.
    /// </summary>
    /// <remarks>
    /// A collection is written as its count as an Int32, then each element; a map as its count,
    /// then each key followed by its value. A negative count reads as empty.
    /// </remarks>
    /// <typeparam name="T">The value type.</typeparam>
    internal abstract class AbstractSerializer<T> : ISerializer<T>, ISerializer
    {
        /// <summary>
        /// Writes a value to the given stream.
        /// </summary>
        /// <param name="output">The stream to write to.</param>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">If the stream fails.</exception>
        public abstract void Write(Stream output, T value);

        /// <summary>
        /// Reads a value from the given stream.
        /// </summary>
        /// <param name="input">The stream to read from.</param>
        /// <returns>The value read by <see cref="ReadUnchecked(Stream)"/>.</returns>
        /// <exception cref="EndOfStreamException">If the stream ends before the value does.</exception>
        public T Read(Stream input)
        {
            return ReadUnchecked(input);
        }

        /// <summary>
        /// Reads a value written by <see cref="Write(Stream, T)"/>, field by field in the same
        /// order. A stream that ends early raises <see cref="EndOfStreamException"/> from the
        /// codec, so a subclass need not check for it.
        /// </summary>
        /// <param name="input">The stream to read from.</param>
        /// <returns>The value read.</returns>
        /// <exception cref="EndOfStreamException">If the stream ends before the value does.</exception>
        protected abstract T ReadUnchecked(Stream input);

        /// <inheritdoc />
        void ISerializer.Write(Stream output, object value)
        {
            Write(output, (T) value);
        }

        /// <inheritdoc />
        object ISerializer.Read(Stream input)
        {
            return Read(input);
        }

        /// <summary>
        /// Writes a collection with the given element serializer.
        /// </summary>
        protected void WriteCollection<TE>(Stream output, ISerializer<TE> serializer, ICollection<TE> values)
        {
            WriteElements(output, values.Count, values, serializer.Write);
        }

        /// <summary>
        /// Writes a read-only collection with the given element serializer.
        /// </summary>
        protected void WriteReadonlyCollection<TE>(Stream output, ISerializer<TE> serializer, IReadOnlyCollection<TE> values)
        {
            WriteElements(output, values.Count, values, serializer.Write);
        }

        /// <summary>
        /// Writes a read-only collection with the given element writer.
        /// </summary>
        protected void WriteReadOnlyCollection<TE>(Stream output, Action<Stream, TE> writer, IReadOnlyCollection<TE> values)
        {
            WriteElements(output, values.Count, values, writer);
        }

        /// <summary>
        /// Reads a collection written by <see cref="WriteCollection{TE}"/> into a list.
        /// </summary>
        protected List<TE> ReadList<TE>(Stream input, ISerializer<TE> serializer)
        {
            return ReadElements(input, serializer.Read);
        }

        /// <summary>
        /// Reads a collection written with the given element serializer.
        /// </summary>
        protected IReadOnlyCollection<TE> ReadCollection<TE>(Stream input, ISerializer<TE> serializer)
        {
            return ReadElements(input, serializer.Read).AsReadOnly();
        }

        /// <summary>
        /// Reads a collection with the given element reader.
        /// </summary>
        protected IReadOnlyCollection<TE> ReadCollection<TE>(Stream input, Func<Stream, TE> reader)
        {
            return ReadElements(input, reader).AsReadOnly();
        }

        /// <summary>
        /// Writes a collection of strings.
        /// </summary>
        protected void WriteStrings(Stream output, ICollection<string> values)
        {
            WriteElements(output, values.Count, values, EncodedDataCodec.WriteString);
        }

        /// <summary>
        /// Writes a read-only collection of strings.
        /// </summary>
        protected void WriteReadonlyStrings(Stream output, IReadOnlyCollection<string> values)
        {
            WriteElements(output, values.Count, values, EncodedDataCodec.WriteString);
        }

        /// <summary>
        /// Reads a collection of strings.
        /// </summary>
        protected List<string> ReadStrings(Stream input)
        {
            return ReadElements(input, EncodedDataCodec.ReadString);
        }

        /// <summary>
        /// Writes a map of strings to strings.
        /// </summary>
        protected void WriteStringMap(Stream output, IReadOnlyDictionary<string, string> map)
        {
            WriteReadOnlyDictionary(output, map, EncodedDataCodec.WriteString, EncodedDataCodec.WriteString);
        }

        /// <summary>
        /// Reads a map written by <see cref="WriteStringMap"/>.
        /// </summary>
        /// <exception cref="ArgumentException">If a key is repeated.</exception>
        protected Dictionary<string, string> ReadStringMap(Stream input)
        {
            return ReadDictionary(input, EncodedDataCodec.ReadString, EncodedDataCodec.ReadString);
        }

        /// <summary>
        /// Writes a map as its count, then each key and value with the given writers.
        /// </summary>
        protected void WriteReadOnlyDictionary<TK, TV>(
            Stream output,
            IReadOnlyDictionary<TK, TV> map,
            Action<Stream, TK> keyWriter,
            Action<Stream, TV> valueWriter)
        {
            WriteElements(output, map.Count, map, (stream, entry) =>
            {
                keyWriter(stream, entry.Key);
                valueWriter(stream, entry.Value);
            });
        }

        /// <summary>
        /// Reads a map written by <see cref="WriteReadOnlyDictionary{TK, TV}"/> with the given
        /// readers.
        /// </summary>
        /// <exception cref="ArgumentException">If a key is repeated.</exception>
        protected Dictionary<TK, TV> ReadDictionary<TK, TV>(
            Stream input,
            Func<Stream, TK> keyReader,
            Func<Stream, TV> valueReader)
        {
            var map = new Dictionary<TK, TV>();
            var count = EncodedDataCodec.ReadInt32(input);
            for (var i = 0; i < count; i++)
            {
                // The key is read before its value.
                var key = keyReader(input);
                map.Add(key, valueReader(input));
            }

            return map;
        }

        private static void WriteElements<TE>(Stream output, int count, IEnumerable<TE> values, Action<Stream, TE> writer)
        {
            EncodedDataCodec.WriteInt32(output, count);
            foreach (var value in values)
            {
                writer(output, value);
            }
        }

        private static List<TE> ReadElements<TE>(Stream input, Func<Stream, TE> reader)
        {
            var count = EncodedDataCodec.ReadInt32(input);
            // The count does not size the list, so a corrupt count fails on the stream's end
            // rather than on the allocation.
            var result = new List<TE>();
            for (var i = 0; i < count; i++)
            {
                result.Add(reader(input));
            }

            return result;
        }
    }
}
