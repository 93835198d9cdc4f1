using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{

    /// <summary>
    /// Thrown when a constraint defined on an {@link
    /// com.evtenex.diffusion.client.features.control.topics.TopicUpdateControl.Updater
    /// Updater} cannot be satisfied.
    /// <seealso cref="com.evtenex.diffusion.client.features.control.topics.TopicUpdateControl.Updater.UpdateConstraint.Constraint"/>
    /// </summary>
    public class UnsatisfiedConstraintException : SessionException
    {
        /// <summary>
        /// Constructs a new <code>UnsatisfiedConstraintException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public UnsatisfiedConstraintException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new <code>UnsatisfiedConstraintException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        /// </param>
        public UnsatisfiedConstraintException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
