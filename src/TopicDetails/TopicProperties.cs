using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// A collection that holds stongly-typed topic property values.
    /// </summary>
    internal sealed class TopicProperties
    {
        /// <summary>
        /// An empty <see cref="TopicProperties"/> collection.
        /// </summary>
        public static readonly TopicProperties NONE = new TopicProperties();

        /// <summary>
        /// Returns the property collection.
        /// </summary>
        /// <value>Collection of the <see cref="TopicPropertyKey"/> keys
        /// and their string values.</value>
        public IDictionary<TopicPropertyKey, string> Properties { get; }

        /// <summary>
        /// Create a new TopicProperties collection from the specified raw collection.
        /// </summary>
        ///
        /// <param name="properties">Table of properties.</param>
        public TopicProperties(
            IDictionary<TopicPropertyKey, string> properties)
        {
            Properties = properties ?? throw new System.ArgumentNullException(nameof(properties));
        }

        /// <summary>
        /// Create a new TopicProperties collection.
        /// </summary>
        public TopicProperties()
        {
            Properties = new Dictionary<TopicPropertyKey, string>();
        }

        /// <summary>
        /// Get the property map as a map to string.
        /// </summary>
        ///
        /// <returns>A table mapping from the human-readable property keys to values,
        /// which may be empty but will not be <c>null</c>.</returns>
        public IDictionary<string, string> ToStringMap()
        {
            // Each call builds a new map, so callers may change the result without affecting these
            // properties.
            var result = new Dictionary<string, string>();

            foreach (var property in Properties)
            {
                var name = GetName(property.Key);
                // Keys with no readable name are left out instead of appearing under a numeric
                // name.
                if (name != null)
                {
                    // Add cannot meet a duplicate key because every case of GetName returns a
                    // different name.
                    result.Add(name, property.Value);
                }
            }

            return result;

            // Convert to human-readable name. Returns null for properties that are not exposed.
            string GetName(TopicPropertyKey key)
            {
                // These names must stay the exact reverse of
                // TopicPropertiesBuilder.SetProperty(string, string), or properties will not
                // survive a string map round trip.
                switch(key)
                {
                    case TopicPropertyKey.PUBLISH_VALUES_ONLY:
                        return "PUBLISH_VALUES_ONLY";
                    case TopicPropertyKey.VALIDATE_VALUES:
                        return "VALIDATE_VALUES";
                    case TopicPropertyKey.TIME_SERIES_EVENT_VALUE_TYPE:
                        return "TIME_SERIES_EVENT_VALUE_TYPE";
                    case TopicPropertyKey.TIME_SERIES_RETAINED_RANGE:
                        return "TIME_SERIES_RETAINED_RANGE";
                    case TopicPropertyKey.TIME_SERIES_SUBSCRIPTION_RANGE:
                        return "TIME_SERIES_SUBSCRIPTION_RANGE";
                    case TopicPropertyKey.SCHEMA:
                        return "SCHEMA";
                    case TopicPropertyKey.DONT_RETAIN_VALUE:
                        return "DONT_RETAIN_VALUE";
                    case TopicPropertyKey.PERSISTENT:
                        return "PERSISTENT";
                    case TopicPropertyKey.REMOVAL:
                        return "REMOVAL";
                    case TopicPropertyKey._CREATOR:
                        return "_CREATOR";
                    case TopicPropertyKey.CONFLATION:
                        return "CONFLATION";
                    case TopicPropertyKey.OWNER:
                        return "OWNER";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Value-returning method to test for equality.
        /// </summary>
        /// <remarks>
        /// Overridden to ensure that two TopicProperties instances are treated as being
        /// value-equal and can therefore be used as keys.
        /// </remarks>
        ///
        /// <param name="obj">Object to test for equality.</param>
        ///
        /// <returns>True if this instance equals obj, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // Only another TopicProperties can be equal; a plain dictionary holding the same
            // entries is not.
            if (!(obj is TopicProperties o))
            {
                return false;
            }

            // Test the number of entries before testing equality to fail early
            // in the cases of true == false, and false == true, when true contains
            // everything that false does, plus one or more additional entries
            // (or vice versa).
            return Properties.Count == o.Properties.Count &&
                !Properties
                    .Except(o.Properties)
                    .Any();
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Must depend only on the entries, not their order, so that it agrees with the
            // order-free equality above.
            return HashCode.GetKeyValueHashCode(Properties);
        }


        public override string ToString()
        {
            // Sorted by key so that equal collections give the same text whatever order the
            // dictionary enumerates in.
            return string.Join(", ",
                Properties
                    .OrderBy(x => x.Key)
                    .Select(x => $"{x.Key}={x.Value}"));
        }
    }
}
