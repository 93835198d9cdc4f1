namespace EvteNex.ClientInterface.Data.Record
{
    /// <summary>
    /// The kinds of change listed by a record V2 delta.
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// A field value changed.
        /// </summary>
        FIELD_CHANGED,

        /// <summary>
        /// Occurrences of a variable field were added.
        /// </summary>
        FIELDS_ADDED,

        /// <summary>
        /// Occurrences of a variable field were removed.
        /// </summary>
        FIELDS_REMOVED,

        /// <summary>
        /// Occurrences of a variable record were added.
        /// </summary>
        RECORDS_ADDED,

        /// <summary>
        /// Occurrences of a variable record were removed.
        /// </summary>
        RECORDS_REMOVED
    }
}
