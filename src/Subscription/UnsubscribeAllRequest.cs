namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// A request to unsubscribe all matching topics.
    /// </summary>
    internal sealed class UnsubscribeAllRequest
    {
        /// <summary>
        /// The topic selector expression.
        /// </summary>
        public string TopicSelector { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="selector">The topic selector.</param>
        public UnsubscribeAllRequest(string selector)
        {
            // A null selector is accepted here but makes GetHashCode throw.
            TopicSelector = selector;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The hash depends only on the selector because the selector is the only field that
            // Equals compares.
            return TopicSelector.GetHashCode();
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            var other = obj as UnsubscribeAllRequest;
            // The == operator on strings compares their content, so two separate strings with the
            // same text count as equal.
            return other != null
                && TopicSelector == other.TopicSelector;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "UnsubscribeAllRequest [Selector=" + TopicSelector + "]";
        }
    }
}
