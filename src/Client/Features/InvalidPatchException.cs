using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{

    /// <summary>
    /// Thrown when an attempt to update a topic fails because there exists
    /// no way to transform the current value into the new value.  For instance
    /// when a JSON delta is sent to a client with no previous value.
    /// </summary>
    public class InvalidPatchException : SessionException
    {
        /// <summary>
        /// Constructs a new <code>InvalidPatchException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public InvalidPatchException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new <code>InvalidPatchException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        /// </param>
        public InvalidPatchException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
