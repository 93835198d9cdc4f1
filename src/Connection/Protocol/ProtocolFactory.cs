using System;
using System.Collections.Generic;

using EvteNex.ClientInterface.Connection.Protocol.WebSocket;

namespace EvteNex.ClientInterface.Connection.Protocol
{
    /// <summary>
    /// Factory methods for <see cref="IProtocol"/> instances.
    /// </summary>
    internal static class ProtocolFactory
    {
        /// <summary>
        /// The protocol version number.
        /// </summary>
        public const byte PROTOCOL_VERSION = (byte)31;

        /// <summary>
        /// The protocol capabilities value.
        /// </summary>
        public const byte PROTOCOL_CAPABILITIES = (byte)10;

        /// <summary>
        /// Map of protocol scheme to <see cref="IProtocol"/> factory function.
        /// </summary>
        private static readonly Dictionary<string, ProtocolInfo> PROTOCOLS = new Dictionary<string, ProtocolInfo>
        {
            {
                "ws", new ProtocolInfo(false, attributes => new WebSocketProtocol(attributes.MaximumMessageSize, attributes.InputBufferSize))
            },
            {
                "wss", new ProtocolInfo(true, attributes => new WebSocketProtocol(attributes.MaximumMessageSize, attributes.InputBufferSize))
            }
        };

        /// <summary>
        /// Gets the protocol which is specified by the connection attributes.
        /// </summary>
        /// <param name="connectionAttributes">The connection attributes from which to create a <see cref="IProtocol"/> instance.</param>
        /// <returns>The new protocol given the connection attributes.</returns>
        public static IProtocol FromAttributes(ConnectionAttributes connectionAttributes)
        {
            // The lookup is case-sensitive, which works because Uri reports its scheme in lower
            // case. Only "ws" and "wss" are known.
            if (!PROTOCOLS.TryGetValue(connectionAttributes.Destination.Scheme, out var info))
            {
                throw new ArgumentException($@"Unknown protocol ""{connectionAttributes.Destination.Scheme}"".", nameof(connectionAttributes));
            }

            // Each call builds a new protocol, so connections never share its receive buffers.
            return info.FactoryFunc(connectionAttributes);
        }

        /// <summary>
        /// Determines whether the <paramref name="scheme"/> is a valid protocol scheme.
        /// </summary>
        /// <param name="scheme">The scheme name.</param>
        /// <returns>The validity of the scheme.</returns>
        public static bool IsValidProtocolScheme(string scheme)
        {
            // A null scheme makes ContainsKey throw ArgumentNullException rather than return
            // false.
            return PROTOCOLS.ContainsKey(scheme);
        }

        /// <summary>
        /// Determines whether the <paramref name="scheme"/> is recognised as a secure protocol scheme.
        /// </summary>
        /// <param name="scheme">The scheme name.</param>
        /// <returns>The security of the scheme.</returns>
        public static bool IsSecureProtocolScheme(string scheme)
        {
            // Unlike IsValidProtocolScheme, an unknown scheme throws here, so callers should
            // validate first.
            if (!PROTOCOLS.TryGetValue(scheme, out var info))
            {
                throw new ArgumentException($@"Unknown protocol ""{scheme}"".", nameof(scheme));
            }

            // Both schemes build the same WebSocketProtocol. This flag is the only thing that
            // tells "wss" apart.
            return info.IsSecure;
        }

        /// <summary>
        /// Protocol info.
        /// </summary>
        internal readonly struct ProtocolInfo : IEquatable<ProtocolInfo>
        {
            public bool IsSecure { get; }
            public Func<ConnectionAttributes, IProtocol> FactoryFunc { get; }

            public ProtocolInfo(bool isSecure, Func<ConnectionAttributes, IProtocol> factoryFunc)
            {
                IsSecure = isSecure;
                FactoryFunc = factoryFunc;
            }

            public override bool Equals(object obj) => obj is ProtocolInfo other && Equals(other);

            public override int GetHashCode() => HashCode.Combine(IsSecure.GetHashCode(), FactoryFunc.GetHashCode());

            public static bool operator ==(ProtocolInfo left, ProtocolInfo right) => left.Equals(right);

            public static bool operator !=(ProtocolInfo left, ProtocolInfo right) => !left.Equals(right);

            /// <inheritdoc/>
            public bool Equals(ProtocolInfo other)
            {
                // Delegates compare by target and method, so two separately written lambdas are
                // unequal even if they do the same thing.
                return IsSecure == other.IsSecure && FactoryFunc == other.FactoryFunc;
            }
        }
    }
}
