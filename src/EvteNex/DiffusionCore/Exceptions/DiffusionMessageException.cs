#region

using System;
using EvteNex.DiffusionCore.Exceptions;

#endregion

namespace EvteNex.DiffusionCore.Exceptions
{
    /// <summary>
    /// Exception generally passed on from the underlying transport mechanism indicating an issue
    /// with the sending or receiving of messages.
    /// </summary>
    [Obsolete("Since 6.0. This exception will be replaced by a more specific exception. It will be removed at a later version of the product. Use the exception types defined in the API documentation instead.", false)]
    public class DiffusionMessageException : DiffusionBaseException
    {
        /// <summary>
        /// Constructs the exception.
        /// </summary>
        /// <param name="message">Message describing cause</param>
        public DiffusionMessageException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructs the exception with an inner exception
        /// </summary>
        /// <param name="message">Message describing cause</param>
        /// <param name="ex">The inner exception</param>
        public DiffusionMessageException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
