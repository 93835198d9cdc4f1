namespace EvteNex.ClientInterface.Topics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The result of listing global <see cref="TopicView" />s via a call to
    /// <see cref="ITopicViewsService.ListGlobalViewsAsync" />.
    /// </summary>
    internal sealed class ListTopicViewsResult
    {
        /// <summary>
        /// The views.
        /// </summary>
        public IReadOnlyCollection<TopicView> Views { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="views">
        /// The non-<code>null</code> collection of views.
        /// </param>
        public ListTopicViewsResult(IReadOnlyCollection<TopicView> views)
        {
            // A null collection is rejected. An empty collection is valid and means there are no
            // views.
            Views = views ?? throw new ArgumentNullException(nameof(views));
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash is taken from the views' values, consistent with the ordered comparison in
            // Equals.
            return HashCode.GetValueHashCode(Views);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            var other = obj as ListTopicViewsResult;
            // The comparison is order-sensitive, so the same views listed in a different order are
            // not equal.
            return other != null && Views.SequenceEqual(other.Views);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Two views A and B give "Views=[A], [B]". No views give "Views=[]".
            return "Views=[" + string.Join("], [", Views) + "]";
        }
    }
}
