/*
 * Holds the tidy-on-unsubscribe flag, the reference and the topic properties, compared by value
 * and printed as labelled fields.
 */
namespace EvteNex.ClientInterface.TopicDetails.Details
{
    using System;
    using System.ComponentModel;

    internal class BaseAttributes
    {
        public bool TidiesOnUnsubscribe { get; private set; }

        public String Reference { get; private set; }

        public TopicProperties Properties { get; private set; }

        public BaseAttributes(bool tidiesOnUnsubscribe, String reference,
            TopicProperties properties)
        {
            TidiesOnUnsubscribe = tidiesOnUnsubscribe;
            Reference = reference;
            Properties = properties;
        }

        /// <summary>
        /// Defaults to false, an empty reference and TopicProperties.NONE.
        /// </summary>
        public BaseAttributes() : this(false, "", TopicProperties.NONE)
        {
        }

        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The as cast yields null for null or unrelated objects, which then compare unequal.
            // Subclass instances pass the check, and Reference is compared as string values.
            var that = obj as BaseAttributes;
            return that != null && TidiesOnUnsubscribe == that.TidiesOnUnsubscribe &&
                   Reference == that.Reference && Properties.Equals(that.Properties);
        }

        public override int GetHashCode()
        {
            // Folds the flag into the initial hash first, then Reference and Properties, the same
            // three fields that Equals compares.
            return HashCode.Calculate<object>(
                HashCode.Calculate(HashCode.INITIAL_HASH, TidiesOnUnsubscribe), Reference, Properties);
        }

        [Localizable(false)]
        public override String ToString()
        {
            return String.Format("TidiesOnUnsubscribe: {0}, Reference: {1}, Properties: {2}",
                TidiesOnUnsubscribe, Reference, Properties);
        }
    }
}
