using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
    /// <summary>
    /// Collects property values by key. A null value removes the key rather than storing null.
    /// </summary>
    internal sealed class TopicPropertiesBuilder
    {
        public IDictionary<TopicPropertyKey, string> Properties => properties;

        private readonly IDictionary<TopicPropertyKey, string> properties =
            new Dictionary<TopicPropertyKey, string>();

        /// <summary>
        /// Constructs an empty builder.
        /// </summary>
        public TopicPropertiesBuilder()
        {
        }

        /// <summary>
        /// Constructs a builder containing the given values.
        /// </summary>
        /// <param name="values">
        /// A map of topic property names to values.
        /// </param>
        /// A value of <c>null</c> is allowed, indicating that no properties should be added to the new builder.
        public TopicPropertiesBuilder(IDictionary<string, string> values)
        {
            // A null map yields an empty builder. Any name that is not a TopicPropertyKey member
            // throws through SetProperty.
            if (values != null)
            {
                foreach (var entry in values)
                {
                    SetProperty(entry.Key, entry.Value);
                }   
            }
        }
        
        /// <summary>
        /// Sets the value of the specified property name.
        /// </summary>
        /// <param name="name">
        /// The property name.
        /// </param>
        /// <param name="value">
        /// The new value &ndash; if <c>null</c> the the property is removed from the builder.
        /// </param>
        /// <returns> A reference to this builder. </returns>
        public TopicPropertiesBuilder SetProperty(string name, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            // Enum.TryParse is case-sensitive here, and it also accepts numeric strings, which map
            // to that underlying value.
            if (!System.Enum.TryParse(name, out TopicPropertyKey key))
            {
                throw new InvalidOperationException($"Name {name} not supported");
            }
            SetProperty(key, value);
            return this;
        }
        
        /// <summary>
        /// Sets the value of the specified property.
        /// </summary>
        /// <param name="key">The property key.</param>
        /// <param name="value">The new value &ndash; if <c>null</c> the property is removed from the builder.</param>
        /// <returns> A reference to this builder. </returns>
        public TopicPropertiesBuilder SetProperty(TopicPropertyKey key, string value)
        {
            if (value == null)
            {
                properties.Remove(key);
            }
            else
            {
                properties[key] = value;    
            }
            
            return this;
        }

        /// <summary>
        /// Builds a new <see cref="TopicProperties"/> instance from this builder's current state.
        /// </summary>
        /// <returns>A new instance.</returns>
        public TopicProperties Build()
        {
            // The built instance shares this builder's dictionary, so later SetProperty calls
            // change properties that were already built.
            return new TopicProperties(properties);
        }
    }
}
