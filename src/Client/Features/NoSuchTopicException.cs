using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Thrown when an attempt to update a topic previously registered through {@link
    /// com.evtenex.diffusion.client.features.control.topics.TopicUpdateControl.Updater#register}
    /// fails because the topic no longer exists.
    /// </summary>
    public class NoSuchTopicException : SessionException
    {
        /// <summary>
        /// Constructs a new <code>NoSuchTopicException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public NoSuchTopicException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new <code>NoSuchTopicException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        ///</param>
        public NoSuchTopicException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
