/*
 * Declares exception types for topic operations: AddTopicException extends SessionException, four
 * further types extend AddTopicException, and two types sit under other bases. Each constructor
 * only forwards a message, and optionally an inner exception, to its base constructor, so none of
 * these types holds state of its own.
 */
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// A catch clause for this type also receives the four subclasses in this namespace that derive
    /// from it.
    /// </summary>
    public class AddTopicException : SessionException
    {
        public AddTopicException(string message) : base(message) { }

        /// <summary>
        /// The inner-exception overload keeps a lower-level cause attached when a failure is
        /// wrapped.
        /// </summary>
        public AddTopicException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    public class InvalidTopicSpecificationException : AddTopicException
    {
        public InvalidTopicSpecificationException(string message) : base(message) { }

        public InvalidTopicSpecificationException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Derives from SessionException directly, so a catch clause for AddTopicException does not
    /// intercept it.
    /// </summary>
    public class ReferencedTopicDoesNotExistException : SessionException
    {
        public ReferencedTopicDoesNotExistException(string message) : base(message) { }

        public ReferencedTopicDoesNotExistException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    public class ExistingTopicException : AddTopicException
    {
        public ExistingTopicException(string message) : base(message) { }

        public ExistingTopicException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    public class InvalidTopicPathException : AddTopicException
    {
        public InvalidTopicPathException(string message) : base(message) { }

        public InvalidTopicPathException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    public class TopicLicenseLimitException : AddTopicException
    {
        public TopicLicenseLimitException(string message) : base(message) { }

        public TopicLicenseLimitException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Its base is IncompatibleTopicException, so handlers catching that type receive it.
    /// </summary>
    public class IncompatibleExistingTopicException : IncompatibleTopicException
    {
        public IncompatibleExistingTopicException(string message) : base(message) { }

        public IncompatibleExistingTopicException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
