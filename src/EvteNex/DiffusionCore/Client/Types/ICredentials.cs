namespace EvteNex.DiffusionCore.Client.Types
{
    /// <summary>
    /// Credentials that authenticate a principal to a server.
    /// </summary>
    /// <remarks>
    /// Obtain an instance from the <see cref="ICredentialsFactory"/>. Credentials are sent to the
    /// server as their type code followed by their bytes.
    /// </remarks>
    public interface ICredentials
    {
        /// <summary>
        /// Gets the type of these credentials.
        /// </summary>
        /// <returns>the credentials type.</returns>
        CredentialsType Type { get; }

        /// <summary>
        /// Returns the bytes of these credentials.
        /// </summary>
        /// <returns>a copy of the credentials bytes.</returns>
        byte[] ToBytes();
    }
}
