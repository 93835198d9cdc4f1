using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.TimeSeries
{
    /// <summary>
    /// This exception is thrown when a query specified to query a time series topic 
    /// is incorrectly formed.  This could be a syntax error or referencing a field by an
    /// anchored reference, for example. Ensure your queries are corrently formed and
    /// correctly quoted.
    /// </summary>
    public sealed class InvalidQueryException : SessionException
    {
        /// <summary>
        /// Creates a new instance of <see cref="InvalidQueryException"/>.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public InvalidQueryException(string message) : base(message) { }

        /// <summary>
        ///  Creates a new instance of <see cref="InvalidQueryException"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this exception.</param>
        public InvalidQueryException(string message, System.Exception innerException) : base(message,
            innerException) { }
    }
}
