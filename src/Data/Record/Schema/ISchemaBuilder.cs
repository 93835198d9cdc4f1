namespace EvteNex.ClientInterface.Data.Record.Schema
{
    /// <summary>
    /// Builds a schema: each record is declared, then its fields. Only the last record, and only
    /// the last field of a record, may have a varying number of occurrences.
    /// </summary>
    public interface ISchemaBuilder
    {
        /// <summary>
        /// Starts a record that occurs once.
        /// </summary>
        /// <param name="name">The record name.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder Record(string name);

        /// <summary>
        /// Starts a record that occurs a fixed number of times.
        /// </summary>
        /// <param name="name">The record name.</param>
        /// <param name="occurs">The number of occurrences, at least 1.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder Record(string name, int occurs);

        /// <summary>
        /// Starts a record that occurs a varying number of times.
        /// </summary>
        /// <param name="name">The record name.</param>
        /// <param name="min">The minimum number of occurrences.</param>
        /// <param name="max">The maximum number of occurrences, -1 for no limit.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder Record(string name, int min, int max);

        /// <summary>
        /// Adds a string field that occurs once to the current record.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder String(string name);

        /// <summary>
        /// Adds a string field that occurs a fixed number of times to the current record.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="occurs">The number of occurrences, at least 1.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder String(string name, int occurs);

        /// <summary>
        /// Adds a string field that occurs a varying number of times to the current record.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="min">The minimum number of occurrences.</param>
        /// <param name="max">The maximum number of occurrences, -1 for no limit.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder String(string name, int min, int max);

        /// <summary>
        /// Adds an integer field that occurs once to the current record.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder Integer(string name);

        /// <summary>
        /// Adds an integer field that occurs a fixed number of times to the current record.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="occurs">The number of occurrences, at least 1.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder Integer(string name, int occurs);

        /// <summary>
        /// Adds an integer field that occurs a varying number of times to the current record.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="min">The minimum number of occurrences.</param>
        /// <param name="max">The maximum number of occurrences, -1 for no limit.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder Integer(string name, int min, int max);

        /// <summary>
        /// Adds a decimal field that occurs once to the current record.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="scale">The number of decimal places, at least 1.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder Decimal(string name, int scale);

        /// <summary>
        /// Adds a decimal field that occurs a fixed number of times to the current record.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="scale">The number of decimal places, at least 1.</param>
        /// <param name="occurs">The number of occurrences, at least 1.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder Decimal(string name, int scale, int occurs);

        /// <summary>
        /// Adds a decimal field that occurs a varying number of times to the current record.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="scale">The number of decimal places, at least 1.</param>
        /// <param name="min">The minimum number of occurrences.</param>
        /// <param name="max">The maximum number of occurrences, -1 for no limit.</param>
        /// <returns>This builder.</returns>
        ISchemaBuilder Decimal(string name, int scale, int min, int max);

        /// <summary>
        /// Builds the schema.
        /// </summary>
        /// <returns>The schema.</returns>
        /// <exception cref="SchemaViolationException">No record was declared, or the last record
        /// has no fields.</exception>
        ISchema Build();
    }
}
