using System;
using System.IO;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Utils;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Client.Security.Common
{
	/// <summary>
	/// A serializer for the <see cref="ErrorReportList"/>.
	/// </summary>
	internal sealed class
		ErrorReportListSerializer
		: AbstractSerializer<ErrorReportList>
	{
		private readonly ErrorReportSerializer errorReportSerializer;

		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorReportListSerializer" /> class.
		/// </summary>
		/// <param name="errorReportSerializer">
		/// The serializer for handling the individual errors which make up the list.
		/// </param>
		public ErrorReportListSerializer( ErrorReportSerializer errorReportSerializer )
		{
			this.errorReportSerializer = errorReportSerializer ?? throw new ArgumentNullException( nameof( errorReportSerializer ) );
		}

		/// <inheritdoc />
		public override void Write( Stream output, ErrorReportList value )
		{
			// A null value throws when Errors is read, because it is not checked for null.
			this.WriteReadonlyCollection( output, this.errorReportSerializer, value.Errors );
		}

		/// <inheritdoc />
		protected override ErrorReportList ReadUnchecked( Stream input )
		{
			// Reading must use the same collection layout that WriteReadonlyCollection produces.
			return new ErrorReportList( this.ReadCollection( input, this.errorReportSerializer ) );
		}
	}
}
