using System;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// This exception is thrown when a topic selector cannot be created
    /// from a string because it is malformed.
    /// </summary>
    /// 
    /// <seealso cref="Topics.TopicSelector"/>
    /// 
    [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Use string expressions instead.", false)]
    public class TopicSelectorFormatException : FormatException
    {
        /// <summary>
        /// Creates new instance of this exception.
        /// </summary>
        /// 
        /// <param name="message">
        /// The exception message.
        /// </param>
        /// 
        public TopicSelectorFormatException(string message)
            : base (message)
        {
        }

        /// <summary>
        /// Creates a new instance of this exception.
        /// </summary>
        /// 
        /// <param name="message">
        /// The exception message.
        /// </param>
        /// 
        /// <param name="innerException">
        /// The exception that caused this exception.
        /// </param>
        /// 
        public TopicSelectorFormatException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
