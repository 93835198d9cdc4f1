using System;

using System.Text;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// A base class that encapsulates the supplied attributes.
    /// </summary>
    internal abstract class TopicDetailsAttributes : ITopicDetailsAttributes
    {
        /// <summary>
        /// Holds every value this class exposes; equality, hashing and text output all delegate to
        /// it, so subclasses differ only through AppendToString or their own overrides.
        /// </summary>
        private readonly BaseAttributes baseAttributes;

        #region Port of Java

        /// <inheritdoc/>
        public string Reference => baseAttributes.Reference;

        /// <inheritdoc/>
        public bool TidiesOnUnsubscribe => baseAttributes.TidiesOnUnsubscribe;

        /// <inheritdoc/>
        public IDictionary<string, string> Properties => baseAttributes.Properties.ToStringMap();

        /// <summary>
        /// Strongly-typed view of the same properties; unlike Properties it is not copied into a
        /// fresh string map on each access.
        /// </summary>
        public TopicProperties TopicProperties => baseAttributes.Properties;

        /// <summary>
        /// Creates a new attributes instance that initializes its entries from
        /// the supplied attributes.
        /// </summary>
        ///
        /// <param name="origin">The attributes to copy.</param>
        protected TopicDetailsAttributes(ITopicDetailsAttributes origin)
        {
            // Reject null here so the copy below does not fail on the first member access with a
            // less useful exception.
            if (origin == null)
            {
                throw new ArgumentNullException(nameof(origin));
            }

            // Rebuilding the properties through the builder rejects unknown string keys with an
            // ArgumentException and drops entries whose value is null.
            baseAttributes = new BaseAttributes(
                origin.TidiesOnUnsubscribe,
                origin.Reference,
                new TopicPropertiesBuilder(origin.Properties).Build());
        }

        /// <summary>
        /// Creates a new attributes instance that initialize its entries to
        /// a supplied value. No reference will be set.
        ///
        /// <para> Intended for access by a de-serializer that will have
        /// prevetted the properties.
        /// </para>
        /// </summary>
        /// <param name="baseAttributes">The base attributes.</param>
        protected TopicDetailsAttributes(BaseAttributes baseAttributes)
        {
            // Taken as given, without copying or validating, because a de-serializer is expected
            // to have built it through the builder already.
            this.baseAttributes =
                baseAttributes ?? throw new ArgumentNullException(nameof(baseAttributes));
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Any TopicDetailsAttributes subclass with equal base attributes compares equal here;
            // subclasses that need to be stricter must override Equals.
            return (obj is TopicDetailsAttributes o)
                && baseAttributes.Equals(o.baseAttributes);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return baseAttributes.GetHashCode();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Subclasses should override this to add their own info.
            var sb = new StringBuilder(baseAttributes.ToString());
            // Subclass content always follows the base text, so the base fields lead the output.
            AppendToString(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Append additional content to the supplied <see cref="StringBuilder"/>.
        /// </summary>
        ///
        /// <param name="sb">The buffer to which to append.</param>
        protected virtual void AppendToString(StringBuilder sb)
        {
        }
        #endregion
    }
}
