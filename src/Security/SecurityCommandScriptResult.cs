using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// The result of executing a script. This can contain
    /// messages or errors.
    /// </summary>
    internal class SecurityCommandScriptResult
    {
        /// <summary>
        /// Errors that occurred during execution of the script.
        /// </summary>
        public IReadOnlyCollection<IErrorReport> Errors { get; }

        /// <summary>
        /// An empty collection means the script ran without errors; null is not allowed.
        /// </summary>
        public SecurityCommandScriptResult(IReadOnlyCollection<IErrorReport> errors)
        {
            Errors = errors ?? throw new ArgumentNullException(nameof(errors));
        }

        /// <summary>
        /// Results are equal only when they hold equal error reports in the same order.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return obj is SecurityCommandScriptResult result && Errors.SequenceEqual(result.Errors);
        }

        public override int GetHashCode()
        {
            return HashCode.GetValueHashCode(Errors);
        }

        /// <summary>
        /// Gives an empty string when there are no errors.
        /// </summary>
        public override string ToString()
        {
            return string.Join(", ", Errors.Select(x => x.ToString()));
        }
    }
}
