using System;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features
{
	/// <summary>
	/// A stream that receives the subscriptions, unsubscriptions and updates of topics as topic
	/// details and content.
	/// </summary>
	/// <seealso cref="TopicStreamDefault"/>
	[Obsolete("Topic streams are only necessary to support the deprecated STATELESS and RECORD topics. " +
		"They will be removed along with these topic types in a future release.")]
	public interface ITopicStream : Callbacks.IStream
	{
		/// <summary>
		/// Called when the session is subscribed to a topic.
		/// </summary>
		/// <param name="topicPath">The path of the topic.</param>
		/// <param name="details">The details of the topic.</param>
		void OnSubscription(String topicPath, ITopicDetails details);

		/// <summary>
		/// Called when the session is unsubscribed from a topic.
		/// </summary>
		/// <param name="topicPath">The path of the topic.</param>
		/// <param name="reason">The reason for the unsubscription.</param>
		void OnUnsubscription(String topicPath, TopicUnsubscribeReason reason);

		/// <summary>
		/// Called when an update of a topic is received.
		/// </summary>
		/// <param name="topicPath">The path of the topic.</param>
		/// <param name="content">The content of the update.</param>
		/// <param name="context">The context of the update.</param>
		void OnTopicUpdate(String topicPath, IContent content, IUpdateContext context);
	}
}
