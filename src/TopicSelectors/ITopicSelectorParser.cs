using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicSelectors
{
    /// <summary>
    /// Parses topic selector expressions and combines selectors into selector sets.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.", false)]
    internal interface ITopicSelectorParser
    {
        /// <summary>
        /// Parses a topic selector expression.
        /// </summary>
        /// <param name="expression">The expression, optionally starting with a selector type
        /// prefix; text without a prefix is a topic path.</param>
        /// <returns>The selector for the expression.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="expression"/> is null.</exception>
        /// <exception cref="TopicSelectorFormatException">If the expression is invalid.</exception>
        IInternalTopicSelector Parse(string expression);

        /// <summary>
        /// Combines selectors into one that selects what any of them selects.
        /// </summary>
        /// <param name="selectors">The selectors to combine.</param>
        /// <returns>The selector set.</returns>
        IInternalTopicSelector SelectorSet(ICollection<IInternalTopicSelector> selectors);

        /// <summary>
        /// Returns a selector supplied through the API as the internal selector it is.
        /// </summary>
        /// <param name="selector">The selector.</param>
        /// <returns>The same selector as an <see cref="IInternalTopicSelector"/>.</returns>
        /// <exception cref="ArgumentException">If the selector was not created by the API.</exception>
        IInternalTopicSelector AsInternalSelector(ITopicSelector selector);
    }
}
