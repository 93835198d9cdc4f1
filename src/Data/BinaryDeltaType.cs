using System;
using System.IO;
using EvteNex.ClientInterface.Data.Diff;
using EvteNex.ClientInterface.Data.Diff.Scripts;
using EvteNex.ClientInterface.IO.CBOR;

namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// The binary delta type of a data type whose values are held as bytes of type
    /// <typeparamref name="TValueImpl"/>.
    /// </summary>
    /// <remarks>
    /// <para>A delta is a sequence of CBOR items that builds the new value from the start, as
    /// <see cref="CBORScript{TValueImpl}"/> writes them from a Myers diff of the two values' bytes: a
    /// byte string is inserted as it is, and a pair of integers (offset, length) copies that span
    /// of the old value.</para>
    /// <para>An empty delta leaves the value unchanged. When the diff gives nothing cheaper, the
    /// delta is a single byte string holding the whole new value.</para>
    /// </remarks>
    /// <typeparam name="TValue">The value type.</typeparam>
    /// <typeparam name="TValueImpl">The implementation type of the values.</typeparam>
    internal sealed class BinaryDeltaType<TValue, TValueImpl> : IDeltaType<TValue, IBinaryDelta>
        where TValueImpl : Bytes
    {
        /// <summary>
        /// The delta between equal values.
        /// </summary>
        private static readonly BinaryDelta NO_CHANGE = new BinaryDelta(new byte[0], 0, 0);

        /// <summary>
        /// Convert from the value type to the implementation type.
        /// </summary>
        private readonly Converter<TValue, TValueImpl> valueToImpl;

        /// <summary>
        /// Convert from the implementation type to the value type.
        /// </summary>
        private readonly Converter<TValueImpl, TValue> implToValue;

        /// <summary>
        /// Convert the bytes built by a delta to the implementation type.
        /// </summary>
        private readonly Converter<IInternalBytes, TValueImpl> bytesToImpl;

        /// <summary>
        /// Creates a binary delta type.
        /// </summary>
        /// <param name="valueToImpl">Converts a value to the implementation type.</param>
        /// <param name="implToValue">Converts the implementation type to a value.</param>
        /// <param name="bytesToImpl">Converts the bytes built by applying a delta to the
        /// implementation type.</param>
        public BinaryDeltaType(
            Converter<TValue, TValueImpl> valueToImpl,
            Converter<TValueImpl, TValue> implToValue,
            Converter<IInternalBytes, TValueImpl> bytesToImpl)
        {
            this.valueToImpl = valueToImpl;
            this.implToValue = implToValue;
            this.bytesToImpl = bytesToImpl;
        }

        /// <summary>
        /// Gets the name of the delta type.
        /// </summary>
        public string Name
        {
            get { return "binary"; }
        }

        /// <inheritdoc/>
        public IBinaryDelta Diff(TValue oldValue, TValue newValue)
        {
            var oldImpl = valueToImpl(oldValue);
            var newImpl = valueToImpl(newValue);

            using (var outputStream = new MemoryStream())
            {
                var result = BinaryDiff.MyersDiff.Diff(
                    oldImpl.Buffer, oldImpl.Offset, oldImpl.Length,
                    newImpl.Buffer, newImpl.Offset, newImpl.Length,
                    new CBORScript<TValueImpl>(newImpl, outputStream));

                if (result == EditScriptResult.NO_CHANGE)
                {
                    return NO_CHANGE;
                }

                // A completed script writes at least one item for a non-empty new value; an empty
                // one is sent whole, since an empty delta means no change.
                if (result == EditScriptResult.SUCCESS && outputStream.Length > 0)
                {
                    return new BinaryDelta(outputStream.GetBuffer(), 0, (int)outputStream.Length);
                }
            }

            using (var outputStream = new MemoryStream(CBORWriter.GetEncodedByteSize(newImpl.Length)))
            {
                new CBORWriter(outputStream).Write(newImpl.Buffer, newImpl.Offset, newImpl.Length);
                return new BinaryDelta(outputStream.GetBuffer(), 0, (int)outputStream.Length);
            }
        }

        /// <summary>
        /// Applies a delta to a value.
        /// </summary>
        /// <param name="oldValue">The value the delta was computed from.</param>
        /// <param name="delta">The delta.</param>
        /// <returns>The new value.</returns>
        /// <exception cref="InvalidDataException">The delta does not fit the value.</exception>
        /// <exception cref="CBORException">The delta is not valid CBOR.</exception>
        public TValue Apply(TValue oldValue, IBinaryDelta delta)
        {
            var deltaBytes = (BinaryDelta)delta;
            if (deltaBytes.Length == 0)
            {
                return oldValue;
            }

            var oldImpl = valueToImpl(oldValue);

            using (var inputStream = deltaBytes.AsInputStream())
            using (var outputStream = new MemoryStream())
            {
                var reader = new CBORReader(inputStream);
                CBORType type;

                while ((type = reader.ReadNext()) != null)
                {
                    if (type == CBORType.BYTE_SEQUENCE)
                    {
                        var bytes = reader.GetBytes();
                        outputStream.Write(bytes, 0, bytes.Length);
                    }
                    else if (type == CBORType.VALUE_INTEGER)
                    {
                        long offset = reader.GetInteger();
                        if (reader.ReadNext() != CBORType.VALUE_INTEGER)
                        {
                            throw new InvalidDataException("Binary delta match has no length.");
                        }

                        long length = reader.GetInteger();
                        if (offset < 0 || length < 0 || length > oldImpl.Length - offset)
                        {
                            throw new InvalidDataException(string.Format(
                                "Binary delta match ({0}, {1}) is outside the value of {2} bytes.",
                                offset, length, oldImpl.Length));
                        }

                        outputStream.Write(oldImpl.Buffer, oldImpl.Offset + (int)offset, (int)length);
                    }
                    else
                    {
                        throw new InvalidDataException("Binary delta holds an item that is neither bytes nor a match.");
                    }
                }

                return implToValue(
                    bytesToImpl(new Bytes(outputStream.GetBuffer(), 0, (int)outputStream.Length)));
            }
        }

        /// <inheritdoc/>
        public IBytes ToBytes(IBinaryDelta delta)
        {
            return (BinaryDelta)delta;
        }

        /// <summary>
        /// Reads a delta from its binary form, without copying the array.
        /// </summary>
        /// <param name="input">The bytes of the delta.</param>
        /// <returns>The delta.</returns>
        public IBinaryDelta ReadDelta(byte[] input)
        {
            return new BinaryDelta(input, 0, input.Length);
        }

        object IDeltaType.ReadDelta(byte[] input)
        {
            return ReadDelta(input);
        }

        object IDeltaType.Apply(object oldValue, object delta)
        {
            return Apply((TValue)oldValue, (IBinaryDelta)delta);
        }
    }
}
