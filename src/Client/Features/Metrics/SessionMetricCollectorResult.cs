/*
 * Wraps the error list returned when a session metric collector is put; an empty list means
 * success. Equality is by error sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// Class containing the result of a request to add a Session metric collector.
	/// </summary>
	internal class SessionMetricCollectorResult
	{
		public IReadOnlyCollection<IErrorReport> Errors { get; }

		public SessionMetricCollectorResult(IReadOnlyCollection<IErrorReport> errors)
		{
			// A null list is rejected, so the Errors.Count check in the caller always has a list
			// to read.
			this.Errors = errors ?? throw new ArgumentNullException("errors");
		}

		public override bool Equals(object obj)
		{
			// Order matters: the same errors in a different order are not equal.
			return this == obj || 
				(obj is SessionMetricCollectorResult sessionMetricCollectorResult && this.Errors.SequenceEqual(sessionMetricCollectorResult.Errors));
		}

		public override int GetHashCode() 
		{
			return HashCode.GetValueHashCode(this.Errors);
		}

		public override string ToString()
		{
			return string.Join(", ", Errors.Select(x => x.ToString()));
		}
	}
}
