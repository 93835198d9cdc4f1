using System;

namespace EvteNex.DiffusionCore.Exceptions
{
    /// <summary>
    /// A general exception of the core library.
    /// </summary>
    public class DiffusionException : DiffusionBaseException
    {
        /// <summary>
        /// Constructs a new exception with the specified detailed <paramref name="message"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        public DiffusionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detailed message and <paramref name="innerException"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        /// <param name="innerException">Inner exception.</param>
        public DiffusionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
