using System;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    /// Thrown to indicate that a failure occurred whilst attempting to authenticate a connection. <para/> This is a special
    /// case of <see cref="FatalConnectionException"/> that is only thrown if the authentication fails.
    /// </summary>
    public class AuthenticationException : FatalConnectionException
    {
        /// <summary>
        /// Message to be used for a default exception.
        /// </summary>
        private const string DEFAULT_ERROR_MESSAGE = "Authentication with the remote host failed.";

        /// <summary>
        /// Constructs a new exception with a default message.
        /// </summary>
        public AuthenticationException()
            : base(DEFAULT_ERROR_MESSAGE)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detailed <paramref name="message"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        public AuthenticationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detailed message and <paramref name="innerException"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        /// <param name="innerException">Inner exception.</param>
        public AuthenticationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
