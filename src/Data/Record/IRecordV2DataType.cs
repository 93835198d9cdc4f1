using EvteNex.ClientInterface.Data.Record.Schema;

namespace EvteNex.ClientInterface.Data.Record
{
    /// <summary>
    /// The record V2 data type.
    /// </summary>
    public interface IRecordV2DataType : IDataType<IRecordV2>
    {
        /// <summary>
        /// Parses a schema from its JSON form.
        /// </summary>
        /// <param name="json">The schema as JSON text.</param>
        /// <returns>The schema.</returns>
        /// <exception cref="SchemaParseException"><paramref name="json"/> is not a valid schema.</exception>
        ISchema ParseSchema(string json);

        /// <summary>
        /// Creates a schema builder.
        /// </summary>
        /// <returns>A new schema builder.</returns>
        ISchemaBuilder CreateSchemaBuilder();

        /// <summary>
        /// Creates a value builder.
        /// </summary>
        /// <returns>A new value builder.</returns>
        IRecordV2Builder CreateValueBuilder();

        /// <summary>
        /// Returns a data type that validates values against a schema.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <returns>The data type.</returns>
        IRecordV2DataType WithSchema(ISchema schema);

        /// <summary>
        /// Gets the binary delta type of record V2 values.
        /// </summary>
        IDeltaType<IRecordV2, IBinaryDelta> BinaryDeltaType { get; }
    }
}
