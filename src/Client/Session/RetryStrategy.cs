using System;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>
	/// The RetryStrategy class holds information about retry attempts when trying to connect to Diffusion™.
	/// </summary>
	public class RetryStrategy
	{
		/// <summary>
		/// A retry strategy with which no retry will happen
		/// </summary>
		public static readonly RetryStrategy NO_RETRY = new RetryStrategy();

		/// <summary>
		/// Initialises a new <see cref="RetryStrategy"/> with an interval and a number of attempts.
		/// </summary>
		/// <param name="interval"> The retry interval. </param>
		/// <param name="attempts"> The number of repeat attempts. </param>
		public RetryStrategy( int interval, int attempts )
		{
			// The interval must be at least 1; only the private NO_RETRY instance uses 0.
			if ( interval < 1 )
			{
				throw new ArgumentException( "Interval must be positive: " + interval );
			}
			this.Interval = interval;
			// The attempt count must also be at least 1, since 0 is reserved for NO_RETRY.
			if ( attempts < 1 )
			{
				throw new ArgumentException( "Attempts must be positive: " + attempts );
			}
			this.Attempts = attempts;
		}

		/// <summary>
		/// Initialises a new <see cref="RetryStrategy"/> with just an interval.  
		/// Assumes an unlimited number of retries.
		/// </summary>
		/// <param name="interval"> The retry interval. </param>
		public RetryStrategy( int interval )
		{
			if ( interval < 1 )
			{
				throw new ArgumentException( "Interval must be positive: " + interval );
			}
			this.Interval = interval;
			// int.MaxValue stands for an unlimited number of attempts, and ToString reports it
			// that way.
			this.Attempts = int.MaxValue;
		}

		/// <summary>
		/// Initialises a new <see cref="RetryStrategy"/> with interval 0 and 0 attempts.
		/// </summary>
		RetryStrategy()
		{
			this.Interval = 0;
			this.Attempts = 0;
		}

		/// <summary>
		/// Gets the retry interval.
		/// </summary>
		public int Interval { get; }

		/// <summary>
		/// Sets the number the times the system should attempt to reconnect if the connection is lost.  
		/// Values are bounded by a minimum of 1.  
		/// A value of 1 indicates that no attempts will be made to reconnect.
		/// </summary>
		public int Attempts { get; set; }

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Attempts has a public setter, so changing it after the object is stored in a
			// hash-based collection changes its hash code.
			return HashCode.Combine(
				this.Interval.GetHashCode(),
				this.Attempts.GetHashCode() );
		}

		/// <inheritdoc />
		public override bool Equals( object obj )
		{
			if ( this == obj )
			{
				return true;
			}

			var strategy = obj as RetryStrategy;
			return strategy != null
				   && this.Interval == strategy.Interval
				   && this.Attempts == strategy.Attempts;
		}

		/// <inheritdoc />
		public override string ToString()
		{
			// An attempt count of 0 only comes from NO_RETRY, unless the Attempts setter has been
			// used.
			if ( this.Attempts == 0 )
			{
				return "RetryStrategy [No retry]";
			}
			if ( this.Attempts == int.MaxValue )
			{
				return "RetryStrategy [Interval=" + this.Interval + ", Attempts=unlimited]";
			}
			return "RetryStrategy [Interval=" + this.Interval + ", Attempts=" + this.Attempts
			+ "]";
		}
	}
}
