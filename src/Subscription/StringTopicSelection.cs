using System;

using EvteNex.ClientInterface.Client.Features.Control.Topics;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// A topic selection.
    /// </summary>
    internal sealed class StringTopicSelection
    {
        /// <summary>
        /// The topic selector expression.
        /// </summary>
        public string SelectorExpression { get; }

        /// <summary>
        /// The topic selection type.
        /// </summary>
        public TopicSelectionType Type { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="selector">The topic selector.</param>
        /// <param name="type">The selection type.</param>
        public StringTopicSelection(string selector, TopicSelectionType type)
        {
            // Neither value is checked for null here, so GetHashCode throws if the selector is
            // null, whereas Equals copes with it.
            SelectorExpression = selector;
            Type = type;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // This hashes the same two fields that Equals compares, which keeps equal selections
            // in the same hash bucket.
            return HashCode.Combine(
                SelectorExpression.GetHashCode(),
                Type.GetHashCode());
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            // Using "as" means a null or a different type yields false rather than an exception.
            var other = obj as StringTopicSelection;
            return other != null
                && Equals(SelectorExpression, other.SelectorExpression)
                && Equals(Type, other.Type);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // This text is meant only for logs and diagnostics and is never parsed back.
            return "TopicSelection [Selector=" + SelectorExpression + ", Type=" + Type.ToString() + "]";
        }
    }
}
