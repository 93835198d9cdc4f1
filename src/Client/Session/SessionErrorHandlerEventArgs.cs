using System;

namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>
	/// An implementation of the DiffusionErrorHandler which
	/// holds Session Error Information.
	/// </summary>
	public sealed class SessionErrorHandlerEventArgs
		: EventArgs
	{
		/// <summary>
		/// The session error.
		/// </summary>
		public ISessionError Error { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="SessionErrorHandlerEventArgs"/> class.
		/// </summary>
		/// <param name="error">
		/// The session error.
		/// </param>
		internal SessionErrorHandlerEventArgs(
			ISessionError error )
		{
			// The error is stored without a null check.
			Error = error;
		}
	}
}
