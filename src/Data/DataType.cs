/*
 * Converts values to bytes and back through an implementation type derived from Bytes, using
 * converter delegates that a subclass passes to the constructor. A read turns bytes into the
 * implementation object with bytesToImpl and then into a value with implToValue. A write turns the
 * value into the implementation object with valueToImpl and copies it to the stream. A dictionary
 * keyed by target type decides what ReadAs and CanReadAs accept, with a fallback to any type the
 * value type can be assigned to. Deltas are available only through the optional BinaryDeltaType,
 * and the non-generic IDataType members cast their arguments and forward to the generic ones.
 */
using EvteNex.DiffusionCore.Buffering;
using System;
using System.Collections.Generic;
using System.IO;

namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// Provides information on a implementation value type.
    /// </summary>
    internal abstract class DataType<TValue, TValueImpl> : IDataType<TValue>
        where TValueImpl : Bytes
    {
        /// <summary>
        /// Convert from the value type to the implementation type.
        /// </summary>
        private readonly Converter<TValue, TValueImpl> valueToImpl;

        /// <summary>
        /// Convert from the implementation type to the value type.
        /// </summary>
        private readonly Converter<TValueImpl, TValue> implToValue;

        /// <summary>
        /// Convert bytes to the implementation type.
        /// </summary>
        private readonly ByteConverter<TValueImpl> bytesToImpl;

        /// <summary>
        /// Binary delta type.
        /// </summary>
        private readonly BinaryDeltaType<TValue, TValueImpl> binaryDeltaType;

        /// <summary>
        /// Conversion functions
        /// </summary>
        private readonly Dictionary<Type, ByteConverter<object>> converters;

        /// <summary>
        /// Set only in the constructor; DataTypes uses this name as its registry key.
        /// </summary>
        public string TypeName { get; private set; }

        public BinaryDeltaType<TValue, TValueImpl> BinaryDeltaType
        {
            get
            {
                // The delta type is optional. If a subclass passes null, this property throws
                // InvalidOperationException, and so does every DeltaType overload that reads it.
                if (this.binaryDeltaType == null)
                {
                    throw new InvalidOperationException("No binary delta available.");
                }
                else
                {
                    return this.binaryDeltaType;
                }
            }
        }

        /// <summary>
        /// Create a new data type.
        /// </summary>
        protected DataType(
            string typeName,
            Converter<TValue, TValueImpl> valueToImpl,
            Converter<TValueImpl, TValue> implToValue,
            ByteConverter<TValueImpl> bytesToImpl,
            BinaryDeltaType<TValue, TValueImpl> binaryDeltaType,
            IEnumerable<KeyValuePair<Type, ByteConverter<object>>> converters)
        {
            TypeName = typeName;
            this.valueToImpl = valueToImpl;
            this.implToValue = implToValue;
            this.bytesToImpl = bytesToImpl;
            this.binaryDeltaType = binaryDeltaType;
            // IBytes and IInternalBytes both map to bytesToImpl, so asking for either returns the
            // implementation object, which is itself a Bytes.
            this.converters = new Dictionary<Type, ByteConverter<object>>() {
                { typeof(IBytes), bytesToImpl },
                { typeof(IInternalBytes), bytesToImpl },
            };

            // The value type maps to a full ReadValue unless it is IBytes or IInternalBytes, which
            // the two entries above already cover; adding it again would throw on the duplicate
            // key.
            if (!this.converters.ContainsKey(typeof(TValue)))
            {
                this.converters.Add(
                    typeof(TValue), (byte[] a, int o, int l) => ReadValue(a, o, l));
            }

            // Extra converters are optional. A key that is already present (IBytes, IInternalBytes
            // or TValue) makes Add throw ArgumentException, so subclasses cannot replace these
            // entries.
            if (converters != null)
            {
                foreach (var converter in converters)
                {
                    this.converters.Add(converter.Key, converter.Value);
                }
            }
        }

        /// <inheritdoc/>
        public bool IsCompatible(IBytes bytes)
        {
            // Checks the argument's runtime type, so only instances of the implementation type or
            // its subclasses pass; a null argument throws when GetType is called.
            return typeof(TValueImpl).IsAssignableFrom(bytes.GetType());
        }

        /// <inheritdoc/>
        public virtual void WriteValue(TValue value, Stream outputStream)
        {
            // A converter that returns null means the value cannot be represented; this is
            // reported as an ArgumentException instead of a null reference inside CopyTo.
            var impl = valueToImpl(value);
            if (impl == null)
            {
                throw new ArgumentException(
                    string.Format("Cannot write {0}.", value), "value");
            }

            impl.CopyTo(outputStream);
        }

        /// <inheritdoc/>
        public TValue ReadValue(byte[] input, int offset, int length)
        {
            return implToValue(bytesToImpl(input, offset, length));
        }

        /// <inheritdoc/>
        public TValue ReadValue(byte[] input)
        {
            return implToValue(bytesToImpl(input, 0, input.Length));
        }

        /// <inheritdoc/>
        public TValue ReadValue(IBytes bytes)
        {
            // Three paths, cheapest first. An instance already of the implementation type is
            // converted directly. Another IInternalBytes is parsed from its own segment in place.
            // Any other IBytes is first copied with ToByteArray.
            var impl = bytes as TValueImpl;
            if (impl != null)
            {
                return implToValue(impl);
            }

            var internalBytes = bytes as IInternalBytes;
            if (internalBytes != null)
            {
                return ReadValue(
                    internalBytes.Buffer, internalBytes.Offset, internalBytes.Length);
            }

            return ReadValue(bytes.ToByteArray());
        }

        /// <inheritdoc/>
        public object ReadAs(Type resultType, byte[] input, int offset, int length)
        {
            ByteConverter<object> converter;
            // An exact key match wins. Otherwise any type that the value type can be assigned to,
            // such as object, is read with ReadValue. For a string value type, asking for object
            // returns a string, while asking for int throws.
            if (converters.TryGetValue(resultType, out converter))
            {
                return converter(input, offset, length);
            }

            if (resultType.IsAssignableFrom(typeof(TValue)))
            {
                return ReadValue(input, offset, length);
            }

            throw new ArgumentException(
                string.Format("Incompatible value of type {0}.", resultType),
                "resultType");
        }

        /// <inheritdoc/>
        public object ReadAs(Type resultType, byte[] input)
        {
            return ReadAs(resultType, input, 0, input.Length);
        }

        /// <inheritdoc/>
        public object ReadAs(Type resultType, IBytes input)
        {
            // If the input is of the implementation type and already satisfies the requested type,
            // the input itself is returned. Object is excluded, so ReadAs with object yields the
            // converted value rather than the raw bytes.
            if (resultType != typeof(object) &&
                typeof(TValueImpl).IsInstanceOfType(input) &&
                resultType.IsInstanceOfType(input))
            {
                return input;
            }

            var internalInput = input as IInternalBytes;
            return internalInput != null
                ? ReadAs(resultType, internalInput.Buffer, internalInput.Offset, internalInput.Length)
                : ReadAs(resultType, input.ToByteArray());
        }

        /// <inheritdoc/>
        public TResult ReadAs<TResult>(byte[] input, int offset, int length)
        {
            // The cast throws InvalidCastException if the converter registered for TResult returns
            // an object of another type.
            return (TResult)ReadAs(typeof(TResult), input, offset, length);
        }

        /// <inheritdoc/>
        public TResult ReadAs<TResult>(byte[] input)
        {
            return (TResult)ReadAs(typeof(TResult), input, 0, input.Length);
        }

        /// <inheritdoc/>
        public TResult ReadAs<TResult>(IBytes input)
        {
            return (TResult)ReadAs(typeof(TResult), input);
        }

        /// <inheritdoc/>
        public bool CanReadAs(Type resultType)
        {
            // Uses the same two tests as ReadAs, so true here means ReadAs with that type will not
            // throw its incompatible-type ArgumentException.
            return converters.ContainsKey(resultType) ||
                resultType.IsAssignableFrom(typeof(TValue));
        }

        /// <inheritdoc/>
        public bool CanReadAs<TResult>()
        {
            return CanReadAs(typeof(TResult));
        }

        /// <inheritdoc/>
        public IBytes ToBytes(TValue value)
        {
            // Returns the implementation object itself, which is a Bytes, so no serialization
            // happens here; a null from the converter becomes an ArgumentException.
            var impl = valueToImpl(value);
            if (impl == null)
            {
                throw new ArgumentException(
                    string.Format("Cannot convert value to Bytes: {0}.", value), "value");
            }

            return impl;
        }

        #region Deltas

        /// <inheritdoc/>
        public IDeltaType DeltaType(string typeName)
        {
            // Only the binary delta type exists. Reading the property throws first if there is
            // none, and a name that differs from its Name throws ArgumentException.
            var result = BinaryDeltaType;
            if (result.Name != typeName)
            {
                throw new ArgumentException("No " + typeName + " delta type.", "typeName");
            }

            return result;
        }

        /// <inheritdoc/>
        public IDeltaType DeltaType(Type valueDeltaType)
        {
            // Any type assignable to IBinaryDelta, including that interface itself, selects the
            // binary delta type.
            if (typeof(IBinaryDelta).IsAssignableFrom(valueDeltaType))
            {
                return BinaryDeltaType;
            }

            throw new ArgumentException(
                string.Format("No delta type for {0}.", valueDeltaType), "valueDeltaType");
        }

        /// <inheritdoc/>
        public IDeltaType<TValue, TDelta> DeltaType<TDelta>()
        {
            // Casting through object lets this compile. The cast throws at run time if the binary
            // delta type does not implement IDeltaType for this TValue and TDelta.
            return (IDeltaType<TValue, TDelta>)(object)DeltaType(typeof(TDelta));
        }

        #endregion Deltas

        #region Non-generic

        void IDataType.WriteValue(object value, Stream outputStream)
        {
            // These explicit members cast object arguments to TValue, so a value of the wrong type
            // throws InvalidCastException before any conversion runs.
            WriteValue((TValue)value, outputStream);
        }

        object IDataType.ReadValue(byte[] input, int offset, int length)
        {
            return ReadValue(input, offset, length);
        }

        object IDataType.ReadValue(byte[] input)
        {
            return ReadValue(input);
        }

        object IDataType.ReadValue(IBytes bytes)
        {
            return ReadValue(bytes);
        }

        IBytes IDataType.ToBytes(object value)
        {
            return ToBytes((TValue)value);
        }

        void IDataType.Validate(object value)
        {
            Validate((TValue)value);
        }

        #endregion Non-generic

        /// <summary>
        /// Each subclass defines what counts as a valid value; the non-generic Validate forwards
        /// here after its cast.
        /// </summary>
        public abstract void Validate(TValue value);
    }
}
