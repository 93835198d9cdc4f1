namespace EvteNex.ClientInterface.Data.Record
{
    /// <summary>
    /// One change listed by a record V2 delta.
    /// </summary>
    public interface IChange
    {
        /// <summary>
        /// Gets the kind of change.
        /// </summary>
        ChangeType Type { get; }

        /// <summary>
        /// Gets the name of the record.
        /// </summary>
        string RecordName { get; }

        /// <summary>
        /// Gets the occurrence of the record: for records added or removed, the first one.
        /// </summary>
        int RecordIndex { get; }

        /// <summary>
        /// Gets the name of the field, empty for records added or removed.
        /// </summary>
        string FieldName { get; }

        /// <summary>
        /// Gets the occurrence of the field: for fields added or removed, the first one.
        /// </summary>
        int FieldIndex { get; }

        /// <summary>
        /// Gets the key of the change's position, such as <c>R(2).F(0)</c>, or <c>R(2)</c> for
        /// records added or removed.
        /// </summary>
        string Key { get; }
    }
}
