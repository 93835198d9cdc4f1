using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// An abstract default implementation of the <see cref="ITopicDetailsCallback"/> callback. Clients who
    /// create callback subscriptions should typically extend this class and only override the methods
    /// they require, rather the implement the interface directly.
    /// </summary>
    /// <seealso cref="ITopicDetailsCallback"/>
    [System.Obsolete("The use of " + nameof(ITopicDetails) + " to describe topics is being phased out. Use "+ 
                     nameof(Client.Topics.Details.ITopicSpecification)+" instead. The latter is supplied on subscription with " + 
                     nameof(Topics.IValueStream<object>) + " and may also be obtained using the " + 
                     nameof(Client.Features.Control.Topics.ITopicNotifications) + " feature. This method will be removed in a future release.")]
    public class TopicDetailsCallbackDefault : CallbackDefault, ITopicDetailsCallback
    {
        // ReSharper disable once InconsistentNaming
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Details are logged at Info, above the Debug level of the stream defaults, so they show
        /// up with ordinary logging settings. The details are not kept anywhere.
        /// </summary>
        public virtual void OnTopicDetails(string topicPath, ITopicDetails details)
        {
            LOG.Info("{0} - Topic Details received for '{1}' : {2}.", this, topicPath, details);
        }

        /// <summary>
        /// An unknown topic is logged at Warn and not raised. A caller relying on this default gets
        /// no other signal that the path was not found.
        /// </summary>
        public virtual void OnTopicUnknown(string topicPath)
        {
            LOG.Warn("{0} - Topic Details requested for '{1}' but topic not known.", this, topicPath);
        }
    }
}
