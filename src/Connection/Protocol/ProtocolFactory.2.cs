using EvteNex.ClientInterface.Connection.Protocol.WebSocket;
using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Connection.Protocol
{
  /// <summary>
  /// This class is a factory for <see cref="IProtocol"/> classes.
  /// A factory method for generating a <see cref="IProtocol"/>
  /// from <see cref="ConnectionAttributes"/>.
  /// </summary>
  internal static class ProtocolFactory
  {
    /// <summary>
    /// The protocol version identifier.
    /// </summary>
    public const byte PROTOCOL_VERSION = 29;

    /// <summary>
    /// The protocol capabilities supported by this client.
    /// </summary>
    public const byte PROTOCOL_CAPABILITIES = (byte)(0b01010);

    /// <summary>
    /// Maps protocol schemes to the relevantly initialised IProtocol instances.
    /// </summary>
    private static readonly Dictionary<string, ProtocolInfo> PROTOCOLS = new Dictionary<string, ProtocolInfo>
    {
      { "ws", new ProtocolInfo(false, (a) => new WebSocketProtocol(a.MaximumMessageSize, a.InputBufferSize)) },
      { "wss", new ProtocolInfo(true, (a) => new WebSocketProtocol(a.MaximumMessageSize, a.InputBufferSize)) },
    };

    /// <summary>
    /// Create a <see cref="IProtocol"/> implementation from the
    /// given <see cref="ConnectionAttributes" />.
    /// </summary>
    /// <param name="connectionAttributes">
    /// The <see cref="ConnectionAttributes"/> containing the details on
    /// how to create a protocol.
    /// </param>
    /// <returns>
    /// The <see cref="IProtocol"/> suitable for communicating with the
    /// host service described in the URI.
    /// </returns>
    public static IProtocol FromAttributes(
        ConnectionAttributes connectionAttributes)
    {
      // The scheme is matched exactly against the dictionary's lower-case keys, so a scheme in any
      // other case is rejected here.
      if (!PROTOCOLS.TryGetValue(
          connectionAttributes.Destination.Scheme,
          out ProtocolInfo result))
      {
        throw new ArgumentException(
            "Unknown protocol \"" +
            connectionAttributes.Destination.Scheme +
            "\".",
            nameof(connectionAttributes));
      }

      // Both known schemes build the same WebSocketProtocol; whether it is secure is recorded only
      // in ProtocolInfo.IsSecure.
      return result.FactoryFunc(connectionAttributes);
    }

    /// <summary>
    /// Determines whether the given string is a valid protocol scheme.
    /// </summary>
    /// <param name="scheme">The scheme to test.</param>
    /// <returns>
    /// True if the scheme is valid, otherwise false is returned.
    /// </returns>
    public static bool IsValidProtocolScheme(string scheme)
    {
      // Unlike the other methods, an unknown scheme gives false here instead of an exception.
      return PROTOCOLS.ContainsKey(scheme);
    }

    /// <summary>
    /// Determines whether the given string is a secure protocol scheme.
    /// </summary>
    /// <param name="scheme">The scheme to test.</param>
    /// <returns>
    /// True if the scheme is a secure scheme, otherwise false is returned.
    /// </returns>
    /// <exception cref="ArgumentException">
    /// Thrown when invalid protocol scheme is supplied.
    /// </exception>
    public static bool IsSecureProtocolScheme(string scheme) {
      if (!PROTOCOLS.TryGetValue(scheme, out ProtocolInfo result)) {
        throw new ArgumentException(
            "Unknown protocol \"" + scheme + "\".", nameof(scheme));
      }

      return result.IsSecure;
    }

    /// <summary>
    /// This structure is a private struct to encapsulate information about
    /// underlying protocol classes.
    /// </summary>
    private readonly struct ProtocolInfo : IEquatable<ProtocolInfo>
    {
      /// <summary>
      /// Indicates whether this is a secure protocol.
      /// </summary>
      public bool IsSecure {get;}

      /// <summary>
      /// The function to create protocol instances.
      /// </summary>
      public Func<ConnectionAttributes, IProtocol> FactoryFunc {get;}

      /// <summary>
      /// The constructor of a new <see cref="ProtocolInfo" /> object.
      /// </summary>
      /// <param name="isSecure">Indicates whether this is a secure protocol.</param>
      /// <param name="factoryFunc">The function to create protocol instances.</param>
      public ProtocolInfo(bool isSecure, Func<ConnectionAttributes, IProtocol> factoryFunc) {
        IsSecure = isSecure;
        FactoryFunc = factoryFunc;
      }

      /// <summary>
      /// Determines whether the specified object is equal to the current object.
      /// </summary>
      /// <param name="obj">The object to verify for equality to the current object</param>
      /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
      public override bool Equals(object obj)
      {
        if (obj is ProtocolInfo other)
        {
          return Equals(other);
        }

        return false;
      }

      /// <summary>
      /// Returns the hash code for this object.
      /// </summary>
      /// <returns>A 32-bit signed integer hash code for this object.</returns>
      public override int GetHashCode()
      {
        // The hash covers the delegate as well, in keeping with Equals.
        return HashCode.Combine(IsSecure.GetHashCode(), FactoryFunc.GetHashCode());
      }

      /// <summary>
      /// Determine whether the left object is the same as the right object
      /// </summary>
      /// <param name="left">The left object.</param>
      /// <param name="right">The right object.</param>
      /// <returns>true if the objects are actually equal.</returns>
      public static bool operator ==(ProtocolInfo left, ProtocolInfo right)
      {
        return left.Equals(right);
      }

      /// <summary>
      /// Determine whether the left object is not the same as the right object
      /// </summary>
      /// <param name="left">The left object.</param>
      /// <param name="right">The right object.</param>
      /// <returns>True if the objects differ.</returns>
      public static bool operator !=(ProtocolInfo left, ProtocolInfo right)
      {
        return !left.Equals(right);
      }

      /// <summary>
      /// Determines whether the specified object is equal to the current object.
      /// </summary>
      /// <param name="other">The object to verify for equality to the current object</param>
      /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
      public bool Equals(ProtocolInfo other)
      {
        // Delegates compare equal only when they have the same target and method, so two lambdas
        // with the same body but separately defined are not equal.
        return IsSecure == other.IsSecure && FactoryFunc == other.FactoryFunc;
      }
    }
  }
}
