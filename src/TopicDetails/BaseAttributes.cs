/*
 * Holds the three values shared by topic details attributes: whether the topic is removed after
 * its last subscription, a reference string, and its TopicProperties. Equality and hashing cover
 * all three, with TopicProperties compared through its own Equals, so attributes built separately
 * from the same values compare equal.
 */
using System;

namespace EvteNex.ClientInterface.TopicDetails
{
    internal sealed class BaseAttributes
    {
        /// <summary>
        /// Construct from the constituent parts.
        /// </summary>
        ///
        /// <param name="tidiesOnUnsubscribe">If <c>true</c> this topic will be
        ///            removed when its last subscriptions is gone.</param>
        /// <param name="reference">The topic reference.</param>
        /// <param name="properties">The topic properties.</param>
        public BaseAttributes(bool tidiesOnUnsubscribe, string reference, TopicProperties properties)
        {
            TidiesOnUnsubscribe = tidiesOnUnsubscribe;

            // A null reference or null properties are rejected here, so Equals, GetHashCode and
            // ToString can dereference both without checks.
            Reference =
                reference ?? throw new ArgumentNullException(nameof(reference));
            Properties =
                properties ?? throw new ArgumentNullException(nameof(properties));
        }

        public bool TidiesOnUnsubscribe { get; }

        public string Reference { get; }

        public TopicProperties Properties { get; }

        public override bool Equals(object o)
        {
            if (this == o)
            {
                return true;
            }

            // Reference is compared by string value. Properties is compared with
            // TopicProperties.Equals, which compares entries rather than identity.
            return o is BaseAttributes that
                && TidiesOnUnsubscribe == that.TidiesOnUnsubscribe
                && Reference == that.Reference
                && Properties.Equals(that.Properties);
        }

        public override int GetHashCode()
        {
            // Hashes the same three values that Equals compares, which keeps hashing consistent
            // with equality.
            return HashCode.Combine(
                TidiesOnUnsubscribe.GetHashCode(),
                Reference.GetHashCode(),
                Properties.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format(
                    "TidiesOnUnsubscribe={0}, "
                        + "Reference={1}, Properties=[{2}]",
                    TidiesOnUnsubscribe,
                    Reference,
                    Properties);
        }
    }
}
