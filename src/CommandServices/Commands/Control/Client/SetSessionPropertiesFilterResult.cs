using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Represents the result of a request to change the session-properties filter-specific properties.
    /// </summary>
    internal sealed class SetSessionPropertiesFilterResult
    {
        /// <summary>
        /// The number of session that have been updated by the filter.
        /// </summary>
        public int SessionChangedCount { get; }

        /// <summary>
        /// The errors reported for the request.
        /// </summary>
        public IReadOnlyList<IErrorReport> Errors { get; }

        public SetSessionPropertiesFilterResult(int sessionChangedCount, IReadOnlyList<IErrorReport> errors)
        {
            this.SessionChangedCount = sessionChangedCount;
            // A null error list is rejected here, because Equals, GetHashCode and ToString all
            // enumerate it.
            this.Errors = errors ?? throw new ArgumentNullException(nameof(errors));
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var that = obj as SetSessionPropertiesFilterResult;

            // The error list is compared in order, and each report is compared with its own
            // Equals.
            return that != null
                   && this.SessionChangedCount == that.SessionChangedCount
                   && this.Errors.SequenceEqual(that.Errors);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                this.SessionChangedCount.GetHashCode(),
                HashCode.GetValueHashCode(this.Errors)
                                   );
        }

        public override string ToString()
        {
            // For example, this prints "SessionChangedCount=3, Errors=[]" when no errors were
            // reported.
            return $"SessionChangedCount={this.SessionChangedCount}, Errors=[{string.Join(", ", this.Errors)}]";
        }
    }
}
