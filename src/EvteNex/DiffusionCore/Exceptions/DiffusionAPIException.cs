using System;

namespace EvteNex.DiffusionCore.Exceptions
{
    /// <summary>
    /// An exception that the library's API reports to its caller, such as an unrecognised message or a failed
    /// proxy tunnel.
    /// </summary>
    public class DiffusionAPIException : DiffusionBaseException
    {
        /// <summary>
        /// Constructs a new exception with the specified detailed <paramref name="message"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        public DiffusionAPIException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detailed message and <paramref name="innerException"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        /// <param name="innerException">Inner exception.</param>
        public DiffusionAPIException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
