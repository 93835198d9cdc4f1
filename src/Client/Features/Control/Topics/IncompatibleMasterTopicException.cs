using System;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// Exception that is thrown when there is a mismatch between 'master' topic and its dependent topic during
    /// <b>addition</b> operation with the <see cref="ITopicSpecification"/> request. For a topic to become an update master
    /// for another topic, two topics must be compatible. Compatibility check implies that the properties
    /// of a master topic must be a super-set of the dependent topic properties.
    /// </summary>
    public class IncompatibleMasterTopicException: IncompatibleTopicException
    {
        /// <summary>
        /// <see cref="IncompatibleTopicException.IncompatibleTopicException(string)"/>
        /// </summary>
        public IncompatibleMasterTopicException(string message) : base(message)
        {
        }

        /// <summary>
        /// <see cref="IncompatibleTopicException.IncompatibleTopicException(string, Exception)"/>
        /// </summary>
        public IncompatibleMasterTopicException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
