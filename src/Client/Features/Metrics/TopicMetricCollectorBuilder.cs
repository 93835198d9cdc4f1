/*
 * Mutable builder for topic metric collectors. The grouping setters and the inherited export and
 * group-limit setters store values that persist across calls, so one builder can create several
 * collectors with the same settings until Reset restores the defaults. Create checks the name and
 * selector, runs the selector through the parser only to confirm it is well formed, and hands the
 * stored settings to the TopicMetricCollector constructor. That constructor applies the remaining
 * checks, so a group limit below one or a negative path part count surfaces as an exception from
 * Create, not from the setter.
 */
using System;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// Implements the builder for Topic metric collectors.
	/// </summary>
	/// <seealso cref="MetricCollectorBuilder"/>
	internal sealed class TopicMetricCollectorBuilder : MetricCollectorBuilder, ITopicMetricCollectorBuilder
	{
		private readonly ITopicSelectors topicSelectors;

		private bool groupByTopicType;
		private bool groupByTopicView;
		private int groupByPathPrefixParts;

		public TopicMetricCollectorBuilder(ITopicSelectors topicSelectors)
		{
			this.topicSelectors = topicSelectors;
		}

		public ITopicMetricCollector Create(string name, string topicSelector)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name", "name is null");
			}
			if (topicSelector == null)
			{
				throw new ArgumentNullException("topicSelector", "topicSelector is null");
			}

			try
			{
				// The parsed selector is discarded; the collector keeps the original string.
				topicSelectors.Parse(topicSelector);
			}
			catch (TopicSelectorFormatException e)
			{
				// Rewraps the parse failure with a message naming the argument while keeping the
				// original as the inner exception.
				throw new TopicSelectorFormatException("topicSelector is invalid", e);
			}

			return new TopicMetricCollector(name, ExportToPrometheus, MaxGroups, topicSelector,
				groupByTopicType, groupByPathPrefixParts, groupByTopicView);
		}

		public ITopicMetricCollectorBuilder GroupByPathPrefixParts(int parts)
		{
			// Not validated here; a negative value is rejected only when Create builds the
			// collector.
			groupByPathPrefixParts = parts;
			return this;
		}

		public ITopicMetricCollectorBuilder GroupByTopicType(bool groupByTopicType)
		{
			this.groupByTopicType = groupByTopicType;
			return this;
		}

		public ITopicMetricCollectorBuilder GroupByTopicView(bool groupByTopicView)
		{
			this.groupByTopicView = groupByTopicView;
			return this;
		}

		public override IMetricCollectorBuilder Reset()
		{
			// Restores the inherited defaults of no export and an unlimited group count before
			// clearing the topic settings.
			base.Reset();
			groupByTopicType = false;
			groupByTopicView = false;
			groupByPathPrefixParts = 0;
			return this;
		}

		public override int GetHashCode()
		{
			// Covers the selector parser and the three grouping fields; the inherited export flag
			// and group limit do not affect the hash or equality.
			return HashCode.Combine(
				this.topicSelectors.GetHashCode(),
				groupByTopicType.GetHashCode(),
				groupByPathPrefixParts.GetHashCode(),
				groupByTopicView.GetHashCode());
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			if (!(obj is TopicMetricCollectorBuilder))
			{
				return false;
			}
			var other = (TopicMetricCollectorBuilder) obj;
			return
					topicSelectors.Equals(other.topicSelectors) &&
					groupByTopicType == other.groupByTopicType &&
					groupByPathPrefixParts == other.groupByPathPrefixParts &&
					groupByTopicView == other.groupByTopicView;
		}
	}
}
