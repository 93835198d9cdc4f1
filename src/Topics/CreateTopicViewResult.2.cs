using System;
using System.Linq;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Utils.Hash;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// Encapsulates the results of a create-topic-view operation.
    /// </summary>
    internal sealed class CreateTopicViewResult
    {
        /// <summary>
        /// gets the <see cref="TopicView" /> created.
        /// </summary>
        public TopicView View { get; }

        /// <summary>
        /// gets the list of <see cref="IErrorReport" /> errors.
        /// </summary>
        public System.Collections.Generic.List<IErrorReport> Errors { get; }

        /// <summary>
        /// Constructs a value of this type.
        /// </summary>
        /// <param name="view">the view</param>
        /// <param name="errors">the error reports</param>
        public CreateTopicViewResult(TopicView view, System.Collections.Generic.List<IErrorReport> errors)
        {
            View = view;
            // Errors must not be null; an empty list is used for a successful result.
            Errors = errors ?? throw new ArgumentNullException(nameof(errors));
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Combines the view hash, zero when there is no view, with a hash of the error list
            // contents.
            return HashCode.Combine(View?.GetHashCode() ?? 0, HashCode.GetValueHashCode(Errors));
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // Errors are compared in order, so the same reports in a different order make the
            // results unequal.
            return obj is CreateTopicViewResult result &&
                   Equals(View, result.View) &&
                   Errors.SequenceEqual(result.Errors);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Errors are joined with ", ", so two reports render as "View=[v], Errors=[e1, e2]".
            return string.Format("View=[{0}], Errors=[{1}]", View, string.Join(", ", Errors));
        }
    }
}
