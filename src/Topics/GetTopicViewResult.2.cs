namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// Encapsulates the results of a get-topic-view operation.
    /// </summary>
    internal sealed class GetTopicViewResult
    {
        /// <summary>
        /// Provides a result value where no view was found.
        /// </summary>
        public static GetTopicViewResult NO_SUCH_VIEW { get; } = new GetTopicViewResult(null);

        /// <summary>
        /// The found <see cref="TopicView" />, will be null if it was not found.
        /// </summary>
        public TopicView View { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetTopicViewResult" /> class.
        /// </summary>
        /// <param name="view">The found <see cref="TopicView" />, may be null if none found.</param>
        public GetTopicViewResult(TopicView view)
        {
            // A null view is allowed and means the view was not found.
            View = view;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Null views hash to zero, so every not-found result shares one hash value.
            return View?.GetHashCode() ?? 0;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // Equality compares only the view, so a fresh result built with null equals
            // NO_SUCH_VIEW even though it is a different instance.
            return obj is GetTopicViewResult result &&
                   Equals(View, result.View);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"View=[{View}]";
        }
    }
}
