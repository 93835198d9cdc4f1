/*
 * Stream whose subscription, unsubscription and topic update callbacks only write a debug log line
 * naming the stream, the topic path and the details, reason or content and context that came with
 * the event; the methods are virtual so a subclass can override any of them to act on the events.
 */
using System;
using NLog;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features
{
	/// <summary>
	/// Default implementation of <see cref="ITopicStream"/>.
	/// </summary>
	[Obsolete("Topic streams are only necessary to support the deprecated STATELESS and RECORD topics. " +
		"They will be removed along with these topic types in a future release.")]
	public class TopicStreamDefault
		: Callbacks.DefaultStream,
		  ITopicStream
	{
		/// <summary>
		/// The logger.
		/// </summary>
		private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Overriding this without calling the base method drops the debug line; nothing else
		/// happens here.
		/// </summary>
		public virtual void OnSubscription(
			String topicPath,
			ITopicDetails details)
		{
			LOG.Debug("{0} - Topic '{1}' subscribed : {2}.", this, topicPath, details);
		}

		public virtual void OnUnsubscription(
			String topicPath,
			TopicUnsubscribeReason reason)
		{
			LOG.Debug("{0} - Topic '{1}' unsubscribed : {2}.", this, topicPath, reason);
		}

		public virtual void OnTopicUpdate(
			String topicPath,
			IContent content,
			IUpdateContext context)
		{
			LOG.Debug("{0} - Update received for topic '{1}' : {2} {3}.", this, topicPath, content, context);
		}
	}
}
