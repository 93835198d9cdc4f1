/*
 * Immutable payload for a metrics fetch: filter names, an optional pattern, a request type and a
 * server name used only for named-server requests. It compares by value on all four and is encoded
 * by MetricsRequestSerializer.
 */
using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// <para>An implementation for a metrics request that is sent to the server.
	/// </para>
	/// </summary>
	internal sealed class SerializableMetricsRequest
	{
		/// <summary>
		/// Values default to 0, 1 and 2 in declaration order and are sent as a single byte, so the
		/// order must stay fixed.
		/// </summary>
		public enum MetricRequestType {
			CURRENT_SERVER,
			ALL_SERVERS,
			NAMED_SERVER,
		}

		public SerializableMetricsRequest(HashSet<string> filters, string patternFilter, string server, MetricRequestType requestType)
		{
			// Copies the given set so this object does not share it with the request it came from.
			this.Filters = new HashSet<string>(filters);
			this.PatternFilter = patternFilter;
			this.server = server;
			this.RequestType = requestType;
		}

		public HashSet<string> Filters { get; }

		public string PatternFilter { get; }

		private readonly string server;

		public string Server
		{
			get
			{
				// Reading the server of a current-server or all-servers request throws, even
				// though a name may be stored.
				if (this.RequestType != MetricRequestType.NAMED_SERVER)
				{
					throw new InvalidOperationException("Server is only available for named server requests");
				}
				return this.server;
			}
		}

		public MetricRequestType RequestType { get; private set; }

		public override int GetHashCode()
		{
			// Uses the private field instead of the Server property so hashing never throws for
			// request types other than named-server.
			return HashCode.Combine(
				HashCode.GetValueHashCode(this.Filters),
				this.PatternFilter?.GetHashCode() ?? 0,
				this.server?.GetHashCode() ?? 0,
				this.RequestType.GetHashCode());
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}

			var other = obj as SerializableMetricsRequest;
			if (other == null)
			{
				return false;
			}

			// Filter sets are compared by content, not by reference or order.
			return
				EvteNex.ClientInterface.Utils.HashSetExtensions.SetEquals(this.Filters, other.Filters) &&
				this.PatternFilter == other.PatternFilter &&
				this.server == other.server &&
				this.RequestType == other.RequestType;
		}

		public override string ToString()
		{
			return "MetricsRequest [filters=" + this.Filters + ", patternFilter=" + this.PatternFilter + ", server=" + this.server
				+ ", currentServer=" + this.RequestType + "]";
		}
	}
}
