namespace EvteNex.ClientInterface.Common
{
    using DiffusionCore.Exceptions;
    using EvteNex.ClientInterface.Client.Types;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A representation of an int count of the number of sessions unlocked or a list of parser errors encountered.
    /// </summary>
    internal sealed class CountOrParserErrors
    {
        /// <summary>
        /// The number of sessions unlocked.
        /// </summary>
        public int Count { get; }

        /// <summary>
        /// The Parser errors encountered.
        /// </summary>
        public List<IErrorReport> Errors { get; }

        /// <summary>
        /// Create a new instance for a count of the number of sessions unlocked.
        /// </summary>
        /// <param name="count">The number of sessions unlocked</param>
        public CountOrParserErrors(int count) : this(count, new List<IErrorReport>())
        {
        }

        /// <summary>
        /// Create a new instance for a list of errors encountered.
        /// </summary>
        /// <param name="errors">The erros encountered</param>
        public CountOrParserErrors(List<IErrorReport> errors) : this(0, errors)
        {
        }

        /// <summary>
        /// Create a new instance for a count and error list.
        /// </summary>
        /// <param name="numberSent">The number of sessions unlocked</param>
        /// <param name="errors">The erros encountered</param>
        internal CountOrParserErrors(int numberSent, List<IErrorReport> errors)
        {
            Count = numberSent;
            Errors = errors;
        }

        /// <summary>
        /// Get the count or throws an <see cref="InvalidFilterException"/> with the parser errors 
        /// if parser errors are encountered.
        /// </summary>
        /// <returns>The number of sessions unlocked</returns>
        public int GetCountChecked()
        {
            // Errors take precedence: any error report makes this throw, even when Count is
            // non-zero.
            if (Errors.Count > 0)
            {
                throw new InvalidFilterException("Invalid filter", Errors);
            }
            return Count;
        }

        /// <summary>
        /// Returns true if errors were encountered in the response.
        /// </summary>
        /// <returns>true if errors were encountered in the response, false otherwise</returns>
        public bool HasErrors()
        {
            return Errors.Count > 0;
        }

        /// <summary>
        /// Combines both parts to match Equals; Errors must not be null here or in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(
                Count.GetHashCode(),
                HashCode.GetValueHashCode(Errors));
        }

        public override bool Equals(object obj)
        {
            // Reference equality is a short cut; otherwise Count and the errors, in order, must
            // both match.
            if (this == obj) return true;

            // Errors are compared by sequence, so two lists with the same reports in a different
            // order are not equal.
            return obj is CountOrParserErrors other &&
                   Equals(Count, other.Count) &&
                   Errors.SequenceEqual(other.Errors);
        }

        public override string ToString()
        {
            // Example output: "CountOrParserErrors[3, ]" when there are no errors.
            return $"{GetType().Name}[{Count}, {string.Join(", ", Errors)}]";
        }
    }
}
