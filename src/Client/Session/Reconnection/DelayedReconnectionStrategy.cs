using System;
using System.Threading.Tasks;
using NLog;

namespace EvteNex.ClientInterface.Client.Session.Reconnection
{
	/// <summary>
	/// Implements a reconnection strategy that delays reconnection by a fixed interval.
	/// </summary>
	internal sealed class
		DelayedReconnectionStrategy
		: IReconnectionStrategy
	{
		private static readonly Logger LOG = LogManager.GetCurrentClassLogger();
		private static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds( 5 ); // 5 Seconds

		/// <inheritdoc />
		public async Task PerformReconnection( IReconnectionAttempt reconnectionAttempt )
		{
			LOG.Debug( "Reconnection delay - START" );

			// Start runs after the fixed 5 second delay. Any exception it throws faults the
			// continuation task and so the task returned from here.
			await Task.Delay( TIMEOUT ).ContinueWith(
				( Task antecendent) => reconnectionAttempt.Start() )
				.ConfigureAwait( false );

			LOG.Debug( "Reconnection delay - END" );
		}
	}
}
