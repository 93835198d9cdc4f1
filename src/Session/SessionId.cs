using System;
using System.IO;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.Session {
    /// <summary>
    /// Default implementation of session id.
    /// </summary>
    internal sealed class SessionId : IInternalSessionId {

        /// <summary>
        /// Creates a session identifier from its string representation.
        /// </summary>
        /// <param name="sessionId">The string representation of the session identifier.</param>
        /// <returns>The session identifier instance.</returns>
        /// <exception cref="ArgumentException">If <paramref name="sessionId"/>
        /// is not a valid string representation of a session identifier.</exception>
        public static SessionId FromString(string sessionId) {
            // Parses a hexadecimal value as two 32-bit halves so that values above long.MaxValue wrap around.
            long ParseUnsignedLong(string text) {
                // Assumes at least 8 hex digits. A shorter part makes Substring throw
                // ArgumentOutOfRangeException, which the FormatException handler below does not
                // catch.
                long high = Convert.ToInt64(text.Substring(0, 8), 16);
                long low = Convert.ToInt64(text.Substring(8), 16);
                // Shift and add wrap in unchecked arithmetic. Example: "ffffffffffffffff" becomes
                // -1, which ToString prints back as ffffffffffffffff.
                return (high << 32) + low;
            }

            if (sessionId == null) {
                throw new ArgumentNullException("sessionId");
            }

            // Session ids should be of the form: "%16x-%16x"
            int dashIndex = sessionId.IndexOf('-');
            // Only the first dash splits the id; any later dash is left to the second half's
            // parsing.
            if (dashIndex == -1) {
                throw new ArgumentException("Invalid session id: " + sessionId + ".");
            }

            try {
                long instance = ParseUnsignedLong(sessionId.Substring(0, dashIndex));
                long id = ParseUnsignedLong(sessionId.Substring(dashIndex + 1));

                return new SessionId(instance, id);
            } catch (FormatException) {
                throw new ArgumentException("Invalid session id: " + sessionId + ".");
            }
        }

        /// <summary>
        /// Creates session identifier from an <see cref="Stream"/>.
        /// 
        /// Primarily used by serialization code.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>The session identifier instance.</returns>
        public static SessionId FromStream(Stream stream) {
            // serialization is big-endian 2x 64 signed, long
            byte[] idParts = new byte[8];
            // Reads 16 bytes in total, instance first and then value, each big-endian; the buffer
            // is reused for both.
            stream.ReadExact(idParts, 0, idParts.Length);
            long serverInstance = FlexibleBitConverter.ToInt64(idParts, 0, ByteOrder.MostSignificantByte);
            stream.ReadExact(idParts, 0, idParts.Length);
            long value = FlexibleBitConverter.ToInt64(idParts, 0, ByteOrder.MostSignificantByte);

            return new SessionId(serverInstance, value);
        }

        /// <summary>
        /// Value specifying the instance of the server the session was created on.
        /// </summary>
        public long ServerInstance { get; }

        /// <summary>
        /// Value which is unique for the sessions created by a server.
        /// </summary>
        public long Value { get; }

        /// <summary>
        /// Creates an instance holding specified values.
        /// </summary>
        /// <param name="serverInstance">Value specifying the instance of the server the session was created on</param>
        /// <param name="value"> Value which is unique for the sessions created by a server</param>
        public SessionId(long serverInstance, long value) {
            this.ServerInstance = serverInstance;
            this.Value = value;
        }

        /// <inheritdoc/>
        public override int GetHashCode() {
            // Each long is folded into 32 bits (high word XOR low word) before the two are
            // combined. Values that Equals treats as equal always get the same hash.
            return HashCode.Combine(new int[] {
                ((ulong)(ServerInstance ^ (long)((ulong)ServerInstance >> 32))).GetHashCode(),
                ((ulong)(Value ^ (long)((ulong)Value >> 32))).GetHashCode() });
        }

        /// <inheritdoc/>
        public override bool Equals(object obj) {
            // Only another SessionId can be equal, even when another IInternalSessionId holds the
            // same two values.
            return
                ReferenceEquals(this, obj)
                || obj is SessionId sessionId
                && (Value == sessionId.Value)
                && (ServerInstance == sessionId.ServerInstance);
        }

        /// <inheritdoc/>
        public override string ToString() {
            // User side ids should be formatted as "%016x-%016x"
            return String.Format("{0:x016}-{1:x016}", ServerInstance, Value);
        }
    }
}
