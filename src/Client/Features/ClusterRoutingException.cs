using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Thrown when an attempt to send data to a session on a cluster fails due
    /// to a cluster routing error.
    /// </summary>
    public class ClusterRoutingException : SessionException
    {
        /// <summary>
        /// Constructs a new <code>ClusterRoutingException</code>.
        /// </summary>
        public ClusterRoutingException()
            : base((string)null)
        {

        }

        /// <summary>
        /// Constructs a new <code>ClusterRoutingException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public ClusterRoutingException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new <code>ClusterRoutingException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        /// </param>
        public ClusterRoutingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
