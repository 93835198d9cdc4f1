/*
 * Describes a server metrics query as an immutable value: every builder method returns a new
 * instance and leaves the current one untouched, so requests can be shared and refined. A request
 * starts as all-servers with no filters, and FetchAsync packs its state into a
 * SerializableMetricsRequest sent through the fetch service it carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// <para>An implementation of {@link IMetricsRequest}.</para>
	/// <para>Provides an API for parameterizing a request to return metrics for all
	/// servers in a Diffusion system.</para>
	/// <para>This class must be visible to the Codecs.</para>
	/// </summary>
	internal sealed class MetricsRequest : IMetricsRequest
	{
		private readonly IServiceReference getMetrics;

		/// <summary>
		/// A set of filter names and a pattern filter are alternatives: setting either one through
		/// Filter clears the other.
		/// </summary>
		private readonly HashSet<string> filters;
		private readonly string patternFilter;
		private readonly string server;
		private readonly SerializableMetricsRequest.MetricRequestType requestType;

		internal string GetServer()
		{
			return server;
		}

		internal HashSet<string> GetFilters()
		{
			return filters;
		}

		internal SerializableMetricsRequest.MetricRequestType GetRequestType()
		{
			return requestType;
		}

		private MetricsRequest(HashSet<string> filters, string patternFilter, string server, SerializableMetricsRequest.MetricRequestType requestType, IServiceReference getMetrics)
		{
			this.filters = filters;
			this.patternFilter = patternFilter;
			this.server = server;
			this.requestType = requestType;
			this.getMetrics = getMetrics;
		}
		/// <summary>
		/// The starting point for every request: empty filter set, no pattern, no server, all
		/// servers.
		/// </summary>
		public static MetricsRequest Create(IServiceReference getMetrics)
		{
			return new MetricsRequest(new HashSet<string>(), null, null, SerializableMetricsRequest.MetricRequestType.ALL_SERVERS, getMetrics);
		}

		public IMetricsRequest Filter(HashSet<string> filters)
		{
			if (filters == null)
			{
				throw new ArgumentNullException("filters must not be null");
			}
			// Copies the caller's set so later changes to it do not reach this request; the
			// pattern filter is cleared while the server choice is kept.
			return new MetricsRequest(new HashSet<string>(filters), null, server, requestType, getMetrics);
		}

		public IMetricsRequest Filter(string filter)
		{
			if (filter == null)
			{
				throw new ArgumentNullException("pattern filter must not be null");
			}
			// Replaces the filter set with an empty one so only the pattern applies.
			return new MetricsRequest(new HashSet<string>(), filter, server, requestType, getMetrics);
		}

		public IMetricsRequest Server(string newServer)
		{
			if (string.IsNullOrEmpty(newServer))
			{
				throw new ArgumentException("server must not be null or empty");
			}
			// Switches the request to a named server; the filter set is passed on without copying.
			return new MetricsRequest(filters, patternFilter, newServer, SerializableMetricsRequest.MetricRequestType.NAMED_SERVER, getMetrics);
		}

		public IMetricsRequest CurrentServer
		{
			get
			{
				// The server name is dropped because only named-server requests use it.
				return new MetricsRequest(filters, patternFilter, null, SerializableMetricsRequest.MetricRequestType.CURRENT_SERVER, getMetrics);
			}
		}

		public Task<IMetricsResult> FetchAsync()
		{
			return FetchAsync(CancellationToken.None);
		}

		public async Task<IMetricsResult> FetchAsync(CancellationToken cancellationToken)
		{
			// The serializable form takes its own copy of the filter set, so the sent request does
			// not change if the set changes later.
			var parameters = new SerializableMetricsRequest(this.filters, this.patternFilter, this.server, this.requestType);
			return await this.getMetrics.SendRequestAsync<IMetricsResult>(parameters, cancellationToken).ConfigureAwait(false);
		}

		public override string ToString()
		{
			return string.Format("MetricsRequest[filters=[{0}], patternFilter='{1}', server='{2}', requestType={3}]", string.Join(", ", filters), patternFilter, server, requestType);
		}
	}
}
