using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{

    /// <summary>
    /// Thrown when an attempt to send data to a session on a server fails because
    /// the session could not be found.
    /// </summary>
    public class NoSuchSessionException : SessionException
    {
        /// <summary>
        /// Constructs a new <code>NoSuchSessionException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public NoSuchSessionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new <code>NoSuchSessionException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        ///</param>
        public NoSuchSessionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
