using System;
using System.IO;
using System.Text;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    /// Represents a response from the server to a client request to begin a new session.
    /// </summary>
    internal readonly struct SessionToken : IEquatable<SessionToken>
    {
        /// <summary>
        /// Number of bytes in a session token.
        /// </summary>
        private const int TOKEN_LENGTH = 24;

        /// <summary>
        /// Reads a fixed-size session token from the stream.
        /// </summary>
        /// <param name="stream">Stream to read session token from.</param>
        /// <param name="sessionToken">Receives the session token read.</param>
        public static void FromStream(Stream stream, out SessionToken sessionToken)
        {
            // A new array is allocated on each call, so no two tokens read here ever share
            // storage.
            var data = new byte[TOKEN_LENGTH];
            stream.ReadExact(data, 0, data.Length);

            sessionToken = new SessionToken(data);
        }

        /// <summary>
        /// Access to an array of bytes.
        /// </summary>
        private readonly byte[] data;

        /// <summary>
        ///  Initializes a new instance of <see cref="SessionToken"/> from an array of bytes.
        /// </summary>
        /// <param name="data">Array of bytes to view.</param>
        public SessionToken(byte[] data)
        {
            // The caller's array is kept as it is, without a copy or length check, so later
            // changes to that array show through this token.
            this.data = data;
        }

        /// <summary>
        /// Writes the <see cref="SessionToken"/> to the stream.
        /// </summary>
        /// <param name="stream">Stream to write to.</param>
        public void CopyTo(Stream stream)
        {
            // A default token has a null array, so this, ToString and GetHashCode throw
            // NullReferenceException on it.
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// A string representation of the raw token data.
        /// </summary>
        /// <returns>A string representation of the raw token data.</returns>
        public override string ToString()
        {
            // Bytes above 0x7F cannot be shown in ASCII and come out as '?'.
            return Encoding.ASCII.GetString(data);
        }

        /// <summary>
        /// The data.GetHashCode() value.
        /// </summary>
        /// <returns>The data.GetHashCode() value.</returns>
        public override int GetHashCode()
        {
            // The hash follows the array instance, matching Equals below.
            return data.GetHashCode();
        }

        /// <summary>
        /// Are two tokens equal.
        /// </summary>
        /// <param name="obj">The token to test equality against.</param>
        /// <returns>True if the tokens are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj is SessionToken st)
            {
                // A boxed token is compared by the same rule as the typed overload.
                return Equals(st);
            }
            return false;
        }

        /// <summary>
        /// Test equality between two tokens.
        /// </summary>
        /// <param name="left">The left token.</param>
        /// <param name="right">The right token.</param>
        /// <returns>True if the tokens are equal, false otherwise.</returns>
        public static bool operator ==(SessionToken left, SessionToken right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Test inequality between two tokens.
        /// </summary>
        /// <param name="left">The left token.</param>
        /// <param name="right">The right token.</param>
        /// <returns>True if the tokens are not equal, false otherwise.</returns>
        public static bool operator !=(SessionToken left, SessionToken right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Test equality between two tokens.
        /// </summary>
        /// <param name="other">The token to test equality against.</param>
        /// <returns>True if the tokens are equal, false otherwise.</returns>
        public bool Equals(SessionToken other)
        {
            // This compares array references, so two tokens are equal only when they hold the same
            // array instance; two default tokens are equal.
            return data == other.data;
        }
    }
}
