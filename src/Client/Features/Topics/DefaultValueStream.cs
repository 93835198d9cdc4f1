using NLog;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.Client.Features.Topics
{
    /// <summary>
    /// A base stream with default method implementations for handling value streams.
    /// </summary>
    /// <typeparam name="TValue">the value type of this stream.</typeparam>
    public class DefaultValueStream<TValue> : DefaultSubscriberStream, IValueStream<TValue>
    {
        /// <summary>
        /// This class has its own logger, separate from the one in DefaultSubscriberStream, so
        /// value entries are named after this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Callback that is invoked when a value is received.
        /// </summary>
        /// <param name="topicPath">the path of the topic for which the value was received.</param>
        /// <param name="specification">the topic specification of the topic for which the value was received.</param>
        /// <param name="oldValue">the value before this update, may be null if no value existed before this update.</param>
        /// <param name="newValue">the value after this update.</param>
        public virtual void OnValue(string topicPath, ITopicSpecification specification, TValue oldValue,
            TValue newValue)
        {
            // oldValue may be null on the first update and is logged as given. Nothing else
            // happens unless a subclass overrides.
            LOG.Debug("{0} - Value received for topic {1} : {2} {3}", (object)this, topicPath, oldValue, newValue);
        }
    }
}
