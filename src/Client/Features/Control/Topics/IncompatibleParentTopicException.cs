/*
 * Defines an exception that derives from IncompatibleTopicException and adds no state, with both
 * constructors passing the message, and optionally an inner cause, to the base.
 */
using System;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// Exception for incompatible parent topic.
    /// </summary>
    public class IncompatibleParentTopicException : IncompatibleTopicException
    {
        public IncompatibleParentTopicException(string message) : base(message)
        {
        }

        public IncompatibleParentTopicException(string message, Exception innerException) : base(message,
            innerException)
        {
        }
    }
}
