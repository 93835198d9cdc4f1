using System;
namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    ///     Describes the parser and combiner of topic selectors.
    /// </summary>
    [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Use string expressions instead.", false)]
    public interface ITopicSelectors
    {
        /// <summary>
        ///     Parses a topic selector expression.
        /// </summary>
        /// <param name="expression">topic selector expression</param>
        /// <returns>a topic selector parsed from the expression</returns>
        /// <exception cref="InvalidTopicSelectorException">if expression is invalid</exception>
        ITopicSelector Parse(string expression);

        /// <summary>
        ///     Combines the supplied topic selector expressions into one, selecting
        ///     topics selected by any of the supplied expressions.
        /// </summary>
        /// <param name="expressions">set of zero or more topic selector expressions</param>
        /// <returns>a topic selector parsed from the expression</returns>
        /// <exception cref="InvalidTopicSelectorException">if expression is invalid</exception>
        ITopicSelector AnyOf(params string[] expressions);

        /// <summary>
        ///     Combines the supplied topic selectors into one, selecting
        ///     topics selected by any of the supplied expressions.
        /// </summary>
        /// <param name="selectors">set of zero or more topic selectors</param>
        /// <returns>combined topic selector</returns>
        ITopicSelector AnyOf(params ITopicSelector[] selectors);
    }
}
