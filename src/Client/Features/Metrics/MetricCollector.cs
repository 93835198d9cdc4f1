/*
 * Holds the settings common to every metric collector (a name, a Prometheus export flag and a
 * group limit), checks them once when constructed, and compares collectors by value on those three
 * settings.
 */
using System;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// Base implementation of a metric collector
	/// </summary>
	/// <seealso cref="IMetricCollector"/>
	/// <see cref="ISessionMetricCollector"/>
	/// <see cref="ITopicMetricCollector"/>
	internal class MetricCollector : IMetricCollector
	{
		public string Name { get; set; }
		public bool ExportsToPrometheus { get; set; }
		public int MaximumGroups { get; set; }

		public MetricCollector(string name, bool exportsToPrometheus, int maximumGroups)
		{
			if (name == null)
			{
				throw new System.ArgumentNullException("name", "name is null");
			}

			// A limit of zero or any negative value is rejected, so every collector built here
			// allows at least one group.
			if (maximumGroups < 1)
			{
				throw new System.ArgumentException("maximumGroups must be positive: " + maximumGroups);
			}

			this.Name = name;
			this.ExportsToPrometheus = exportsToPrometheus;
			this.MaximumGroups = maximumGroups;
		}

		public override int GetHashCode()
		{
			// Folds the three fields into one value with a multiplier of 31, e.g. hash = (31 *
			// nameHash + flagHash) * 31 + limit, using the same fields Equals compares.
			var hash = Name.GetHashCode();
			hash = 31 * hash + ExportsToPrometheus.GetHashCode();
			hash = 31 * hash + MaximumGroups.GetHashCode();
			return hash;
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			// Any subclass instance passes this test, so this comparison looks only at the three
			// base fields.
			if (!(obj is MetricCollector))
			{
				return false;
			}
			var other = (MetricCollector) obj;
			return Name.Equals(other.Name, StringComparison.Ordinal) && 
				ExportsToPrometheus == other.ExportsToPrometheus &&
				MaximumGroups == other.MaximumGroups;
		}

		public override string ToString()
		{
			return "Name=\"" + Name + "\", ExportsToPrometheus=" +
				ExportsToPrometheus + ", MaximumGroups=" + MaximumGroups;
		}
	}
}
