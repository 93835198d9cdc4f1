using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Represents a report on the requested properties
    /// </summary>
    internal sealed class SetSessionPropertiesResult
    {
        /// <summary>
        /// Gets the properties whose values have been changed during the request.
        /// </summary>
        public IReadOnlyDictionary<string, string> ChangeProperties { get; }

        /// <summary>
        /// Gets the properties have not been found during the request.
        /// </summary>
        public IReadOnlyList<string> NewProperties { get; }

        /// <summary>
        /// Generates a new dictionary containing both the updated and new properties.
        /// </summary>
        public Dictionary<string, string> AllProperties
        {
            get
            {
                // The dictionary is presized to the combined count. Add throws if a key appears in
                // both ChangeProperties and NewProperties, or appears twice in NewProperties.
                var result = new Dictionary<string, string>(ChangeProperties.Count + NewProperties.Count);

                foreach (var updated in ChangeProperties)
                {
                    result.Add(updated.Key, updated.Value);
                }

                foreach (var added in NewProperties)
                {
                    // Keys listed in NewProperties are added with a null value. For example, a
                    // changed entry {a: "x"} and a new key "b" give {a: "x", b: null}.
                    result.Add(added, null);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="SetSessionPropertiesResult" />
        /// </summary>
        /// <param name="changeProperties">The changed properties.</param>
        /// <param name="newProperties">The new property keys.</param>
        public SetSessionPropertiesResult(IReadOnlyDictionary<string, string> changeProperties, IReadOnlyList<string> newProperties)
        {
            this.ChangeProperties = changeProperties;
            this.NewProperties = newProperties;
        }

        /// <summary>
        /// Creates a new instance of <see cref="SetSessionPropertiesResult" />
        /// </summary>
        /// <param name="properties">The changed properties.</param>
        /// <param name="newProperties">The new property keys.</param>
        /// <returns>The new result.</returns>
        public static SetSessionPropertiesResult CreateResult(ReadOnlyDictionary<string, string> properties, ReadOnlyCollection<string> newProperties)
        {
            // This factory takes concrete read-only types, but it builds the same result as the
            // constructor.
            return new SetSessionPropertiesResult(properties, newProperties);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                HashCode.GetKeyValueHashCode(this.ChangeProperties), 
                HashCode.GetValueHashCode(this.NewProperties)
                                   );
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var that = obj as SetSessionPropertiesResult;
            // ChangeProperties is compared as a set of pairs, so the order does not matter.
            // NewProperties is compared in order.
            return that != null && this.ChangeProperties.Count == that.ChangeProperties.Count
                                && !this.ChangeProperties.Except(that.ChangeProperties).Any()
                                && this.NewProperties.SequenceEqual(that.NewProperties);
        }

        public override string ToString()
        {
            var result = new StringBuilder(200);
            result.Append(nameof(SetSessionPropertiesResult)).Append(" : ");
            result.Append(this.ChangeProperties.ToElementString()).Append(" : ");
            result.Append(this.NewProperties.ToElementString());
            return result.ToString();
        }
    }
}
