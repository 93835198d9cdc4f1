namespace EvteNex.ClientInterface.IO.JSON
{
    /// <summary>
    /// The kinds of token that <see cref="JSONReader"/> reads from JSON text.
    /// </summary>
    public enum JSONToken
    {
        /// <summary>
        /// The start of an object.
        /// </summary>
        OBJECT_START,

        /// <summary>
        /// The end of an object.
        /// </summary>
        OBJECT_END,

        /// <summary>
        /// The start of an array.
        /// </summary>
        ARRAY_START,

        /// <summary>
        /// The end of an array.
        /// </summary>
        ARRAY_END,

        /// <summary>
        /// The name of an object field.
        /// </summary>
        FIELD_NAME,

        /// <summary>
        /// A string value.
        /// </summary>
        STRING,

        /// <summary>
        /// A number without fraction or exponent.
        /// </summary>
        INTEGER,

        /// <summary>
        /// A number with a fraction or exponent.
        /// </summary>
        DECIMAL,

        /// <summary>
        /// The value <c>true</c>.
        /// </summary>
        VALUE_TRUE,

        /// <summary>
        /// The value <c>false</c>.
        /// </summary>
        VALUE_FALSE,

        /// <summary>
        /// The value <c>null</c>.
        /// </summary>
        VALUE_NULL
    }
}
