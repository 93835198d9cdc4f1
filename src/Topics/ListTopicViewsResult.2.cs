using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Utils.Hash;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// Encapsulates the results of a list-topic-views operation.
    /// </summary>
    internal sealed class ListTopicViewsResult
    {
        /// <summary>
        /// The topic views.
        /// </summary>
        public IReadOnlyCollection<TopicView> Views { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListTopicViewsResult" /> class.
        /// </summary>
        /// <param name="views">The topic views.</param>
        public ListTopicViewsResult(IReadOnlyCollection<TopicView> views)
        {
            // Views must not be null; no views is represented by an empty collection.
            Views = views ?? throw new ArgumentNullException(nameof(views));
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash is derived from the views' contents, in keeping with the content-based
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

            // Views are compared in sequence order, so the same views listed in a different order
            // are unequal.
            return obj is ListTopicViewsResult result &&
                   Views.SequenceEqual(result.Views);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Each view is bracketed, so two views render as "Views=[a], [b]" and none renders as
            // "Views=[]".
            return $"Views=[{string.Join("], [", Views)}]";
        }
    }
}
