/*
 * Declares an obsolete exception for inbound message processing failures, built either from a
 * caller's message or from another exception.
 */
namespace EvteNex.DiffusionCore.Exceptions
{
    using System;

    [Obsolete("This type is no longer used and will be removed in a future release.")]
    public class InboundMessageException : DiffusionException
    {
        private const string DefaultMessage = "Inbound message processing exception";

        public InboundMessageException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Uses the fixed default message and passes the given exception to the base constructor
        /// with it.
        /// </summary>
        public InboundMessageException(Exception ex)
            : base(DefaultMessage, ex)
        {
        }
    }
}
