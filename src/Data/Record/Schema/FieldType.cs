namespace EvteNex.ClientInterface.Data.Record.Schema
{
    /// <summary>
    /// The types of schema fields. The names are those of a schema's JSON form.
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Any text.
        /// </summary>
        STRING,

        /// <summary>
        /// A 32-bit integer.
        /// </summary>
        INTEGER,

        /// <summary>
        /// A decimal number with a fixed number of decimal places (the field's scale).
        /// </summary>
        DECIMAL
    }
}
