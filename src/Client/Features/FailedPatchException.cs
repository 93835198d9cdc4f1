using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Thrown when an attempt to update a topic fails because a transform was defined
    /// using the wrong data type.  For instance when attempting to add a patch to a
    /// JSON topic using a record oriented transform.
    /// </summary>
    public class FailedPatchException : SessionException
    {
        /// <summary>
        /// Constructs a new <code>FailedPatchException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public FailedPatchException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new <code>FailedPatchException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        ///</param>
        public FailedPatchException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
