/*
 * Adapts one ITopicStream to the StreamProxy callbacks, turning subscription, unsubscription,
 * value and delta events into calls on that stream. Each event first checks that the proxy is not
 * closed. It then calls the stream inside a try, so an exception thrown by the stream is logged
 * instead of being passed back to the caller.
 */
namespace EvteNex.ClientInterface.Client.Internal.Routing {

	
	using Client.Features;
	using Client.Callbacks;
	using Client.Topics;
	using Client.Topics.Details;
	using Client.Types;
	using Data;

	using System;

	sealed class TopicStreamProxy : StreamProxy {
	
		private readonly ITopicStream stream;
	
		public ITopicStream TopicStream {
			get {
				return stream;
			}
		}

		public override IStream TargetStream {
			get {
				return stream;
			}
		}

		public TopicStreamProxy(ITopicStream stream) {
			this.stream = stream;
		}
	
		override public void OnSubscription(String topicPath, ITopicDetails topicDetails, ITopicSpecification specification) {
			AssertNotClosed();
			try {
				// The specification argument is dropped here, and the stream receives only the
				// path and the details.
				stream.OnSubscription(topicPath, topicDetails);
			} catch (Exception exception) {
				LogStreamException(exception);
			}
		}

		public void OnValue(String topicPath, IBytes data) {
			NotifyStream(topicPath, data, UpdateContext.VALUE);
		}

		public void OnDelta(String topicPath, IBytes data) {
			NotifyStream(topicPath, data, UpdateContext.DELTA);
		}

		override public void OnUnsubscription(String topicPath, ITopicSpecification topicSpecification, TopicUnsubscribeReason reason) {
			AssertNotClosed();
			try {
				stream.OnUnsubscription(topicPath, reason);
			} catch (Exception exception) {
				LogStreamException(exception);
			}
		}
	
		public override String ToString() {
			return string.Format("TopicStream[{0}]", stream);
		}
	
		private void NotifyStream(String topicPath, IBytes data, IUpdateContext updateContext) {
			AssertNotClosed();
			try {
				// The bytes are copied out into a new Content; VALUE and DELTA updates differ only
				// in the context passed along with them.
				stream.OnTopicUpdate(topicPath, new global::EvteNex.ClientInterface.Content.Content(data.ToByteArray()), updateContext);
			} catch (Exception exception) {
				LogStreamException(exception);
			}
		}
	
	}
}
