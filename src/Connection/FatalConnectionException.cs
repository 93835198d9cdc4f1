using System;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    /// Thrown to indicate that a failure occurred whilst attempting to establish a connection to a Diffusion Server that is
    /// fatal to all further attempts to connect, reconnect or for ongoing session operations. <para/> Fatal connection exceptions
    /// can only occur under the following circumstances <list type="bullet">
    /// <item><description>The connection has failed because of an authentication failure.</description></item>
    /// <item><description>The client protocol has been rejected because the endpoint protocol version is not supported.
    /// </description></item>
    /// <item><description>The connection has been rejected because the connection/session limit on the Diffusion Server has
    /// been reached.</description></item>
    /// </list>
    /// </summary>
    public class FatalConnectionException : ConnectionException
    {
        /// <summary>
        /// Message to be used for a default exception.
        /// </summary>
        private const string DEFAULT_ERROR_MESSAGE = "Connection to the remote host has been rejected.";

        /// <summary>
        /// Constructs a new exception with a default message.
        /// </summary>
        public FatalConnectionException()
            : base(DEFAULT_ERROR_MESSAGE)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detailed <paramref name="message"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        public FatalConnectionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detailed message and <paramref name="innerException"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        /// <param name="innerException">Inner exception.</param>
        public FatalConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
