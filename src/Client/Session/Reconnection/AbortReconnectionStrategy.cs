namespace EvteNex.ClientInterface.Client.Session.Reconnection
{
	using System.Threading.Tasks;

	/// <summary>
	/// Implements a reconnection strategy that aborts the reconnection process.
	/// </summary>
	internal sealed class
		AbortReconnectionStrategy
		: IReconnectionStrategy
	{
		/// <inheritdoc />
		public async Task PerformReconnection( IReconnectionAttempt reconnectionAttempt )
		{
			// Abort throws InvalidOperationException. That makes the returned task faulted, which
			// ReconnectionAdapter reads as an abort and not as a failure to retry.
			reconnectionAttempt.Abort();
		}
	}
}
