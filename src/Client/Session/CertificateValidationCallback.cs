using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    ///     Enumeration of possible certificate validation statuses that can
    ///     be returned from the <seealso cref="CertificateValidationCallback"/>.
    /// </summary>
    public enum CertificateValidationResult
    {
        /// <summary>
        ///     Indicates that the certificate is validated and the connection
        ///     can continue.
        /// </summary>
        ACCEPT,
        /// <summary>
        ///     Indicates that the certificate is not validated and the connection
        ///     should be rejected.
        /// </summary>
        REJECT
    }

    /// <summary>
    ///     Delegate that the Client API can call to perform certificate validation
    ///     when in secure mode.
    /// </summary>
    /// <param name="certificate">
    ///     The X509 certificate of the server.
    /// </param>
    /// <param name="chain">
    ///     An X509 chain.
    /// </param>
    /// <param name="sslPolicyErrors">
    ///     The conditions that failed when validating the certificate.
    /// </param>
    /// <returns>
    ///     A <see cref="CertificateValidationResult"/> indicating whether the connection
    ///     can continue.
    /// </returns>
    public delegate CertificateValidationResult CertificateValidationCallback(
        X509Certificate certificate,
        X509Chain chain,
        SslPolicyErrors sslPolicyErrors);
}
