namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// Base implementation of the builder for building a metric collector.
	/// </summary>
	/// <seealso cref="IMetricCollectorBuilder"/>
	/// <seealso cref="TopicMetricCollectorBuilder"/>
	internal class MetricCollectorBuilder : IMetricCollectorBuilder
	{
		/// <summary>
		/// Indicates if the collector will export to Prometheus
		/// </summary>
		protected bool ExportToPrometheus {get; private set;}

		/// <summary>
		/// The maximum number of groups for a collector.
		/// Default is unlimited.
		/// </summary>
		protected int MaxGroups {get; private set;}

		/// <summary>
		/// Groups default to int.MaxValue, treated as unlimited.
		/// </summary>
		public MetricCollectorBuilder()
		{
			MaxGroups = int.MaxValue;
		}

		public IMetricCollectorBuilder ExportsToPrometheus(bool exportsToPrometheus)
		{
			ExportToPrometheus = exportsToPrometheus;
			return this;
		}

		public IMetricCollectorBuilder MaximumGroups(int limit)
		{
			// The limit is not checked here; a value below 1 is rejected when the collector is
			// constructed.
			MaxGroups = limit;
			return this;
		}

		/// <summary>
		/// Restores the defaults set by the constructor.
		/// </summary>
		public virtual IMetricCollectorBuilder Reset()
		{
			ExportToPrometheus = false;
			MaxGroups = int.MaxValue;
			return this;
		}
	}
}
