using System;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// Thrown when a service message can not be built, for example because its body failed to serialize.
    /// </summary>
    internal sealed class ServiceException : Exception
    {
        /// <summary>
        /// Creates a new exception.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The exception that caused the failure.</param>
        public ServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
