using System;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    /// Thrown to indicate that a failure to connect via a proxy due to proxy authentication with the proxy server has
    /// failed.
    /// </summary>
    public class ProxyAuthenticationException : ConnectionException
    {
        /// <summary>
        /// Message to be used for a default exception.
        /// </summary>
        private const string DEFAULT_ERROR_MESSAGE = "Authentication with the proxy failed.";

        /// <summary>
        /// Constructs a new exception with a default message.
        /// </summary>
        public ProxyAuthenticationException()
            : base(DEFAULT_ERROR_MESSAGE)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detailed <paramref name="message"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        public ProxyAuthenticationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detailed message and <paramref name="innerException"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        /// <param name="innerException">Inner exception.</param>
        public ProxyAuthenticationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
