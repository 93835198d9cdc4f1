namespace EvteNex.ClientInterface.Topics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EvteNex.ClientInterface.Client.Types;

    /// <summary>
    /// The result of getting a <see cref="TopicView" /> via a call to
    /// <see cref="ITopicViewsService.CreateGlobalViewAsync" />.
    /// </summary>
    internal sealed class CreateTopicViewResult
    {
        /// <summary>
        /// The created view. Will be null if the view could not be created.
        /// </summary>
        public TopicView View { get; }

        /// <summary>
        /// The report of errors if the global view could not be created.
        /// </summary>
        public List<IErrorReport> Errors { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="view">
        /// The newly-created global view.
        /// Can be null if created was unsuccessful.
        /// </param>
        /// <param name="errors">
        /// The non-<code>null</code> list of errors that occurred if the operation
        /// was unsuccessful.
        /// </param>
        public CreateTopicViewResult(TopicView view, List<IErrorReport> errors)
        {
            View = view;
            // The errors list must be non-null, while the view may be null. The serializer treats
            // an empty list as success.
            Errors = errors ?? throw new ArgumentNullException(nameof(errors));
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The view hash is 0 when the view is null. Errors are hashed by value so that equal
            // results hash alike.
            return HashCode.Combine(new[] { View?.GetHashCode() ?? 0, HashCode.GetValueHashCode(Errors) });
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            var other = obj as CreateTopicViewResult;
            // Errors are compared element by element in order, so the same errors in a different
            // order are not equal.
            return other != null && Equals(View, other.View) &&
                Errors.SequenceEqual(other.Errors);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // A null view prints as "View=[]", and the errors are joined with ", ".
            return $"View=[{View}], Errors=[{string.Join(", ", Errors)}]";
        }
    }
}
