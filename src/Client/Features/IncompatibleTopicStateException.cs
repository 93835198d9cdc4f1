using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Thrown when attempting to publish to a empty or non-existent topic using a
    /// patch update stream.
    /// </summary>
    public class IncompatibleTopicStateException : SessionException
    {

        /// <summary>
        /// Constructs a new <code>IncompatibleTopicStateException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public IncompatibleTopicStateException(string message)
            : base(message)
        {
        }
        
        /// <summary>
        /// Constructs a new <code>IncompatibleTopicStateException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        ///</param>
        public IncompatibleTopicStateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
