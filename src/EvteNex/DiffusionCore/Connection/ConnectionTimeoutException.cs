using EvteNex.DiffusionCore.Exceptions;
using System;

namespace EvteNex.DiffusionCore.Connection
{
    /// <summary>
    /// Thrown when establishing a connection does not finish in time; the parameterless form
    /// supplies a fixed message.
    /// </summary>
    public class ConnectionTimeoutException : DiffusionAPIException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectionTimeoutException()
            : base("Connection Timeout Exception.")
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message argument</param>
        public ConnectionTimeoutException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message argument</param>
        /// <param name="innerException">Inner exception argument</param>
        public ConnectionTimeoutException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
