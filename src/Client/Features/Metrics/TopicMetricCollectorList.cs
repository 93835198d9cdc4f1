/*
 * Holds the topic metric collectors returned by a list request; equality compares the collectors
 * in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// Class containing the result of a request to list Topic metric collectors.
	/// </summary>
	internal sealed class TopicMetricCollectorList
	{
		public List<ITopicMetricCollector> Collectors { get; private set; }

		public TopicMetricCollectorList(List<ITopicMetricCollector> result)
		{
			this.Collectors = result;
		}

		public override int GetHashCode()
		{
			return HashCode.GetValueHashCode(this.Collectors);
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			if (!(obj is TopicMetricCollectorList))
			{
				return false;
			}
			var other = (TopicMetricCollectorList) obj;
			// The same collectors in a different order do not compare equal.
			return this.Collectors.SequenceEqual(other.Collectors);
		}
	}
}
