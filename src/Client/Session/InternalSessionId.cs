/*
 * Represents a session identifier as two 64-bit numbers, a server instance and a per-session
 * value, and converts it to and from text of the form hex-hex. ToString writes each part as 16
 * zero-padded hex digits, which is the form ParseString reads back. Equality and hashing use both
 * parts.
 */
using System;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Client.Session
{
    internal sealed class InternalSessionId : ISessionId, IInternalSessionId
    {
        public static IInternalSessionId ParseString(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException("Null or empty string.");
            }
            // Only the first '-' splits the text, and everything after it is the second number.
            int split = s.IndexOf('-');
            if (split == -1)
            {
                throw new ArgumentException("Unknown format: " + s);
            }
            try
            {
                // Bad hex digits raise FormatException from Convert, which is rethrown below as
                // ArgumentException naming the input.
                long a = ParseUnsignedLong(s.Substring(0, split));
                long b = ParseUnsignedLong(s.Substring(split + 1));
                return new InternalSessionId(a, b);
            }
            catch (FormatException)
            {
                throw new ArgumentException("Unknown format: " + s);
            }
        }

        public static IInternalSessionId ParseAscii(byte[] b)
        {
            return ParseString(System.Text.Encoding.ASCII.GetString(b));
        }

        private static long ParseUnsignedLong(string s)
        {
            // The first eight hex digits give the high 32 bits and the rest the low bits, so each
            // half parses as a non-negative value; "0000000100000002" gives h = 1 and l = 2,
            // returning 4294967298.
            long h = Convert.ToInt64(s.Substring(0, 8), 16);
            long l = Convert.ToInt64(s.Substring(8), 16);
            return (h << 32) + l;
        }

        public long ServerInstance { get; private set; }

        public long Value { get; private set; }

        public InternalSessionId(long serverInstance, long value)
        {
            ServerInstance = serverInstance;
            Value = value;
        }

        public bool SameServer(ISessionId other)
        {
            // Compares only the upper 32 bits of the two server instances, while
            // SameServerInstance compares all 64.
            return (ServerInstance >> 32) == (((InternalSessionId)other).ServerInstance >> 32);
        }

        /*
         * ISessionId interface
         */

        public bool SameServerInstance(ISessionId other)
        {
            return ServerInstance == ((InternalSessionId)other).ServerInstance;
        }

        public override int GetHashCode()
        {
            // Folds each 64-bit field onto itself before combining, using the same two fields
            // Equals compares.
            return HashCode.Combine(
                (Value ^ (Value >> 32)).GetHashCode(),
                (ServerInstance ^ (ServerInstance >> 32)).GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            InternalSessionId other = obj as InternalSessionId;
            if (other == null)
            {
                return false;
            }

            return (Value == other.Value) && (ServerInstance == other.ServerInstance);
        }

        public override string ToString()
        {
            return string.Format("{0:x016}-{1:x016}", ServerInstance, Value);
        }
    }
}
