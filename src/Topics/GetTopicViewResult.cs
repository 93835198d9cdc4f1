namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// The result of getting a <see cref="TopicView"/> via a call to
    /// <see cref="ITopicViewsService.GetTopicViewAsync"/> or
    /// <see cref="ITopicViewsService.GetTopicView"/>.
    /// </summary>
    internal sealed class GetTopicViewResult
    {
        /// <summary>
        /// Instance for when there is no matching global view.
        /// </summary>
        public static GetTopicViewResult NO_SUCH_VIEW { get; } = new GetTopicViewResult(null);

        /// <summary>
        /// The matching view.
        /// </summary>
        public TopicView View { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="view">
        /// The global view. Can be null if <see cref="NO_SUCH_VIEW"/>.
        /// </param>
        public GetTopicViewResult(TopicView view)
        {
            View = view;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // A null view hashes to 0, which keeps the hash consistent with Equals for
            // NO_SUCH_VIEW.
            return View?.GetHashCode() ?? 0;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            var other = obj as GetTopicViewResult;
            // The static Equals treats two null views as equal, so any result with a null view
            // equals NO_SUCH_VIEW.
            return other != null && Equals(View, other.View);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // A null view prints as "View=[]".
            return $"View=[{View}]";
        }
    }
}
