namespace EvteNex.ClientInterface.Client.Session.Reconnection
{
	/// <summary>
	/// Holds Reconnection Strategies
	/// </summary>
	internal static class ReconnectionStrategy
	{
		/// <summary>
		/// Creates an Abort Strategy.
		/// </summary>
		/// <returns> An <see cref="AbortReconnectionStrategy"/>. </returns>
		public static IReconnectionStrategy CreateAbortStrategy()
		{
			// Every call returns a new instance.
			return new AbortReconnectionStrategy();
		}

		/// <summary>
		/// Creates a Delayed Strategy.
		/// </summary>
		/// <returns> A <see cref="DelayedReconnectionStrategy"/>. </returns>
		public static IReconnectionStrategy CreateDelayedStrategy()
		{
			return new DelayedReconnectionStrategy();
		}
	}
}
