/*
 * Defines the "string" primitive type, which stores a string as a single CBOR text item. Serialize
 * sizes its buffer with CBORWriter.GetEncodedStringSize. Deserialize reads one string back. Unlike
 * the numeric types, it passes a binary delta type built from these same two methods.
 */
using System;
using EvteNex.ClientInterface.IO.CBOR;

namespace EvteNex.ClientInterface.Data.Primitive
{
    internal sealed class StringDataType : PrimitiveDataType<string>
    {
        /// <summary>
        /// Created lazily from the static Serialize and Deserialize methods; its third argument
        /// casts a value's implementation object to Bytes.
        /// </summary>
        private static readonly Lazy<BinaryDeltaType<string, Bytes>> BINARY_DELTA_TYPE
                                        = new Lazy<BinaryDeltaType<string, Bytes>>(() =>
        {
            return new BinaryDeltaType<string, Bytes>(
                    Serialize,
                    Deserialize,
                    x => (Bytes)x
                    );
        });

        private static Bytes Serialize(string value)
        {
            return Serialize(value,
                            CBORWriter.GetEncodedStringSize,
                            (w, x) =>
                            {
                                w.Write(x);
                            }
                );
        }

        private static string Deserialize(Bytes bytes)
        {
            return Deserialize(bytes, (r) =>
            {
                return r.GetString();
            });
        }

        public StringDataType() : base("string", Serialize, Deserialize, BINARY_DELTA_TYPE.Value) { }

        protected override void OnNonNullWrite(CBORWriter writer, string value)
        {
            writer.Write(value);
        }
    }
}
