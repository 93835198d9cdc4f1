using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Represents a request to the server to change the session-properties filter-specific properties for a given <see cref="Session.SessionId"/>
    /// </summary>
    internal sealed class SetSessionPropertiesFilterRequest
    {
        /// <summary>
        /// Gets the filter of the dictionary of filter-specific properties.
        /// </summary>
        public string Filter { get; }

        /// <summary>
        /// Gets the dictionary of filter-specific session properties to set.
        /// </summary>
        public IReadOnlyDictionary<string, string> OverwriteProperties { get; }

        /// <summary>
        /// Gets the collection of filter-specific property keys to remove from the session.
        /// </summary>
        public IReadOnlyList<string> RemoveProperties { get; }

        /// <summary>
        /// Holds the references it is given without copying them. Equality, hashing and ToString
        /// all dereference Filter and both collections, so none of them may be null.
        /// </summary>
        public SetSessionPropertiesFilterRequest(string filter, IReadOnlyDictionary<string, string> overwriteProperties, IReadOnlyList<string> removeProperties)
        {
            this.Filter = filter;
            this.OverwriteProperties = overwriteProperties;
            this.RemoveProperties = removeProperties;
        }

        public override int GetHashCode()
        {
            // The overwrite map is hashed by its key/value pairs and the remove list by its
            // values, matching what Equals compares.
            return HashCode.Combine(
                this.Filter.GetHashCode(),
                HashCode.GetKeyValueHashCode(this.OverwriteProperties),
                HashCode.GetValueHashCode(this.RemoveProperties)
                                   );
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var that = obj as SetSessionPropertiesFilterRequest;
            // The maps are compared as sets of pairs: equal counts plus no pair in this map
            // missing from the other. Insertion order therefore does not matter. The remove list
            // is compared in order.
            return that != null
                   && this.Filter.Equals(that.Filter)
                   && this.OverwriteProperties.Count == that.OverwriteProperties.Count
                   && !this.OverwriteProperties.Except(that.OverwriteProperties).Any()
                   && this.RemoveProperties.SequenceEqual(that.RemoveProperties);
        }

        public override string ToString()
        {
            return $"{nameof(SetSessionPropertiesFilterRequest)}[{this.Filter}, {this.OverwriteProperties.ToElementString()}, {this.RemoveProperties.ToElementString()}]";
        }
    }
}
