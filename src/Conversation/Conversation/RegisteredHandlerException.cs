using System;

namespace EvteNex.ClientInterface.Conversation.Conversation
{
    /// <summary>
    /// A checked exception that may be thrown from a <see cref="IResponseHandler"/>.
    /// </summary>
    /// <seealso cref="IResponseHandler"/>
    internal sealed class RegisteredHandlerException : Exception
    {
        /// <summary>
        /// Given the message and result of another exception, create a checked exception
        /// that can be thrown.
        /// </summary>
        /// <param name="ex">The exception that is to be rethrown.</param>
        public RegisteredHandlerException(Exception ex) : base(ex.Message, ex)
        {
        }
    }
}
