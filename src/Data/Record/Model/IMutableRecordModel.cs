namespace EvteNex.ClientInterface.Data.Record.Model
{
    /// <summary>
    /// A record model that can be changed within the limits of its schema. Values are stored in
    /// the normalized form of their field type.
    /// </summary>
    public interface IMutableRecordModel : IRecordModel
    {
        /// <summary>
        /// Sets a field value.
        /// </summary>
        /// <param name="recordName">The record name.</param>
        /// <param name="recordIndex">The occurrence of the record.</param>
        /// <param name="fieldName">The field name.</param>
        /// <param name="fieldIndex">The occurrence of the field.</param>
        /// <param name="value">The value.</param>
        /// <returns>This model.</returns>
        IMutableRecordModel Set(string recordName, int recordIndex, string fieldName, int fieldIndex, string value);

        /// <summary>
        /// Sets a field value by key.
        /// </summary>
        /// <param name="key">The key of the field.</param>
        /// <param name="value">The value.</param>
        /// <returns>This model.</returns>
        IMutableRecordModel Set(string key, string value);

        /// <summary>
        /// Adds occurrences of the variable last field of an occurrence of a record.
        /// </summary>
        /// <param name="recordName">The record name.</param>
        /// <param name="recordIndex">The occurrence of the record.</param>
        /// <param name="values">The values to add.</param>
        /// <returns>This model.</returns>
        IMutableRecordModel Add(string recordName, int recordIndex, params string[] values);

        /// <summary>
        /// Adds occurrences of the variable last field of the last occurrence of the last record.
        /// </summary>
        /// <param name="values">The values to add.</param>
        /// <returns>This model.</returns>
        IMutableRecordModel Add(params string[] values);

        /// <summary>
        /// Adds an occurrence of the variable last record.
        /// </summary>
        /// <returns>This model.</returns>
        IMutableRecordModel AddRecord();

        /// <summary>
        /// Removes an occurrence of the variable last record.
        /// </summary>
        /// <param name="index">The occurrence to remove.</param>
        /// <returns>This model.</returns>
        IMutableRecordModel RemoveRecord(int index);

        /// <summary>
        /// Removes an occurrence of the variable last field of an occurrence of a record.
        /// </summary>
        /// <param name="recordName">The record name.</param>
        /// <param name="recordIndex">The occurrence of the record.</param>
        /// <param name="fieldIndex">The occurrence of the field to remove.</param>
        /// <returns>This model.</returns>
        IMutableRecordModel RemoveField(string recordName, int recordIndex, int fieldIndex);

        /// <summary>
        /// Removes the occurrences of the variable last record beyond its minimum.
        /// </summary>
        /// <returns>This model.</returns>
        IMutableRecordModel ClearVariableRecords();

        /// <summary>
        /// Removes the occurrences of the variable last field of an occurrence of a record beyond
        /// its minimum.
        /// </summary>
        /// <param name="recordName">The record name.</param>
        /// <param name="recordIndex">The occurrence of the record.</param>
        /// <returns>This model.</returns>
        IMutableRecordModel ClearVariableFields(string recordName, int recordIndex);
    }
}
