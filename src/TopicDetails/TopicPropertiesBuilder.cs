using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// Builder for creating <see cref="TopicProperties"/> instances with
    /// given properties.
    /// </summary>
    /// <remarks>
    /// This serves to avoid a TopicProperties constructor with
    /// two consecutive string values that could easily be passed the wrong way round.
    /// <para>
    /// Initial information about a topic will typically be encoded as a set of Properties
    /// that describe every aspect of the topic. This builder makes it easy
    /// to create Properties based on initial inforation and then overrride the settings
    /// in a strongly-typed and future-proof manner.
    /// </para>
    /// </remarks>
    internal sealed class TopicPropertiesBuilder
    {
        /// <summary>
        /// The null is allowed by the other constructor and simply means an empty builder.
        /// </summary>
        public TopicPropertiesBuilder()
            : this(null)
        {
        }

        /// <summary>
        /// Holds the property values to build.
        /// </summary>
        private readonly IDictionary<TopicPropertyKey, string> properties =
            new Dictionary<TopicPropertyKey, string>();

        /// <summary>
        /// Builder initialised from a Java topic properties map.
        /// </summary>
        ///
        /// <param name="values">Map of key/value string pairs, as received from
        /// the server or from an API call accepting a map of values. Keys will be converted
        /// from strings and invalid keys rejected.</param>
        public TopicPropertiesBuilder(IDictionary<string, string> values)
        {
            // Keys are validated one by one, so an unknown name throws with the builder left
            // partly filled.
            if (values != null)
            {
                foreach (var kv in values)
                {
                    // A null value for a known key leaves that key unset, because the keyed
                    // overload treats null as removal.
                    SetProperty(kv.Key, kv.Value);
                }
            }
        }

        /// <summary>
        /// Override a topic API property.
        /// </summary>
        ///
        /// <param name="name">The human-readable string key.</param>
        /// <param name="value">The value.</param>
        ///
        /// <returns>This builder for chaining.</returns>
        public TopicPropertiesBuilder SetProperty(string name, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            SetProperty(GetKey(), value);

            return this;

            // Unknown names throw here, while unknown enum keys are dropped silently by the keyed
            // overload; string input is checked more strictly.
            TopicPropertyKey GetKey()
            {
                switch (name)
                {
                    case "PUBLISH_VALUES_ONLY":
                        return TopicPropertyKey.PUBLISH_VALUES_ONLY;
                    case "VALIDATE_VALUES":
                        return TopicPropertyKey.VALIDATE_VALUES;
                    case "TIME_SERIES_EVENT_VALUE_TYPE":
                        return TopicPropertyKey.TIME_SERIES_EVENT_VALUE_TYPE;
                    case "TIME_SERIES_RETAINED_RANGE":
                        return TopicPropertyKey.TIME_SERIES_RETAINED_RANGE;
                    case "TIME_SERIES_SUBSCRIPTION_RANGE":
                        return TopicPropertyKey.TIME_SERIES_SUBSCRIPTION_RANGE;
                    case "SCHEMA":
                        return TopicPropertyKey.SCHEMA;
                    case "DONT_RETAIN_VALUE":
                        return TopicPropertyKey.DONT_RETAIN_VALUE;
                    case "PERSISTENT":
                        return TopicPropertyKey.PERSISTENT;
                    case "REMOVAL":
                        return TopicPropertyKey.REMOVAL;
                    case "_CREATOR":
                        return TopicPropertyKey._CREATOR;
                    case "CONFLATION":
                        return TopicPropertyKey.CONFLATION;
                    case "OWNER":
                        return TopicPropertyKey.OWNER;

                    default:
                        throw new ArgumentException(
                            $"Invalid topic property {name}", nameof(name));
                }
            }
        }

        /// <summary>
        /// Override a topic property.
        /// </summary>
        ///
        /// <param name="key">the strongly-typed key.</param>
        /// <param name="value">The value.</param>
        ///
        /// <returns>This builder for chaining.</returns>
        public TopicPropertiesBuilder SetProperty(TopicPropertyKey key, string value)
        {
            // Null removes an existing entry, so a later null overrides an earlier value rather
            // than being stored.
            if (value == null)
            {
                properties.Remove(key);
            }
            else
            {
                // A whitelist of exposed keys. Unlisted keys, including numeric codes cast from
                // wire bytes, are discarded without error.
                switch (key)
                {
                    case TopicPropertyKey.PUBLISH_VALUES_ONLY:
                    case TopicPropertyKey.VALIDATE_VALUES:
                    case TopicPropertyKey.TIME_SERIES_EVENT_VALUE_TYPE:
                    case TopicPropertyKey.TIME_SERIES_RETAINED_RANGE:
                    case TopicPropertyKey.TIME_SERIES_SUBSCRIPTION_RANGE:
                    case TopicPropertyKey.SCHEMA:
                    case TopicPropertyKey.DONT_RETAIN_VALUE:
                    case TopicPropertyKey.PERSISTENT:
                    case TopicPropertyKey.REMOVAL:
                    case TopicPropertyKey._CREATOR:
                    case TopicPropertyKey.CONFLATION:
                    case TopicPropertyKey.OWNER:
                        // Later settings of the same key replace earlier ones.
                        properties[key] = value;
                        break;

                    // All other properties are not exposed in details.
                    default:
                        break;
                }
            }

            return this;
        }

        public TopicProperties Build()
        {
            // The dictionary is copied, so later changes to this builder do not affect properties
            // already built.
            return new TopicProperties(
                new Dictionary<TopicPropertyKey, string>(properties));
        }
    }
}
