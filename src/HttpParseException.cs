using System;

namespace EvteNex.ClientInterface
{
    /// <summary>
    /// This exception is thrown if the HTTP header parser encounters an unrecoverable error.
    /// </summary>

    internal sealed class HttpParseException : Exception
    {
        /// <summary>
        /// The standard exception constructors are all provided. The handshake wraps this exception
        /// in a ConnectionException.
        /// </summary>
        public HttpParseException()
        {
        }

        public HttpParseException(string message)
            : base(message)
        {
        }

        public HttpParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
