using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using EvteNex.ClientInterface.Extensions;
using EvteNex.DiffusionCore.Connection.Connectors;
using EvteNex.DiffusionCore.ExtensionMethods;

namespace EvteNex.ClientInterface.Client.Session.Reconnection
{
	/// <summary>
	/// The reconnection adapter handles the actual reconnection once an unintentional disconnection
	/// has been detected.  It executes the reconnection strategy selected by the client.
	/// </summary>
	internal sealed class ReconnectionAdapter
	{
		private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

		private readonly IReconnectionStrategy reconnectionStrategy;
		private readonly IReconnectionAttempt reconnectionAttempt;

		// The reconnection adapter holds the one and only connection object.  The old connection object is
		// discarded at this point.
		private readonly IClientConnection connection;

		private readonly int reconnectionTimeout;
		private readonly Func<SessionState, bool> onSetSessionState;
		private readonly Func<SessionState> getSessionState;
		private readonly Action onSuccess;

		/// <summary>
		/// Initializes a new instance of the <see cref="ReconnectionAdapter" /> class.
		/// </summary>
		/// <param name="reconnectionStrategy">
		/// The reconnection strategy for the session.
		/// </param>
		/// <param name="reconnectionTimeout">
		/// The reconnection timeout.
		/// </param>
		/// <param name="connection">
		/// The connection.
		/// </param>
		/// <param name="onSetSessionState">
		/// The on set session state.
		/// </param>
		/// <param name="getSessionState">
		/// The get session state.
		/// </param>
		/// <param name="onSuccess">
		/// The on success.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <para>
		/// Thrown when:
		/// </para>
		/// 
		/// <list type="bullet">
		/// <description>
		/// <item>
		/// connection is null.
		/// </item>
		/// <item>
		/// onSetSessionState is null.
		/// </item>
		/// <item>
		/// the reconnectionStrategy is null.
		/// </item>
		/// <item>
		/// the getSessionState is null.
		/// </item>
		/// <item>
		/// the onSuccess is null.
		/// </item>
		/// </description>
		/// </list>
		/// </exception>
		public ReconnectionAdapter(
			IReconnectionStrategy reconnectionStrategy,
			int reconnectionTimeout,
			IClientConnection connection,
			Func<SessionState, bool> onSetSessionState,
			Func<SessionState> getSessionState,
			Action onSuccess )
		{
			this.reconnectionTimeout = reconnectionTimeout;
			this.onSuccess = onSuccess ?? throw new ArgumentNullException( nameof( onSuccess ) );
			this.connection = connection ?? throw new ArgumentNullException( nameof( connection ) );
			this.onSetSessionState = onSetSessionState ?? throw new ArgumentNullException( nameof( onSetSessionState ) );
			this.reconnectionStrategy = reconnectionStrategy ?? throw new ArgumentNullException( nameof( reconnectionStrategy ) );
			this.getSessionState = getSessionState ?? throw new ArgumentNullException( nameof( getSessionState ) );

			// Every attempt reuses the same connection object and success callback.
			this.reconnectionAttempt = new ReconnectionAttempt( this.connection, this.onSuccess );
		}

		/// <summary>
		/// Begin the reconnect thread and return to caller.
		/// </summary>
		/// <returns> The reconnect thread. </returns>
		public Thread Reconnect()
		{
			// A timeout of zero or less skips recovery and closes the session at once.
			if ( this.reconnectionTimeout > 0 )
			{
				// The recovery thread starts only if the state change to RECOVERING_RECONNECT is
				// accepted.
				if ( this.onSetSessionState( SessionState.RECOVERING_RECONNECT ) )
				{
					var thread = new
						Thread( ( obj ) =>
								{
									var cts = new CancellationTokenSource();
									try
									{
										// This is one overall deadline shared by all attempts, not
										// a fresh timeout for each attempt.
										var reconnectTimeout = Task.Delay( this.reconnectionTimeout, cts.Token );

										// Another party closing the session stops the retry loop.
										while ( !this.getSessionState().Closed )
										{
											Task reconnectionContinuation = null;

											LOG.Info( "Attempting reconnection" );
											try
											{
												reconnectionContinuation =
													this.reconnectionStrategy.PerformReconnection(
														this.reconnectionAttempt );
											}
											catch ( Exception e ) when ( !e.IsFatal() )
											{
												LOG.Error( e, "Reconnection failed: {0}", e.Message );
												break;
											}

											var firstResult =
												Task.WhenAny(
													reconnectionContinuation,
													reconnectTimeout );

											try
											{
												firstResult.Wait();
											}
											catch ( Exception e ) when ( !e.IsFatal() )
											{
												LOG.Warn( e, "Reconnection attempt failed: {0}", e.Message );
												// I/O and transient establishment errors start
												// another attempt at once. Any other error falls
												// through to the checks that follow.
												if (e is System.IO.IOException
												|| e is SessionEstablishmentTransientException)
												continue;
											}

											// If the timeout expires we can terminate the
											// reconnection process and break out of the retry
											// loop.
											if ( !ReferenceEquals( firstResult.Result, reconnectionContinuation ) )
											{
												LOG.Warn( "Reconnection timeout reached" );
												// Cancelling stops the shared timeout task from
												// running any further.
												cts.Cancel();
												this.ConnectFailed();
												return;
											}

											if ( firstResult.Result.IsFaulted
											|| firstResult.Result.IsCanceled)
											{
												// An InvalidOperationException comes from
												// ReconnectionAttempt.Abort.
												if (firstResult.Result.Exception?.InnerException
												is InvalidOperationException)
												{
													// This means the reconnection strategy has
													// aborted the reconnection process. In that
													// case we don't retry.
													LOG.Warn( "Reconnection strategy aborted." );
													break;
												}

												LOG.Warn( firstResult.Result.Exception, "Reconnection attempt failed: {0}", firstResult.Result.Exception?.Message );
											}
											else
											{
												this.ConnectSucceeded();
												return;
											}
										}
									}
									finally
									{
										// This always releases the timeout, on every exit path
										// including success.
										cts.Cancel();
									}

									// Reaching this point means the loop gave up, so the session
									// is marked CLOSE_FAILED. The connection is disposed only if
									// that state change is accepted.
									if ( this.onSetSessionState( SessionState.CLOSE_FAILED ) )
									{
										this.connection.SafeDispose();
									}
								} ) { IsBackground = true };

					thread.Start();
					return thread;
				}
			}

			if ( this.onSetSessionState( SessionState.CLOSE_FAILED ) )
			{
				this.connection.SafeDispose();
			}

			return null;
		}

		private void ConnectFailed()
		{
			// If the session was closed while reconnecting, the connection is only closed rather
			// than moved to a failed state.
			if ( !this.getSessionState().Closed )
			{
				// Close down the connection object
				if ( this.onSetSessionState( SessionState.CLOSE_FAILED ) )
				{
					this.connection.SafeDispose();
				}
			}
			else
			{
				this.connection.Close();
			}
		}

		private void ConnectSucceeded()
		{
			if ( !this.getSessionState().Closed )
			{
				// Close down the new connection object
				if ( !this.onSetSessionState( SessionState.CONNECTED_ACTIVE ) )
				{
					this.connection.SafeDispose();
				}
			}
			else
			{
				this.connection.Close();
			}
		}
	}
}
