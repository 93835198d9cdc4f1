using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features {
	/// <summary>
	/// This exception is no longer used.
	/// <seealso cref="com.evtenex.diffusion.client.features.control.topics.TopicUpdateControl.Updater.Stream.MergeStrategy.EXCLUSIVE"/>
	/// <seealso cref="com.evtenex.diffusion.client.features.control.topics.TopicUpdateControl.Updater.Stream.ConflationStrategy"/>
	/// </summary>
    [Obsolete("Deprecated since 6.6. No longer used - will be removed in a future release.")]
    public class ExclusiveUpdaterConflictException : SessionException {
		/// <summary>
		/// Constructs a new <code>ExclusiveUpdaterConflictException</code>.
		/// </summary>
		/// <param name="message">Message to be associated with this exception.</param>
		public ExclusiveUpdaterConflictException(string message) 
            : base(message) {
		}

		/// <summary>
		/// Constructs a new <code>ExclusiveUpdaterConflictException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        ///</param>
		public ExclusiveUpdaterConflictException(string message, Exception innerException) 
            : base(message, innerException) {
		}
	}
}
