/*
 * A metric collector that also records which topics it covers and how their metrics are grouped:
 * by topic type, by topic view, and by the first N parts of the topic path. Construction reuses
 * the base checks on name and group limit and adds one on the path part count. Equality and
 * hashing extend the base comparison with the four topic fields, and
 * TopicMetricCollectorSerializer both writes these instances and rebuilds them, so every collector
 * read from the wire passes the same checks.
 */
using System;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// Metrics collector implementation that aggregates metrics related to Topics
	/// </summary>
	/// <seealso cref="MetricCollector"/>
	/// <seealso cref="ITopicMetricCollector"/>
	internal sealed class TopicMetricCollector : MetricCollector, ITopicMetricCollector
	{
		public TopicMetricCollector(string name, bool exportToPrometheus, int maximumGroups,
			string topicSelector, bool groupByTopicType, int groupByPathPrefixParts, bool groupByTopicView)
			: base(name, exportToPrometheus, maximumGroups)
		{
			// Zero is allowed, while any negative count is rejected.
			if (groupByPathPrefixParts < 0)
			{
				throw new System.ArgumentException("groupByPathPrefixParts must be non-negative: " + groupByPathPrefixParts);
			}

			this.TopicSelector = topicSelector;
			this.GroupsByTopicType = groupByTopicType;
			this.GroupsByTopicView = groupByTopicView;
			this.GroupByPathPrefixParts = groupByPathPrefixParts;
		}

		public string TopicSelector { get; }
		public bool GroupsByTopicType { get; }
		public int GroupByPathPrefixParts { get; }
		public bool GroupsByTopicView { get; }

		public override int GetHashCode()
		{
			var prime = 31;
			// Starts from the base hash so the name, export flag and group limit still count, then
			// adds each topic field with the same multiplier of 31.
			var hash = base.GetHashCode();

			hash = hash * prime + TopicSelector.GetHashCode();
			hash = hash * prime + GroupsByTopicType.GetHashCode();
			hash = hash * prime + GroupsByTopicView.GetHashCode();
			hash = hash * prime + GroupByPathPrefixParts.GetHashCode();

			return hash;
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			if (!(obj is TopicMetricCollector))
			{
				return false;
			}
			var other = (TopicMetricCollector) obj;
			// The base comparison runs first, then the topic selector by ordinal match and the
			// three grouping settings.
			return base.Equals(other) &&
				TopicSelector.Equals(other.TopicSelector, StringComparison.Ordinal) &&
				GroupsByTopicType == other.GroupsByTopicType &&
				GroupsByTopicView == other.GroupsByTopicView &&
				GroupByPathPrefixParts == other.GroupByPathPrefixParts;
		}

		public override string ToString()
		{
			return base.ToString() + ", TopicSelector=\"" + TopicSelector + "\", GroupsByTopicType=" +
				GroupsByTopicType + ", GroupsByTopicView=" + GroupsByTopicView + ", GroupByPathPrefixParts=" +
				GroupByPathPrefixParts;
		}
	}
}
