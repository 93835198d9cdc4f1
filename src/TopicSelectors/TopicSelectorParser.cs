/*
 * Turns selector expression strings into selector objects and caches them by expression.
 * ParseComponents reads the leading character to choose the selector type, then builds
 * SelectorComponents. ParseExpression uses a path selector whenever the components allow it.
 * Otherwise it builds a set, split-path or full-path selector, parsing each set member through the
 * cached Parse. Errors come out as TopicSelectorFormatException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Utils.Cache;

namespace EvteNex.ClientInterface.TopicSelectors;

/// <summary>
///     <para>INTERNAL: Will be removed in a future release.</para>
/// </summary>
[Obsolete("INTERNAL: Will be removed in a future release.", error: false)]
internal class TopicSelectorParser : ITopicSelectorParser {
    private readonly ICache<String, IInternalTopicSelector> cache;

    private static SelectorComponents ParseComponents(String expression) {
        if (expression.Length == 0) {
            throw new TopicSelectorFormatException("Empty topic selector expression.");
        }
        TopicSelectorType type;
        String remainder;
        // Example: ">a/b" and "a/b" are both PATH with remainder "a/b", and "?a/.*" is
        // SPLIT_PATH_PATTERN with remainder "a/.*". The characters '<', '$', '%' and '&' are
        // refused.
        switch (expression[0]) {
            case '*':
                type = TopicSelectorType.FULL_PATH_PATTERN;
                remainder = expression.Substring(1);
                break;
            case '<':
            case '$':
            case '%':
            case '&':
                throw new TopicSelectorFormatException("Unknown expression type: '" + expression + "'.");
            case '>':
                type = TopicSelectorType.PATH;
                remainder = expression.Substring(1);
                break;
            case '?':
                type = TopicSelectorType.SPLIT_PATH_PATTERN;
                remainder = expression.Substring(1);
                break;
            case '#':
                type = TopicSelectorType.SELECTOR_SET;
                remainder = expression.Substring(1);
                break;
            default:
                type = TopicSelectorType.PATH;
                remainder = expression;
                break;
        }
        try {
            return SelectorComponents.Create(type, remainder);
        }
        catch (ArgumentException ex) {
            // Argument errors from component parsing, such as an empty path part, are turned into
            // format errors.
            throw new TopicSelectorFormatException("Couldn't create selector components.", (Exception)ex);
        }
    }

    public TopicSelectorParser(ICache<String, IInternalTopicSelector> cache) {
        this.cache = cache ?? throw new ArgumentNullException("cache");
    }

    public IInternalTopicSelector Parse(String expression) {
        if (expression == null) {
            throw new ArgumentNullException("expression");
        }
        // A null result from the cache counts as a miss. The parsed selector is then stored under
        // the full expression.
        var cachedSelector = cache.Get(expression);
        if (cachedSelector != null) {
            return cachedSelector;
        }
        var parsedSelector = ParseExpression(expression);
        cache.Add(expression, parsedSelector);
        return parsedSelector;
    }

    public IInternalTopicSelector SelectorSet(ICollection<IInternalTopicSelector> selectors) {
        return EvteNex.ClientInterface.TopicSelectors.SelectorSet.Create(
            new List<IInternalTopicSelector>(selectors));
    }

    public IInternalTopicSelector AsInternalSelector(ITopicSelector selector) {
        return (selector as IInternalTopicSelector) 
            ?? throw new ArgumentException("Topic selectors must be created using the API.");
    }

    public PathSelector TopicPathToSelector(String topicPath) {
        // This goes straight to SelectorComponents and a PathSelector, skipping the cache and the
        // leading-character rules. An ArgumentException from Create is not wrapped here.
        return new PathSelector(
            SelectorComponents.Create(
                TopicSelectorType.PATH, topicPath));
    }

    private IInternalTopicSelector ParseExpression(String expression) {
        var components = ParseComponents(expression);
        // A PATH type always takes this return, because UsePathSelector is true for it. The switch
        // below therefore sees only the other types.
        if (components.UsePathSelector) {
            return new PathSelector(components);
        }
        try {
            switch (components.Type.Name) {
                case "SELECTOR_SET":
                    var expressions = EvteNex.ClientInterface.TopicSelectors.SelectorSet.SplitRemainder(components.Remainder);
                    var capacity = expressions.Length;
                    var templateSelectors = new List<IInternalTopicSelector>(capacity);
                    // Each member goes through Parse, so members are cached too, and nested sets
                    // are flattened by SelectorSet.Create.
                    templateSelectors.AddRange(expressions.Select(Parse));
                    return SelectorSet(templateSelectors);
                case "SPLIT_PATH_PATTERN":
                    return SplitPathPatternSelector.Create(components);
                case "FULL_PATH_PATTERN":
                    return FullPathPatternSelector.Create(components);
                default:
                    throw new ArgumentException("Internal Diffusion client error. Invalid TopicSelectorType: " 
                        + components.Type.Name);
            }
        }
        catch (Exception ex) {
            // Format errors, including those from member expressions, pass through unchanged. Any
            // other failure is wrapped once.
            if (ex is TopicSelectorFormatException) {
                throw;
            }
            throw new TopicSelectorFormatException("Invalid topic selector expression.", ex);
        }
    }

    public override Int32 GetHashCode() {
        return cache.GetHashCode();
    }

    public override Boolean Equals(Object obj) {
        if (ReferenceEquals(obj, this)) {
            return true;
        }
        if (!(obj is TopicSelectorParser)) {
            return false;
        }
        var topicSelectorParser = (TopicSelectorParser)obj;
        // Two parsers are equal when their caches are equal; the hash code also comes from the
        // cache.
        return cache.Equals(topicSelectorParser.cache);
    }
}
