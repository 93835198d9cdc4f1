using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.DiffusionCore.Exceptions
{
    /// <summary>
    /// Indicates that the server rejected a session filter or a similar expression sent with a request, with the
    /// errors it found in it.
    /// </summary>
    public class InvalidFilterException : SessionException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="reports">The errors the server reported for the expression.</param>
        public InvalidFilterException(string message, IReadOnlyCollection<IErrorReport> reports)
            : base(message)
        {
            Reports = reports;
        }

        /// <summary>
        /// The errors the server reported for the expression.
        /// </summary>
        public IReadOnlyCollection<IErrorReport> Reports { get; }
    }
}
