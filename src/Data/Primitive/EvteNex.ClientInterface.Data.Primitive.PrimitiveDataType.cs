/*
 * Provides a shared base for primitive data types whose values are held as raw CBOR bytes holding
 * exactly one item. Subclasses supply a size estimate, a writer and a reader through the static
 * Serialize and Deserialize helpers, and implement OnNonNullWrite for streaming. Null is always
 * encoded as the single-byte CBOR null held in CBOR_NULL, and the helpers test for it before any
 * writer or reader is created. IOExceptions raised inside the helpers are rethrown as
 * InvalidDataException.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.IO.CBOR;

namespace EvteNex.ClientInterface.Data.Primitive
{
    internal abstract class PrimitiveDataType<TValue> : DataType<TValue, Bytes>
    {
        /// <summary>
        /// A shared one-byte buffer holding the CBOR null marker; Serialize returns it for null and
        /// Deserialize compares incoming bytes against it.
        /// </summary>
        private static readonly Bytes CBOR_NULL = new Bytes(new byte[] { CBORConstants.BYTE_NULL }, 0, 1);

        /// <summary>
        /// Values are held as plain <see cref="Bytes"/>, which bytes read as directly.
        /// </summary>
        protected PrimitiveDataType(
            string typeName,
            Converter<TValue, Bytes> valueToImpl,
            Converter<Bytes, TValue> implToValue,
            BinaryDeltaType<TValue, Bytes> binaryDeltaType)
            : base(typeName, valueToImpl, implToValue, (a, o, l) => new Bytes(a, o, l), binaryDeltaType, null)
        {
        }

        public override void Validate(TValue value)
        {
            // Do nothing - value already has type TValue.
        }

        protected abstract void OnNonNullWrite(CBORWriter writer, TValue value);


        /// <summary>
        /// onLength only sets the initial stream capacity; onWrite must write exactly one CBOR
        /// item, or Deserialize will reject the result.
        /// </summary>
        protected static Bytes Serialize(TValue value, Func<TValue, int> onLength, Action<CBORWriter, TValue> onWrite)
        {
            if (value == null)
            {
                return CBOR_NULL;
            }

            try
            {
                // onLength is only called for non-null values, so subclasses can read the value
                // inside it.
                using (MemoryStream os = new MemoryStream(onLength(value)))
                {
                    CBORWriter writer = new CBORWriter(os);
                    onWrite(writer, value);

                    // GetBuffer may be longer than the written data, so the slice is cut to the
                    // stream length.
                    return new Bytes(os.GetBuffer(), 0, (int)os.Length);
                }
            }
            catch (IOException e)
            {
                throw new InvalidDataException(e.Message, e);
            }
        }

        protected static TValue Deserialize(Bytes bytes, Func<CBORReader, TValue> onRead)
        {
            // Check for the special case of null
            if (bytes.Equals(CBOR_NULL))
            {
                // For nullable types default is null, so a null written by Serialize reads back as
                // null.
                return default(TValue);
            }

            // Parse the value(s)
            try
            {
                using (Stream stream = bytes.AsInputStream())
                {
                    CBORReader reader = new CBORReader(stream);

                    // A null from ReadNext means the bytes held no item at all.
                    if (reader.ReadNext() == null)
                    {
                        throw new InvalidDataException("No CBOR data item found");
                    }
                    TValue value = onRead(reader);
                    // Trailing bytes after the first item are rejected, so a value must be exactly
                    // one CBOR item.
                    if (!reader.IsEndOfStream)
                    {
                        throw new InvalidDataException("CBOR contains more than one value");
                    }

                    return value;
                }
            }
            catch (IOException e)
            {
                throw new InvalidDataException(e.Message, e);
            }
        }

        /// <summary>
        /// Unlike Serialize, this writes straight to the caller's stream, and any IOException is
        /// not wrapped.
        /// </summary>
        public override void WriteValue(TValue value, Stream outputStream)
        {
            // Check for the special case of null
            if (value == null)
            {
                CBOR_NULL.CopyTo(outputStream);
                return;
            }

            CBORWriter writer = new CBORWriter(outputStream);
            OnNonNullWrite(writer, value);
        }
    }
}
