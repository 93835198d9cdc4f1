using System;
using System.Threading;

namespace EvteNex.ClientInterface.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="Exception"/>.
    /// </summary>
    internal static class ExceptionExtensions
    {
        /// <summary>
        /// Tells whether an exception is fatal: one caused by the state of the process rather than by the
        /// operation that threw it, which no handler can recover from and which must therefore not be
        /// caught and swallowed.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns><c>true</c> if the exception is fatal, otherwise <c>false</c>.</returns>
        public static bool IsFatal(this Exception exception)
        {
            return exception is OutOfMemoryException
                || exception is StackOverflowException
                || exception is ThreadAbortException
                || exception is AccessViolationException;
        }
    }
}
