/*
 * Matches topics part by part. Each part of the selector's base is compiled into its own regex and
 * tested against the topic part at the same depth. DoSelects checks one path, first checking the
 * part count required by the descendant qualifier. SelectFrom walks a tree with
 * InternalTreeVisitor. The visitor collects nodes whose depth reaches the last pattern and,
 * depending on the qualifier, their descendants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Utils;
using PCRE;

namespace EvteNex.ClientInterface.TopicSelectors;

/// <summary>
///     <para>INTERNAL: Will be removed in a future release.</para>
/// </summary>
[Obsolete("INTERNAL: Will be removed in a future release.", error: false)]
internal class SplitPathPatternSelector : AbstractTopicSelector {
    private readonly List<PcreRegex> thePatterns;

    private SplitPathPatternSelector(List<PcreRegex> patterns, SelectorComponents components)
        : base(components) {
        thePatterns = patterns;
    }

    public static SplitPathPatternSelector Create(SelectorComponents components) {
        var remainder = components.Remainder;
        var parts = TopicPathUtilities.SplitPath(components.Base);
        var capacity = parts.Length;
        var pcreRegexList = new List<PcreRegex>(capacity);
        // Each regex is labelled with its part number and the full remainder, for error messages.
        pcreRegexList.AddRange(parts.Select((t, i) => AbstractTopicSelector.CompileRegularExpression(t, 
            string.Format("part #{0} of \"{1}\"", (Object)i, (Object)remainder))));
        return new SplitPathPatternSelector(pcreRegexList, components);
    }

    public override void SelectFrom<T>(ITreeNode<T> tree, ICollection<T> result) {
        var descendantQualifier = DescendantQualifier;
        var pathPrefix = PathPrefix;
        // If the literal prefix is missing from the tree, nothing can match, and the walk is
        // skipped.
        if (!string.IsNullOrEmpty(pathPrefix) && tree.FindByPath(pathPrefix) == null) {
            return;
        }
        tree.VisitDescendants(new InternalTreeVisitor<T>(descendantQualifier, thePatterns, result));
    }

    protected override Boolean DoSelects(String topicPath) {
        if (string.IsNullOrEmpty(topicPath)) {
            return false;
        }
        var parts = TopicPathUtilities.SplitPath(topicPath);
        // With two patterns, MATCH needs exactly 2 parts, DESCENDANTS_OF_MATCH needs at least 3,
        // and MATCH_AND_DESCENDANTS needs at least 2. Any extra parts are not tested against a
        // pattern.
        switch (DescendantQualifier.Name) {
            case "MATCH":
                if (parts.Length != thePatterns.Count) {
                    return false;
                }
                break;
            case "DESCENDANTS_OF_MATCH":
                if (parts.Length <= thePatterns.Count) {
                    return false;
                }
                break;
            case "MATCH_AND_DESCENDANTS":
                if (parts.Length < thePatterns.Count) {
                    return false;
                }
                break;
        }
        Int32 i = 0;
        // The shared counter pairs each pattern with the part at the same index. All stops at the
        // first pattern with no match.
        return thePatterns.All(pattern => pattern.Matches(parts[i++]).ToList().Count > 0);
    }

    /// <summary>
    ///     <para>INTERNAL: Will be removed in a future release.</para>
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.", error: false)]
    private class InternalTreeVisitor<T> : ITreeVisitor<T> {
        private readonly DescendantQualifier theQualifier;
        private readonly List<PcreRegex> thePatterns;
        private readonly ICollection<T> theResult;

        public InternalTreeVisitor(DescendantQualifier qualifier, List<PcreRegex> patterns, ICollection<T> result) {
            theQualifier = qualifier;
            thePatterns = patterns;
            theResult = result;
        }

        /// <summary>
        /// The depth picks which pattern is tested. A matching node above the last pattern's depth
        /// returns true, the only case where its children still need checking. At the last depth,
        /// the qualifier decides whether to add the node, its descendants, or both.
        /// </summary>
        public Boolean Visit(ITreeNode<T> topicNode, Int32 depth) {
            if (thePatterns[depth].Matches(topicNode.NodeName).ToList().Count == 0) {
                return false;
            }
            if (depth < thePatterns.Count - 1) {
                return true;
            }
            if (theQualifier.IncludesMatch()) {
                theResult.Add(topicNode.Content);
            }
            if (theQualifier.IncludesDescendants()) {
                topicNode.AddAllDescendants(theResult);
            }
            return false;
        }
    }
}
