namespace EvteNex.ClientInterface.Data.Record.Schema
{
    using System;

    /// <summary>
    /// The schema could not be parsed
    /// </summary>
    public sealed class SchemaParseException : Exception
    {
        public SchemaParseException()
        {
        }

        public SchemaParseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying error as InnerException, so the cause of the parse failure stays
        /// available to callers.
        /// </summary>
        public SchemaParseException(string message, Exception baseException)
            : base(message, baseException)
        {
        }
    }

    /// <summary>
    /// The value contained within the record did not fit the schema
    /// </summary>
    public sealed class SchemaViolationException : Exception
    {
        public SchemaViolationException()
        {
        }

        public SchemaViolationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing error as InnerException alongside the violation message.
        /// </summary>
        public SchemaViolationException(string message, Exception baseException)
            : base(message, baseException)
        {
        }
    }
}
