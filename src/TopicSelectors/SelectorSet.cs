/*
 * Combines several topic selectors into one that selects a topic when any member does. Create
 * flattens nested sets and removes duplicates through a HashSet. It joins the member expressions
 * with "////" into a remainder that serves as both the expression text and the basis of equality.
 * SplitRemainder reverses that join for the parser. The common path prefix is computed from the
 * members the first time it is requested.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.TopicSelectors;

/// <summary>
///     <para>INTERNAL: Will be removed in a future release.</para>
/// </summary>
[Obsolete("INTERNAL: Will be removed in a future release.", error: false)]
internal class SelectorSet : IInternalTopicSelector, ITopicSelector {

    public const String DELIMITER = "////";

    /// <summary>
    /// The lookahead splits before the last four of a longer run of slashes, so a member's trailing
    /// slashes survive. Example: "a/////b" splits into "a/" and "b", and "a//////b" into "a//" and
    /// "b".
    /// </summary>
    private static readonly Regex DELIMITER_SPLIT_PATTERN = new Regex("////(?!/)");

    private readonly Lazy<String> pathPrefix;

    private readonly String theRemainder;

    private List<IInternalTopicSelector> Selectors { get; set; }

    private SelectorSet(List<IInternalTopicSelector> selectors, String remainder) {
        Selectors = selectors;
        theRemainder = remainder;
        pathPrefix = new Lazy<String>(
            () => ExtractCommonPathPrefix(selectors));
    }

    public static SelectorSet Create(IEnumerable<IInternalTopicSelector> selectors) {
        var internalTopicSelectorSet = new HashSet<IInternalTopicSelector>();
        foreach (var selector in selectors) {
            // The constructor is private and called only from Create, which always flattens. A
            // nested set's members are therefore never sets themselves.
            if (selector is SelectorSet selectorSet) {
                foreach (var nestedSelector in selectorSet.Selectors) {
                    internalTopicSelectorSet.Add(nestedSelector);
                }
            }
            else {
                internalTopicSelectorSet.Add(selector);
            }
        }
        var stringBuilder = new StringBuilder(internalTopicSelectorSet.Count * 30);
        foreach (var selector in internalTopicSelectorSet) {
            if (stringBuilder.Length > 0) {
                stringBuilder.Append(DELIMITER);
            }
            stringBuilder.Append(selector.Expression);
        }
        return new SelectorSet(internalTopicSelectorSet.ToList(), stringBuilder.ToString());
    }

    public static String[] SplitRemainder(String remainder) {
        return !string.IsNullOrEmpty(remainder) 
            ? SelectorSet.DELIMITER_SPLIT_PATTERN.Split(remainder) 
            : new String[0];
    }

    public TopicSelectorType Type {
        get {
            return TopicSelectorType.SELECTOR_SET;
        }
    }

    public String Expression {
        get {
            return TopicSelectorType.SELECTOR_SET.ExpressionPrefix.ToString() + theRemainder;
        }
    }

    public String PathPrefix {
        get {
            return pathPrefix.Value;
        }
    }

    public Boolean Selects(String topicPath) {
        return Selectors.Any(selector => selector.Selects(topicPath));
    }

    public void SelectFrom<T>(ITreeNode<T> tree, ICollection<T> result) {
        // Each member adds its own matches to the shared result in turn. A node chosen by two
        // members is added once by each.
        foreach (var selector in Selectors) {
            selector.SelectFrom(tree, result);
        }
    }

    protected Boolean Equals(SelectorSet other) {
        return string.Equals(theRemainder, other.theRemainder);
    }

    public override Boolean Equals(Object obj) {
        if (obj == null) {
            return false;
        }
        if (ReferenceEquals(this, obj)) {
            return true;
        }
        // Two sets are equal only when their runtime types match and their remainder text is the
        // same.
        return obj.GetType() == GetType() && Equals((SelectorSet)obj);
    }

    public override Int32 GetHashCode() {
        return theRemainder.GetHashCode();
    }

    /// <summary>
    /// Keeps the leading parts shared by every member's prefix. Example: "a/b/c" and "a/b/d" agree
    /// on "a" and "b" and differ at index 2, so "a/b/" is built and then canonicalised. With no
    /// members the result is empty.
    /// </summary>
    private static String ExtractCommonPathPrefix(ICollection<IInternalTopicSelector> selectors) {
        if (selectors.Count == 0) {
            return string.Empty;
        }
        var allParts = new String[selectors.Count][];
        var minLength = Int32.MaxValue;
        var count = 0;
        foreach (var selector in selectors) {
            var parts = selector.PathPrefix.Split('/');
            minLength = Math.Min(minLength, parts.Length);
            allParts[count] = parts;
            ++count;
        }
        var stringBuilder = new StringBuilder();
        for (var index = 0; index < minLength; ++index) {
            var part = allParts[0][index];
            if (allParts.Skip(1).Select(p => p[index]).Any(p => p != part)) {
                break;
            }
            stringBuilder.Append(part);
            stringBuilder.Append('/');
        }
        return TopicPathUtilities.CanonicalisePath(stringBuilder.ToString());
    }
}
