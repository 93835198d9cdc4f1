namespace EvteNex.ClientInterface.Client.Security.Common
{
    using EvteNex.ClientInterface.Client.Types;
    using EvteNex.ClientInterface.Extensions;

    /// <summary>
    /// Utility class describing an error report
    /// </summary>
    internal class ErrorReport : IErrorReport
    {
        public string Message { get; private set; }
        public int Line { get; private set; }
        public int Column { get; private set; }

        public ErrorReport(string message, int line, int column)
        {
            // Message may be null; equality and hashing both treat a null message as a valid
            // value.
            Message = message;
            Line = line;
            Column = column;
        }


        /// <summary>
        /// Reports with no position use line 0 and column 0, so they compare equal to an explicit
        /// (message, 0, 0).
        /// </summary>
        public ErrorReport(string message) : this(message, 0, 0)
        {
        }


        /// <summary>
        /// Compares two instances of this class for equality by comparing each of their variable(s).
        /// -Message
        /// -Line
        /// -Column
        /// </summary>
        /// <param name="other">Instance to check for equality with this ErrorReport</param>
        /// <returns>True if other and this ErrorReport share equality otherwise false.</returns>
        protected bool Equals(ErrorReport other)
        {
            return string.Equals(this.Message, other.Message)     // Message either both null or equal
                && this.Line == other.Line                   // Line the same
                && this.Column == other.Column;              // Column the same
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so a subclass instance never equals a plain
            // ErrorReport, which keeps Equals symmetric.
            return obj.GetType() == typeof (ErrorReport) && Equals((ErrorReport) obj);
        }

        public override int GetHashCode()
        {
            // A null message hashes as 0, which matches Equals treating two null messages as
            // equal.
            return HashCode.Combine(new[] { Message?.GetHashCode() ?? 0, Line.GetHashCode(), Column.GetHashCode() });
        }

        public override string ToString()
        {
            return $"{Message} at [{Line}:{Column}]";
        }
    }
}
