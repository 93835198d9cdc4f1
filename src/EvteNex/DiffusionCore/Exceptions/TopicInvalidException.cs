using System;

namespace EvteNex.DiffusionCore.Exceptions
{
    /// <summary>
    /// Derives from Exception directly, not DiffusionException, so handlers catching
    /// DiffusionException will not catch it.
    /// </summary>
    [Obsolete("This type is no longer used and will be removed in a future release.")]
    public class TopicInvalidException : Exception
    {

        /// <summary>
        /// Supports generic passing of exceptions from within this library up to anything using
        /// </summary>
        /// <param name="message">message</param>
        public TopicInvalidException(string message) : base(message)
        {
        }

        /// <summary>
        /// Supports generic passing of exceptions from within this library up to anything using
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="ex">exception</param>
        public TopicInvalidException(string message, Exception ex) : base(message, ex)
        {

        }
    }
}
