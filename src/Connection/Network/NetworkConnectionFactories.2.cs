namespace EvteNex.ClientInterface.Connection.Network
{
    using EvteNex.ClientInterface.Connection.Protocol;
    using System;

    /// <summary>
    ///     A factory of default <see cref="INetworkConnectionFactory"/>s.
    /// </summary>
    internal static class NetworkConnectionFactories
    {
        /// <summary>
        ///     The lazy instance of the basic connection factory.
        /// </summary>
        private static readonly Lazy<BasicNetworkConnectionFactory> BASIC_FACTORY_INSTANCE =
            new Lazy<BasicNetworkConnectionFactory>(() => new BasicNetworkConnectionFactory());

        /// <summary>
        ///     The lazy instance of the secured (TLS) connection factory.
        /// </summary>
        private static readonly Lazy<SecureNetworkConnectionFactory> SECURE_FACTORY_INSTANCE =
            new Lazy<SecureNetworkConnectionFactory>(() => new SecureNetworkConnectionFactory());

        /// <summary>
        ///     Gets the basic connection factory.
        /// </summary>
        public static INetworkConnectionFactory Basic =>
            BASIC_FACTORY_INSTANCE.Value;

        /// <summary>
        ///     Gets the secured (TLS) connection factory.
        /// </summary>
        public static INetworkConnectionFactory Secure =>
            SECURE_FACTORY_INSTANCE.Value;

        /// <summary>
        ///     Select a network connection factory from <see cref="ConnectionAttributes"/>.
        /// </summary>
        /// <param name="connectionAttributes">The attributes.</param>
        /// <returns>
        ///     The factory from the attributes inferring the use of TLS (if using WSS scheme) for secure connections.
        /// </returns>
        public static INetworkConnectionFactory FromAttributes(ConnectionAttributes connectionAttributes) =>
            ProtocolFactory.IsSecureProtocolScheme(connectionAttributes.Destination.Scheme)
                ? Secure
                : Basic;
    }
}
