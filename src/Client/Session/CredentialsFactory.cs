using System;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// Default implementation of the credentials factory.
    /// </summary>
    internal sealed class CredentialsFactory : ICredentialsFactory
    {
        /// <summary>
        /// Singleton instance of the factory.
        /// Since the factory is effectively stateless we can safely share
        /// a single instance.
        /// </summary>
        private static readonly Lazy<ICredentialsFactory> INSTANCE = new Lazy<ICredentialsFactory>(() => new CredentialsFactory());

        /// <summary>
        /// The singleton instance of the factory.
        /// </summary>
        public static ICredentialsFactory Instance => INSTANCE.Value;

        public ICredentials NoCredentials()
        {
            // Always returns the same shared no-credentials value.
            return Credentials.NO_CREDENTIALS;
        }

        public ICredentials Password(string password)
        {
            return Credentials.CreatePasswordCredentials(password);
        }

        /// <summary>
        /// The byte array is handed on as given, with no copy or null check here.
        /// </summary>
        public ICredentials Custom(byte[] bytes)
        {
            return new Credentials(CredentialsType.CUSTOM, bytes);
        }
    }
}
