using System;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary> Thrown to indicate that a failure occurred whilst attempting to establish a connection to a Diffusion
    /// Server. <para/>
    /// Note, the Diffusion client library will attempt to automatically re-establish the connection with the Diffusion
    /// Server and retry the session operation if it has failed. This exception will only get thrown if
    /// <list type="bullet">
    /// <item><description> this was the last retry attempt, with this information captured in the inner exception
    /// chain, or </description></item>
    /// <item><description> the session has been shutdown after a call to close the session or force the session to
    /// close.
    /// </description></item> </list>
    /// </summary>
    public class ConnectionException : Exception
    {
        /// <summary>
        /// Message to be used for a default exception.
        /// </summary>
        private const string DEFAULT_ERROR_MESSAGE = "Failed to establish a connection to the remote host.";

        /// <summary>
        /// Constructs a new exception with a default message.
        /// </summary>
        public ConnectionException()
            : base(DEFAULT_ERROR_MESSAGE)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detailed <paramref name="message"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        public ConnectionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detailed message and <paramref name="innerException"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        /// <param name="innerException">Inner exception.</param>
        public ConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
