/*
 * Holds topic property values keyed by TopicPropertyKey, with equality, hashing and a readable
 * text form; NONE is a shared empty instance.
 */
using System.Linq;
using System.Collections.Generic;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
    internal sealed class TopicProperties
    {
        public static readonly TopicProperties NONE = new TopicProperties();
        
        private readonly IDictionary<TopicPropertyKey, string> properties;
        public IDictionary<TopicPropertyKey, string> PropertyMap => properties;

        public TopicProperties(IDictionary<TopicPropertyKey, string> properties)
        {
            // The dictionary is kept by reference and not copied, so later changes to it show
            // through this object.
            this.properties = properties;
        }

        public TopicProperties()
        {
            properties = new Dictionary<TopicPropertyKey, string>();
        }
        
        public IDictionary<string, string> AsStringMap()
        {
            var ret = new Dictionary<string, string>();
            foreach (var entry in properties)
            {
                // Each key is replaced by its enum member name, and each value is carried over
                // unchanged.
                ret.Add(System.Enum.GetName(typeof(TopicPropertyKey), entry.Key), entry.Value);
            }
            return ret;
        }
        
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            
            // Entries are compared pairwise in each dictionary's enumeration order, not looked up
            // by key.
            return obj is TopicProperties other && properties.SequenceEqual(other.properties);
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(HashCode.INITIAL_HASH, properties);
        }

        public override string ToString()
        {
            return properties.ToFormattedString("{0}={1}", ", ");
        }

    }
}
