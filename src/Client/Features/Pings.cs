using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Commands.Ping;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;
using System;
using System.Threading;
using System.Diagnostics;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features
{
	/// <summary>
	/// Provide access to ping related operations from a session.
	/// </summary>
	internal sealed class Pings : Feature, IPings
	{
		/// <summary>
		/// The services pinger.
		/// </summary>
		private readonly IServiceReference pinger;

		/// <summary>
		/// Details of a ping response.
		/// </summary>
		internal sealed class PingDetails : IPingDetails
		{
			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="requestSent">The time the ping was sent</param>
			/// <param name="elapsedTime">The round trip time</param>
			/// <returns>A new ping details instance.</returns>
			public PingDetails(DateTime requestSent, TimeSpan elapsedTime)
			{
				// Timestamp is when the ping was sent, not when the response arrived.
				this.Timestamp = requestSent;
				this.RoundTripTimeSpan = elapsedTime;
			}

			public DateTime Timestamp { get; }

			public TimeSpan RoundTripTimeSpan { get; }

			public override bool Equals(object obj)
			{
				if (ReferenceEquals(this, obj))
				{
					return true;
				}

				// Equal only when both timestamp and round-trip time match.
				return obj is PingDetails details
					&& this.RoundTripTimeSpan == details.RoundTripTimeSpan
					&& this.Timestamp == details.Timestamp;
			}

			/// <inheritdoc />
			public override int GetHashCode()
			{
				return HashCode.Combine(Timestamp.GetHashCode(), RoundTripTimeSpan.GetHashCode());
			}

			public override string ToString()
			{
				return string.Format("Ping sent to server at {0}, round trip time {1}",
					Timestamp, RoundTripTimeSpan);
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="internalSession">The session using this feature.</param>
		public Pings(ISession session, IInternalSession internalSession)
			: base(session, internalSession)
		{
			this.pinger = internalSession.ServiceLocator.ObtainService(StandardServices.USER_PING);
		}

		/// <inheritdoc />
		public Task<IPingDetails> PingServerAsync()
		{
			return this.PingServerAsync(CancellationToken.None);
		}

		/// <inheritdoc />
		public async Task<IPingDetails> PingServerAsync(CancellationToken cancellationToken)
		{
			// DateTime.Now is local wall-clock time and only labels the ping; the round trip is
			// measured by Stopwatch, so clock adjustments do not affect it.
			DateTime startTime = DateTime.Now;
			var stopwatch = Stopwatch.StartNew();

			// The response content is discarded; only completion matters. Cancellation or failure
			// propagates from here and no details are returned.
			await this.pinger.SendRequestAsync<PingResponse>(PingRequest.INSTANCE, cancellationToken)
				.ConfigureAwait(false);

			return new PingDetails(startTime, stopwatch.Elapsed);
		}
	}
}
