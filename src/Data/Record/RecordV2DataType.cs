/*
 * Adapts the record V2 value type to the generic data-type framework. The base constructor gets an
 * id, a cast to RecordV2 that yields null for other IRecordV2 implementations, an identity
 * conversion back, and a factory that builds RecordV2 from a byte slice. Validate rejects null and
 * then runs a per-instance validation action. With the parameterless constructor that action does
 * nothing, while WithSchema returns a new instance whose action calls AsValidatedModel with the
 * schema. Schema parsing and the builder factories create a fresh object on each call.
 */
using EvteNex.ClientInterface.Data.Record.Schema;
using EvteNex.ClientInterface.Data.Record.Model;
using System;

namespace EvteNex.ClientInterface.Data.Record
{
	/// <summary>
	/// Data Type for Record V2 data type.
	/// </summary>
	/// <since>5.10</since>
	internal sealed class RecordV2DataType : DataType<IRecordV2, RecordV2>, IRecordV2DataType
	{
		/// <summary>
		/// Custom validation.
		/// </summary>
		private readonly Action<IRecordV2> validation;

		/// <summary>
		/// The default action is empty, so only the null check in Validate rejects anything.
		/// </summary>
		public RecordV2DataType(): this(x => { })
		{
		}

		public RecordV2DataType(Action<IRecordV2> validation): base(
			/* id= */
			"record_v2",
			/* toTypeSubclass= */
			x => x as RecordV2,
			/* fromTypeSubclass= */
			x => x,
			/* bytes converter= */
			(a, o, l) => new RecordV2(a, o, l),
			/* binary delta type= */
			RecordV2.BinaryDeltaType,
			null
		)
		{
			this.validation = validation;
		}

		public override void Validate(IRecordV2 value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}
			// For instances made by WithSchema this runs AsValidatedModel, and any exception it
			// throws leaves Validate unchanged.
			validation(value);
		}

		public EvteNex.ClientInterface.Data.Record.Schema.ISchema ParseSchema(string json)
		{
			return new SchemaParser().Parse(json);
		}

		public EvteNex.ClientInterface.Data.Record.Schema.ISchemaBuilder CreateSchemaBuilder()
		{
			return new SchemaBuilder();
		}


		public IRecordV2Builder CreateValueBuilder()
		{
			return new RecordV2Builder();
		}

        public IRecordV2DataType WithSchema(EvteNex.ClientInterface.Data.Record.Schema.ISchema schema)
        {
			// This instance is left untouched; the schema check applies only to values validated
			// through the returned data type.
			return new RecordV2DataType(x => x.AsValidatedModel(schema));
        }

        /// <summary>
        /// Exposes the class's BinaryDeltaType through the IRecordV2DataType interface.
        /// </summary>
        IDeltaType<IRecordV2, IBinaryDelta> IRecordV2DataType.BinaryDeltaType => BinaryDeltaType;
	}
}
