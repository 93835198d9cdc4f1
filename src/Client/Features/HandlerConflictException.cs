using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{

    /// <summary>
    /// Thrown when attempting to register an additional listener for an event
    /// previously registered with {@link
    /// com.evtenex.diffusion.client.features.routing.MessageRouter#setMessageHandler}.
    /// </summary>
    public class HandlerConflictException : SessionException
    {
        /// <summary>
        /// Constructs a new <code>HandlerConflictException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public HandlerConflictException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new <code>HandlerConflictException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        /// </param>
        public HandlerConflictException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
