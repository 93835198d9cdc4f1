using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// This exception is thrown when the server returns an error message.
    /// </summary>
    public class UnhandledMessageException : SessionException
    {
        /// <summary>
        /// Creates a new instance of <see cref="UnhandledMessageException"/>.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public UnhandledMessageException(string message) : base(message) { }

        /// <summary>
        ///  Creates a new instance of <see cref="UnhandledMessageException"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this exception.</param>
        public UnhandledMessageException(string message, Exception innerException) : base(message,
            innerException) { }
    }
}
