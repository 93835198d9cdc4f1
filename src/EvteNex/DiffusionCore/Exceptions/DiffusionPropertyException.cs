#region

using System;
using EvteNex.DiffusionCore.Exceptions;

#endregion

namespace EvteNex.DiffusionCore.Exceptions
{
	/// <summary>
	/// Exception raised when attempts are made to access a property when the underlying connection is unable to 
	/// provide it's value. For instance, attempting to read the ClientId property when the current connection
	/// state is other then CONNECTED (as the clientId is only assigned by the server on successful connection).
	/// </summary>
	[Obsolete("Since 6.0. This exception will be replaced by a more specific exception. It will be removed at a later version of the product. Use the exception types defined in the API documentation instead.", false)]
	public class DiffusionPropertyException : DiffusionAPIException
	{
		/// <summary>
		/// Constructs the exception.
		/// </summary>
		/// <param name="message">Message describing why this exception has occurred</param>
		public DiffusionPropertyException(string message) : base(message)
		{
		}

		/// <summary>
		/// Constructs the exception with an inner exception
		/// </summary>
		/// <param name="message">Message describing cause</param>
		/// <param name="ex">The inner exception</param>
		public DiffusionPropertyException(string message, Exception ex) : base(message, ex)
		{
		}
	}
}
