namespace EvteNex.DiffusionCore.Client.Types
{
    /// <summary>
    /// A factory for building the <see cref="ICredentials"/> a session presents to a server.
    /// </summary>
    public interface ICredentialsFactory
    {
        /// <summary>
        /// Returns credentials that carry nothing, for an anonymous session or a principal that
        /// needs no password.
        /// </summary>
        /// <returns>credentials of type <see cref="CredentialsType.NONE"/>.</returns>
        ICredentials NoCredentials();

        /// <summary>
        /// Returns password credentials.
        /// </summary>
        /// <param name="password">the password.</param>
        /// <returns>credentials of type <see cref="CredentialsType.PLAIN_PASSWORD"/>.</returns>
        ICredentials Password(string password);

        /// <summary>
        /// Returns credentials in a form that only a custom authenticator on the server
        /// understands.
        /// </summary>
        /// <param name="bytes">the credentials bytes.</param>
        /// <returns>credentials of type <see cref="CredentialsType.CUSTOM"/>.</returns>
        ICredentials Custom(byte[] bytes);
    }
}
