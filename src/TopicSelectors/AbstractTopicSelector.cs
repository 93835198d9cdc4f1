using System;
using System.Collections.Generic;
using PCRE;
using EvteNex.ClientInterface.Utils;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicSelectors {

    /// <summary>
    /// A topic selector provides a mechanism for selecting topic paths.
    /// </summary>
    /// 
    /// <remarks>Topic selectors are currently used in the control API for subscription and to remove topics.</remarks>
    [Obsolete("INTERNAL: Will be removed in a future release.", false)]
    abstract internal class AbstractTopicSelector : IInternalTopicSelector
    {
        /// <summary>
        /// The expression associated with this selector minus the selector
        /// type prefix.
        /// </summary>
        private readonly string theRemainder;

        /// <inheritdoc/>
        public DescendantQualifier DescendantQualifier { get; private set; }

        /// <inheritdoc/>
        public TopicSelectorType Type { get; private set; }

        /// <inheritdoc/>
        public string Expression => Type.ExpressionPrefix + theRemainder;

        /// <inheritdoc/>
        public string PathPrefix { get; private set; }

        /// <summary>
        /// Constructs an AbstractTopicSelector from the selector components.
        /// </summary>
        /// <param name="components">Selector components.</param>
        protected AbstractTopicSelector(SelectorComponents components)
        {
            // Expression is rebuilt from the type's prefix plus the remainder, so the prefix is
            // not stored twice.
            DescendantQualifier = components.Qualifier;
            theRemainder = components.Remainder;
            PathPrefix = components.Prefix;
            Type = components.Type;
        }

        /// <summary>
        /// For a derived, concrete class to actually perform the pattern
        /// matching against the supplied path.
        /// The path has already been canonicalised and checked for null.
        /// </summary>
        /// <param name="topicPath">Path to select.</param>
        /// <returns>If the path matches.</returns>
        protected abstract bool DoSelects(string topicPath);

        /// <inheritdoc/>
        public bool Selects(string topicPath)
        {
            // Null and empty paths are never selected, and DoSelects is never called with them.
            if (string.IsNullOrEmpty(topicPath))
            {
                return false;
            }

            // The path is canonicalised first, so both the prefix test and DoSelects see the
            // canonical form. The cheap prefix test runs before the derived match.
            var canonicalisedTopicPath = TopicPathUtilities.CanonicalisePath(topicPath);
            return canonicalisedTopicPath.StartsWith(PathPrefix) && DoSelects(canonicalisedTopicPath);
        }

        /// <inheritdoc/>
        public abstract void SelectFrom<T>(ITreeNode<T> tree, ICollection<T> result);

        /// <summary>
        /// Centrally compile and check regular expressions.
        /// </summary>
        /// <param name="expression">Regular expression.</param>
        /// <param name="context">Error information.</param>
        /// <returns>Compiled pattern matcher.</returns>
        protected static PcreRegex CompileRegularExpression(string expression, string context)
        {
            // Rejected up front because an anchored empty pattern matches only an empty path, and
            // Selects never passes an empty path on.
            if (string.IsNullOrEmpty(expression))
            {
                throw new ArgumentException("An empty regular expression will never match: [" + context + "].");
            }
            try
            {
                // Anchoring makes the pattern match the whole path. The group keeps alternation
                // inside the anchors: "a|b" becomes "^(a|b)$" rather than "^a|b$", which would
                // match any path starting with a or ending with b.
                return new PcreRegex("^(" + expression + ")$");
            }
            catch (ArgumentException e)
            {
                // The context is added to the message; the original exception is not attached as
                // an inner exception.
                throw new ArgumentException("Bad regular expression [" + e.Message + ", " + context + "].");
            }
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var other = obj as AbstractTopicSelector;
            // Equality compares only the remainder and the selector type; PathPrefix and
            // DescendantQualifier are not compared.
            return other != null && theRemainder.Equals(other.theRemainder) && Type == other.Type;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Combines the same two fields that Equals compares.
            return HashCode.Combine(Type.GetHashCode(), theRemainder.GetHashCode());
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("{0} : {1}", Type, theRemainder);
        }
    }
}
