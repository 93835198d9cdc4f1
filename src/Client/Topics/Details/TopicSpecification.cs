using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace EvteNex.ClientInterface.Client.Topics.Details
{
    /// <summary>
    /// Specification for topics to be added to the topic tree.
    /// Contains the type and optional properties.
    /// </summary>
    internal sealed class TopicSpecification : ITopicSpecification
    {
        /// <summary>
        /// Lazily created singleton read-only empty properties map.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, string>> EMPTY = new Lazy<IReadOnlyDictionary<string,string>>(
            () => new ReadOnlyDictionary<string, string>(new Dictionary<string, string>(0)));

        /// <summary>
        /// The keys/names of the additional properties that can be applied to a topic.
        /// </summary>
        private enum TopicSpecificationKey : byte
        {
            /// <summary>
            /// Enum member names are the accepted property keys, matched by name in CheckKey; they
            /// must stay in step with the strings in TopicSpecificationProperty.
            /// </summary>
            PUBLISH_VALUES_ONLY,
            VALIDATE_VALUES,
            TIDY_ON_UNSUBSCRIBE,
            TIME_SERIES_EVENT_VALUE_TYPE,
            TIME_SERIES_RETAINED_RANGE,
            TIME_SERIES_SUBSCRIPTION_RANGE,
            SCHEMA,
            DONT_RETAIN_VALUE,
            PERSISTENT,
            REMOVAL,
            /// <summary>
            /// The leading underscore is part of the name, so "_CREATOR" is the key that parses.
            /// </summary>
            _CREATOR,
            CONFLATION,
            OWNER,
            COMPRESSION,
            PRIORITY
        }

        public IReadOnlyDictionary<string,string> Properties { get; }
        public TopicType Type { get; private set; }

        public TopicSpecification(TopicType type, IReadOnlyDictionary<string,string> properties)
        {
            Type = type;
            // A null map is replaced by the shared empty read-only map, so Properties is never
            // null.
            Properties = properties ?? EMPTY.Value;
        }

        public TopicSpecification(TopicType topicType) : this(topicType, null)
        {
        }

        public ITopicSpecification WithProperties(IDictionary<string,string> properties)
        {
            if ( properties == null)
            {
                throw new ArgumentNullException(nameof(properties));
            }

            // Every key and value is validated before anything is built, so one bad entry rejects
            // the whole map.
            foreach (var property in properties)
            {
                var key = CheckKey(property.Key);
                if ( property.Value == null)
                {
                    // property values should be non-null, so it's an argument issue
                    throw new ArgumentException($"Value for entry {key} is null.", nameof(properties));
                }
            }

            // The read-only wrapper still refers to the caller's dictionary, so later changes to
            // it show through this specification.
            return new TopicSpecification(Type, new ReadOnlyDictionary<string,string>(properties));
        }

        public ITopicSpecification WithProperty(string key, string value)
        {
            if ( value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // The key is checked before the copy, so an invalid key leaves this instance
            // untouched.
            key = CheckKey(key);

            var newMap = new Dictionary<string,string>(Properties.Count+1);
            foreach ( var entry in Properties)
            {
                newMap.Add(entry.Key, entry.Value);
            }
            // Indexer rather than Add, so an existing key is replaced instead of throwing.
            newMap[key] = value;

            return new TopicSpecification(Type, new ReadOnlyDictionary<string,string>(newMap));
        }

        /// <summary>
        /// Check that a map key for properties is valid.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns>The key if valid</returns>
        /// <exception cref="ArgumentNullException">If the key is <c>null</c></exception>
        /// <exception cref="ArgumentException">If the key isn't represented in <see cref="TopicSpecificationKey"/> </exception>
        private string CheckKey(string key)
        {
            if ( key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // Enum.TryParse also accepts numeric strings and comma-separated names, so keys like
            // "0" pass this check.
            if ( !Enum.TryParse<TopicSpecificationKey>(key, out var _ ))
            {
                throw new ArgumentException($"Invalid property key {key}", nameof(key));
            }

            return key;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(HashCode.GetKeyValueHashCode(Properties), Type.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (!(obj is TopicSpecification other))
            {
                return false;
            }

            // Entries are matched by key, so two maps with the same entries in a different order
            // compare equal.
            return Type == other.Type && Properties.Count == other.Properties.Count &&
                Properties.All(entry => other.Properties.TryGetValue(entry.Key, out var otherValue) && otherValue == entry.Value);
        }

        public override string ToString()
        {
            return $"Type={Type}, Properties=[{string.Join(", ", Properties.Select(x => "{" + x.Key + " : " + x.Value + "}"))}]";
        }
    }
}
