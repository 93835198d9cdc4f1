using System;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// The Exception that is thrown when the Update Stream has exceeded its retry limit.
    /// </summary>
    public class UpdateStreamRetryLimitException : Exception
    {
        /// <summary>
        /// Standard exception constructor.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public UpdateStreamRetryLimitException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Standard exception constructor.
        /// </summary>
        public UpdateStreamRetryLimitException()
        {
        }

        /// <summary>
        /// Standard exception constructor.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        public UpdateStreamRetryLimitException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
