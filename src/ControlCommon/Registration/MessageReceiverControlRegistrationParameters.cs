/*
 * Extends the base registration parameters with a topic path and an ordered list of property keys.
 * Equality requires the same path, the same keys in the same order and equal base fields, so keys
 * [a, b] and [b, a] give unequal parameters. The hash code mixes in the same three parts, and
 * ToString appends the path and keys to the base text.
 */
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    class MessageReceiverControlRegistrationParameters : ControlRegistrationParameters
    {
        public string TopicPath { get; private set; }

        /// <summary>
        /// Holds the caller's list instance itself. Equality compares its elements in sequence.
        /// </summary>
        public List<string> PropertyKeys { get; private set; }

        public MessageReceiverControlRegistrationParameters(
            IServiceDefinition definition,
            string controlGroup,
            string topicPath,
            List<string> propertyKeys) : base(definition, controlGroup)
        {
            TopicPath = topicPath;
            PropertyKeys = propertyKeys;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            if (!(obj is MessageReceiverControlRegistrationParameters other))
            {
                return false;
            }

            return TopicPath == other.TopicPath &&
                PropertyKeys.SequenceEqual(other.PropertyKeys) &&
                base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                base.GetHashCode(),
                TopicPath.GetHashCode(),
                HashCode.GetValueHashCode(PropertyKeys));
        }

        public override string ToString()
        {
            return base.ToString() +
                ", Path=" + TopicPath +
                ", Properties=[" + string.Join(", ", PropertyKeys) + "]";
        }
    }
}
