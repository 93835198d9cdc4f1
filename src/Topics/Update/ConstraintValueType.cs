namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// The type of the value a value constraint compares against, sent as one byte after the
    /// operator.
    /// </summary>
    /// <remarks>
    /// INT64, DOUBLE and STRING are found by upper-casing the name of the data type of the value,
    /// so their names must stay equal to those data type names. Values start at 1, so
    /// default(ConstraintValueType) matches no member, as for
    /// <see cref="Client.Features.UpdateConstraintOperator"/>.
    /// </remarks>
    internal enum ConstraintValueType
    {
        /// <summary>
        /// The raw bytes of the value; every IS comparison uses this type.
        /// </summary>
        BINARY = 1,

        /// <summary>
        /// A JSON null, for a partial JSON condition with a null value.
        /// </summary>
        NULL = 2,

        /// <summary>
        /// A boolean, for a partial JSON condition.
        /// </summary>
        BOOLEAN = 3,

        /// <summary>
        /// A 64-bit integer: the int64 data type.
        /// </summary>
        INT64 = 4,

        /// <summary>
        /// A double: the double data type.
        /// </summary>
        DOUBLE = 5,

        /// <summary>
        /// A string: the string data type.
        /// </summary>
        STRING = 6
    }
}
