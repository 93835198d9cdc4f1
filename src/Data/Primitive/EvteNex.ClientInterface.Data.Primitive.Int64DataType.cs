/*
 * Defines the "int64" primitive type, which stores a nullable long as a single CBOR integer item.
 * Serialize sizes its buffer from CBORWriter.GetEncodedIntegerSize and writes the value.
 * Deserialize reads one integer back. Null is handled by the base class, and no binary delta type
 * is supplied.
 */
using EvteNex.ClientInterface.IO.CBOR;

namespace EvteNex.ClientInterface.Data.Primitive
{
    internal sealed class Int64DataType : PrimitiveDataType<long?>
    {
        private static Bytes Serialize(long? value)
        {
            return Serialize(value,
                            (x) =>
                            {
                                return CBORWriter.GetEncodedIntegerSize(x.Value);
                            },
                            (w, x) =>
                            {
                                w.Write(x.Value);
                            }
                );
        }

        private static long? Deserialize(Bytes bytes)
        {
            return Deserialize(bytes, (r) =>
            {
                return r.GetInteger();
            });
        }

        public Int64DataType() : base("int64", Serialize, Deserialize, null) { }

        protected override void OnNonNullWrite(CBORWriter writer, long? value)
        {
            writer.Write(value.Value);
        }
    }
}
