using ClientSession = EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.V4StackClient.Session
{
    /// <summary>
    /// Represents an error that can occur asynchronously for a session, e.g. connection errors
    /// </summary>
    class SessionError : ClientSession.ISessionError {

        /// <summary>
        /// The message describing the specific error
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Constructor for the specific kind of session error
        /// </summary>
        /// <param name="message">The error message</param>
        public SessionError(string message) {
            Message = message;
        }

        public override string ToString()
        {
            // Message is returned unchanged, so an error created with null also formats as null.
            return Message;
        }
    }
}
