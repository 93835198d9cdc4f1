namespace EvteNex.ClientInterface.Data.Record.Model
{
    /// <summary>
    /// A view of a record V2 value that reads its fields by the names of a schema.
    /// </summary>
    /// <remarks>
    /// A key names a field as <c>record(i).field(j)</c>; an occurrence index left out is 0, and a
    /// key with no record part names a field of the first record.
    /// </remarks>
    public interface IRecordModel
    {
        /// <summary>
        /// Returns the model's content as a value.
        /// </summary>
        /// <returns>The value.</returns>
        IRecordV2 AsValue();

        /// <summary>
        /// Gets a field value.
        /// </summary>
        /// <param name="recordName">The record name.</param>
        /// <param name="recordIndex">The occurrence of the record.</param>
        /// <param name="fieldName">The field name.</param>
        /// <param name="fieldIndex">The occurrence of the field.</param>
        /// <returns>The field value.</returns>
        string Get(string recordName, int recordIndex, string fieldName, int fieldIndex);

        /// <summary>
        /// Gets a field value by key.
        /// </summary>
        /// <param name="key">The key of the field.</param>
        /// <returns>The field value.</returns>
        string Get(string key);

        /// <summary>
        /// Gets the number of occurrences of a record.
        /// </summary>
        /// <param name="recordName">The record name.</param>
        /// <returns>The number of occurrences.</returns>
        int RecordCount(string recordName);

        /// <summary>
        /// Gets the number of occurrences of a field in an occurrence of a record.
        /// </summary>
        /// <param name="recordName">The record name.</param>
        /// <param name="recordIndex">The occurrence of the record.</param>
        /// <param name="fieldName">The field name.</param>
        /// <returns>The number of occurrences.</returns>
        int FieldCount(string recordName, int recordIndex, string fieldName);
    }
}
