using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// This exception is thrown when a client request is rejected by the server.
    /// </summary>
    public class RejectedRequestException : SessionException
    {
        /// <summary>
        /// Creates a new instance of <see cref="RejectedRequestException"/>.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public RejectedRequestException(string message) : base(message) { }

        /// <summary>
        /// Creates a new instance of <see cref="RejectedRequestException"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this exception.</param>
        public RejectedRequestException(string message, System.Exception innerException) : base(message,
            innerException) { }
    }
}
