using System;

namespace EvteNex.DiffusionCore.Exceptions
{
    /// <summary>
    /// The base of the exceptions of the core library.
    /// </summary>
    public class DiffusionBaseException : Exception
    {
        /// <summary>
        /// Constructs a new exception with the specified detailed <paramref name="message"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        public DiffusionBaseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new exception with the specified detailed message and <paramref name="innerException"/>.
        /// </summary>
        /// <param name="message">Exception detail message.</param>
        /// <param name="innerException">Inner exception.</param>
        public DiffusionBaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
