/*
 * Declares an obsolete invalid-topic exception that takes a message and, optionally, a causing
 * exception, and passes both straight to the base class.
 */
using System;

namespace EvteNex.DiffusionCore.Exceptions
{
    [Obsolete("This type is no longer used and will be removed in a future release.")]
    public class InvalidTopicException : DiffusionException
    {
        public InvalidTopicException(string message) : base(message)
        {
        }

        public InvalidTopicException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
