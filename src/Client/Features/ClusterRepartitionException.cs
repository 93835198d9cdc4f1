namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Thrown when an attempt to send data to a session on a cluster fails because the
    /// cluster is repartitioning.
    /// </summary>
    public class ClusterRepartitionException : ClusterRoutingException
    {
        /// <summary>
        /// Constructs a new <code>ClusterRepartitionException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        public ClusterRepartitionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new <code>ClusterRepartitionException</code>.
        /// </summary>
        /// <param name="message">Message to be associated with this exception.</param>
        /// <param name="innerException">
        /// The exception to be logged as the cause of this one,
        /// or <code>null</code> if the cause is unknown or unavailable.
        /// </param>
        public ClusterRepartitionException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
