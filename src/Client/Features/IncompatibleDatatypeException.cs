using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Thrown when attempting to update or subscribe to an incompatible datatypes; for instance:
    /// attempting to update a topic using a non-patch update stream.
    /// </summary>
    public class IncompatibleDatatypeException : SessionException
    {
        /// <summary>
        /// Constructs a new <code>IncompatibleDatatypeException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public IncompatibleDatatypeException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new <code>IncompatibleDatatypeException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        /// </param>
        public IncompatibleDatatypeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
