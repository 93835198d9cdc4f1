using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.TimeSeries
{
    /// <summary>
    /// This exception is thrown when a query specified to query a time series topic 
    /// references an event that does not exist or cannot be found in the topic.
    /// </summary>
    public sealed class NoSuchEventException : SessionException
    {
        /// <summary>
        /// Creates a new instance of <see cref="NoSuchEventException"/>.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public NoSuchEventException(string message) : base(message) { }

        /// <summary>
        ///  Creates a new instance of <see cref="NoSuchEventException"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this exception.</param>
        public NoSuchEventException(string message, System.Exception innerException) : base(message,
            innerException) { }
    }
}
