using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// This exception is thrown when an attempted update of an updatable topic fails.
    /// An update of an updatable topic will fail if the type of the update is inconsistent
    /// with the type of the updatable topic. For example, it is not possible to update a topic
    /// of type <see cref="TopicType.JSON"/> with updates of type
    /// <see cref="EvteNex.ClientInterface.Client.Content.MessageType.STRING"/>.
    /// </summary>
    public class UpdateFailedException : SessionException
    {
        /// <summary>
        /// Creates a new instance of <see cref="UpdateFailedException"/>.
        /// </summary>
        /// <param name="message">The exceptin message.</param>
        public UpdateFailedException(string message) : base(message) { }

        /// <summary>
        /// Creates a new instance of <see cref="UpdateFailedException"/>.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this exception.</param>
        public UpdateFailedException(string message, System.Exception innerException) : base(message, innerException)
        { }
    }
}
