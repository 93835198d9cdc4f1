using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{

    /// <summary>
    /// Thrown when publishing to an update stream that refers to a topic that
    /// does not exist and cannot be created.  For instance, this can occur when
    /// switching a client from topic tree A to another client with a non-canonicalized
    /// topic update stream based on topic tree B.
    /// <seealso cref="com.evtenex.diffusion.client.features.control.topics.TopicUpdateControl.TopicAddFailReason#INVALID_PATH"/>
    /// <seealso cref="com.evtenex.diffusion.client.features.control.topics.TopicUpdateControl.Updater.UpdateConstraint.Constraint#MUST_EXIST"/>
    /// </summary>
    public class InvalidUpdateStreamException : SessionException
    {
        /// <summary>
        /// Constructs a new <code>InvalidUpdateStreamException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public InvalidUpdateStreamException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new <code>InvalidUpdateStreamException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        /// </param>
        public InvalidUpdateStreamException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
