using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{

    /// <summary>
    /// Thrown when attempting to publish to, or register a {@link
    /// com.evtenex.diffusion.client.features.control.topics.TopicUpdateControl.Updater
    /// Updater} for an incompatible topic.
    /// </summary>
    public class IncompatibleTopicException : SessionException
    {
        /// <summary>
        /// Constructs a new <code>IncompatibleTopicException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public IncompatibleTopicException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new <code>IncompatibleTopicException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        /// </param>
        public IncompatibleTopicException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
