/*
 * Reports whether a boxed value is one of the built-in numeric types or a BigInteger, by testing
 * its runtime type against each one in turn.
 */
using System.Numerics;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    internal static class ObjectExtensions
    {
        public static bool IsNumber(this object value)
        {
            // A null value fails every type test, so the result is false. Non-numeric value types
            // such as char or bool also give false.
            return value is sbyte
                   || value is byte
                   || value is short
                   || value is ushort
                   || value is int
                   || value is uint
                   || value is long
                   || value is ulong
                   || value is float
                   || value is double
                   || value is decimal
                   || value is BigInteger;
        }
    }
}
