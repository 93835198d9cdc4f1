using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Security.Common
{
	/// <summary>
	/// A collection of errors returned from the Diffusion server for some functions which return multiple errors.
	/// </summary>
	internal class ErrorReportList
	{
		/// <summary>
		/// A SUCCESS result containing no error.
		/// </summary>
		public static ErrorReportList SUCCESS => new ErrorReportList( new List<IErrorReport>() );

		/// <summary>
		/// A <see cref="IReadOnlyCollection{T}"/> of errors that were raised as a result of when calling one of the functions
		/// on a Diffusion tree which alter the contents of a Diffusion topic, update it with a new value for example.
		/// </summary>
		public IReadOnlyCollection<IErrorReport> Errors { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorReportList" /> class.
		/// </summary>
		/// <param name="errors">The errors.</param>
		public ErrorReportList( IReadOnlyCollection<IErrorReport> errors )
		{
			// The collection is stored without copying, so a caller that changes its source list
			// also changes this object.
			this.Errors = errors;
		}

		/// <inheritdoc />
		public override bool Equals( object obj )
		{
			if ( this == obj )
			{
				return true;
			}

			var list = obj as ErrorReportList;
			// Equality is order-sensitive, so the same reports in a different order are not equal.
			return list != null
					&& this.Errors.SequenceEqual( list.Errors );
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return HashCode.GetValueHashCode( this.Errors );
		}

		/// <inheritdoc />
		public override string ToString()
		{
			// An empty list produces an empty string.
			return string.Join( ", ", this.Errors.Select( x => x.ToString() ) );
		}
	}
}
