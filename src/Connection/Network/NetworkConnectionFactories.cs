/*
 * Chooses between two shared, lazily created factories. It returns the secure one when
 * ProtocolFactory reports the destination's URI scheme as secure, and the basic one otherwise.
 */
using System;
using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Connection.Protocol;

namespace EvteNex.ClientInterface.Connection.Network
{
    internal static class NetworkConnectionFactories
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode creates each factory once, on first use,
        /// even when several threads ask at the same time.
        /// </summary>
        private static readonly Lazy<BasicNetworkConnectionFactory> BASIC_FACTORY_INSTANCE =
            new Lazy<BasicNetworkConnectionFactory>(() => new BasicNetworkConnectionFactory());

        private static readonly Lazy<SecureNetworkConnectionFactory> SECURE_FACTORY_INSTANCE =
            new Lazy<SecureNetworkConnectionFactory>(() => new SecureNetworkConnectionFactory());

        public static INetworkConnectionFactory Basic => BASIC_FACTORY_INSTANCE.Value;

        public static INetworkConnectionFactory Secure => SECURE_FACTORY_INSTANCE.Value;

        public static INetworkConnectionFactory FromAttributes(ConnectionAttributes connectionAttributes)
            => ProtocolFactory.IsSecureProtocolScheme(connectionAttributes.Destination.Scheme) ? Secure : Basic;
    }
}
