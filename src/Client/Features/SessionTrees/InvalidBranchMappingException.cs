using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{
    /// <summary>
    /// This exception is thrown by the <see cref="ISessionTreeManager"/> during an attempt to set a session tree branch mapping
    /// when the branch mapping is invalid.
    /// </summary>
    /// <remarks>
    /// Diffusion may also throw a more general <see cref="EvteNex.ClientInterface.Client.Features.UnhandledMessageException"/>.
    /// </remarks>
    public class InvalidBranchMappingException : SessionException
    {
        /// <summary>
        /// Creates a new instance of <see cref="InvalidBranchMappingException"/>.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public InvalidBranchMappingException(string message) : base(message) { }

        /// <summary>
        ///  Creates a new instance of <see cref="InvalidBranchMappingException"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this exception.</param>
        public InvalidBranchMappingException(string message, System.Exception innerException) : base(message,
            innerException) { }
    }
}
