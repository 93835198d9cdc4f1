/*
 * Defines the "double" primitive type, which stores a nullable double as a single CBOR
 * floating-point item. Serialize and Deserialize hand the base class a size hint, a writer and a
 * reader. The base class handles null. No binary delta type is supplied.
 */
using EvteNex.ClientInterface.IO.CBOR;

namespace EvteNex.ClientInterface.Data.Primitive
{
    internal sealed class DoubleDataType : PrimitiveDataType<double?>
    {
        private static Bytes Serialize(double? value)
        {
            return Serialize(value,
                            (x) =>
                            {
                                // This is a capacity hint: a CBOR double-precision float takes one
                                // header byte plus eight data bytes.
                                return 9;
                            },
                            (w, x) =>
                            {
                                w.Write(x.Value);
                            }
                );
        }

        private static double? Deserialize(Bytes bytes)
        {
            return Deserialize(bytes, (r) =>
            {
                return r.GetFloatingPoint();
            });
        }

        public DoubleDataType() : base("double", Serialize, Deserialize, null) { }

        protected override void OnNonNullWrite(CBORWriter writer, double? value)
        {
            writer.Write(value.Value);
        }
    }
}
