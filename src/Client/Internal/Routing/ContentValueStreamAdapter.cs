/*
 * Adapts a stream that consumes IContent so it can be registered where a value stream of IBytes is
 * expected. Subscription, unsubscription, close and error callbacks pass straight through to the
 * wrapped stream. OnValue copies each byte value into a new ContentImpl, and IsProxyFor lets
 * callers match this adapter against the stream it wraps.
 */
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// Proxy for a get stream for keyed topics.
    /// </summary>
    /// <seealso cref="EvteNex.ClientInterface.Client.Features.Topics.IValueStream{EvteNex.ClientInterface.Client.Content.IContent}" />
    internal sealed class ContentValueStreamAdapter : IValueStream<IBytes>
    {
        private readonly IValueStream<IContent> stream;

        public ContentValueStreamAdapter(IValueStream<IContent> stream)
        {
            this.stream = stream;
        }

        public void OnSubscription(string topicPath, ITopicSpecification specification)
        {
            stream.OnSubscription(topicPath, specification);
        }

        public void OnUnsubscription(
            string topicPath,
            ITopicSpecification specification,
            TopicUnsubscribeReason reason)
        {
            stream.OnUnsubscription(topicPath, specification, reason);
        }

        public void OnClose()
        {
            stream.OnClose();
        }

        public void OnError(ErrorReason errorReason)
        {
            stream.OnError(errorReason);
        }

        public void OnValue(
            string topicPath,
            ITopicSpecification specification,
            IBytes oldValue,
            IBytes newValue)
        {
            // The old value is null when no earlier value exists, and it stays null here. The new
            // value is dereferenced with no check, so it must be present. Both values are copied
            // out with ToByteArray before being wrapped.
            stream.OnValue(
                topicPath,
                specification,
                oldValue != null ? new ContentImpl(oldValue.ToByteArray()) : null,
                new ContentImpl(newValue.ToByteArray()));
        }

        public bool IsProxyFor(Callbacks.IStream stream)
        {
            // The parameter hides the field, so this.stream is the wrapped stream. A caller
            // holding only the original IContent stream can therefore find its adapter by that
            // reference.
            return stream.Equals(this.stream);
        }
    }
}
