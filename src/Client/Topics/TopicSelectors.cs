/*
 * Builds topic selectors by handing all work to the one parser given at construction. Single
 * expressions go straight to the parser. The multi-selector overloads first turn each input into
 * the parser's internal selector form, then ask the parser to combine them into one set. Equality
 * and hashing depend only on that parser.
 */
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.TopicSelectors;


namespace EvteNex.ClientInterface.Client.Topics {

    /// <summary>
    /// Factory for building common topic selectors.
    /// </summary>
    [System.Obsolete("INTERNAL: Will be removed in a future release.", false)]
    internal class TopicSelectors : ITopicSelectors {

        private readonly ITopicSelectorParser theParser;


        /// <summary>
        /// Returns the parser object.
        /// </summary>
        public ITopicSelectorParser Parser {
            get {
                return theParser;
            }
        }


        internal TopicSelectors(ITopicSelectorParser parser) {
            theParser = parser;
        }


        /// <inheritdoc />
        public ITopicSelector Parse(string expression) {
            return theParser.Parse(expression);
        }


        /// <inheritdoc />
        public ITopicSelector AnyOf(params string[] expressions) {
            // The capacity is preset to the input count; a null array throws here before anything
            // is parsed.
            var selectors = new List<IInternalTopicSelector>(expressions.Length);
            // The explicit cast throws InvalidCastException if the parser returns a selector that
            // is not an IInternalTopicSelector.
            selectors.AddRange(from expression in expressions select (IInternalTopicSelector)Parse(expression));
            return theParser.SelectorSet(selectors);
        }


        /// <inheritdoc />
        public ITopicSelector AnyOf(params ITopicSelector[] selectors) {
            var parsed = new List<IInternalTopicSelector>(selectors.Length);
            // Unlike the string overload, selectors are converted by the parser rather than cast,
            // so callers may pass any ITopicSelector.
            parsed.AddRange(from s in selectors select theParser.AsInternalSelector(s));
            return theParser.SelectorSet(parsed);
        }


        /// <inheritdoc />
        public override int GetHashCode() {
            // The hash comes from the parser alone, matching Equals below.
            return theParser.GetHashCode();
        }


        /// <inheritdoc />
        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj)) {
                return true;
            }

            TopicSelectors other = obj as TopicSelectors;
            if (other == null) {
                return false;
            }

            return theParser.Equals(other.theParser);
        }
    }
}
