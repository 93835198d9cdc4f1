using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>
	/// An exception that holds an <see cref="IReadOnlyCollection{T}"/> of <see cref="IErrorReport"/> which can
	/// be returned from a function that attempted to alter the contents of a Diffusion™ tree.
	/// </summary>
	/// <seealso cref="SessionException" />
	public class ErrorReportsException
		: SessionException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorReportsException" /> class.
		/// </summary>
		/// <param name="message">
		/// The message which describes the error.
		/// </param>
		/// <param name="reports">
		/// The reports which describes all the errors.
		/// </param>
		public ErrorReportsException( string message, IReadOnlyCollection<IErrorReport> reports )
			: base( message + ": " + reports.ToArray().ToElementString() )
		{
			// The reports are stored as given. The base constructor has already dereferenced them,
			// so null throws before this line runs.
			this.Reports = reports;
		}

		/// <summary>
		/// A collection of <see cref="IErrorReport"/> which describes the reason for the failed exception.
		/// </summary>
		public IReadOnlyCollection<IErrorReport> Reports { get; private set; }
	}
}
