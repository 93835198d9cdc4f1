/*
 * Holds a session token as raw bytes and gives it value semantics: two tokens are equal when their
 * byte sequences match, and the hash comes from the same bytes. A token is built either from bytes
 * read off the wire or from an ASCII string. Put writes the bytes with no length prefix, so
 * readers rely on the fixed TOKEN_LENGTH.
 */
using System;
using System.Linq;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Clients.Token
{
    /// <summary>
    /// A session token.
    /// </summary>
    class SessionToken : ISessionToken
    {
        public static readonly int TOKEN_LENGTH = 24;
        private readonly byte[] theExternalBytes;

        public SessionToken(byte[] externalBytes)
        {
            theExternalBytes = externalBytes;
        }

        public static ISessionToken FromExternalString(string externalString)
        {
            return new SessionToken(System.Text.Encoding.ASCII.GetBytes(externalString));
        }

        public void Put(ByteBuffer destination)
        {
            destination.Put(theExternalBytes, 0, theExternalBytes.Length);
        }

        protected bool Equals(SessionToken other)
        {
            return theExternalBytes.SequenceEqual(other.theExternalBytes);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact type match, so an instance of a subclass never equals a
            // SessionToken.
            return obj.GetType() == typeof(SessionToken) && Equals((SessionToken) obj);
        }

        public override int GetHashCode()
        {
            return EvteNex.ClientInterface.HashCode.GetValueHashCode(theExternalBytes);
        }

        public override string ToString()
        {
            return System.Text.Encoding.ASCII.GetString(theExternalBytes);
        }
    }
}
