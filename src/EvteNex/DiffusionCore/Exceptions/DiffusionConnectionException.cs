#region

using System;
using EvteNex.DiffusionCore.Exceptions;

#endregion

namespace EvteNex.DiffusionCore.Exceptions
{
    /// <summary>
    /// Exception thrown when connecting to a Diffusion Server fails.
    /// </summary>
    [Obsolete("Since 6.0. This exception will be replaced by a more specific exception. It will be removed at a later version of the product. Use the exception types defined in the API documentation instead.", false)]
    public class DiffusionConnectionException : DiffusionException
    {
        /// <summary>
        /// Constructs the exception.
        /// </summary>
        /// <param name="message">Message describing cause</param>
        public DiffusionConnectionException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructs the exception with an inner exception
        /// </summary>
        /// <param name="message">Message describing cause</param>
        /// <param name="ex">The inner exception</param>
        public DiffusionConnectionException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
