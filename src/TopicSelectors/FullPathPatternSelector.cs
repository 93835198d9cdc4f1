/*
 * Selects topics whose full path matches a regular expression, both for a single path and across a
 * topic tree. Create compiles two anchored patterns from the selector's base expression: a bare
 * one for walking the tree and one extended by the descendant qualifier for testing single paths.
 * The base class's Selects checks the path prefix first and only then calls DoSelects. SelectFrom
 * walks from the prefix node, or from the root when that node is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PCRE;

namespace EvteNex.ClientInterface.TopicSelectors {

    /// <summary>
    /// Implementation of the full path pattern selector.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.", false)]
    internal class FullPathPatternSelector : AbstractTopicSelector
    {
        /// <summary>
        /// Base expression alone, anchored to the whole path. The tree visitor tests each node with
        /// it and then applies the qualifier itself by adding the node, its descendants, or both.
        /// </summary>
        private readonly PcreRegex theSelectsFromPattern;

        /// <summary>
        /// Base expression plus the qualifier's suffix, also anchored. Only DoSelects uses it, so a
        /// single match covers the qualifier.
        /// </summary>
        private readonly PcreRegex theSelectsPattern;

        /// <summary>
        /// Construct a full path pattern selector.
        /// </summary>
        /// <param name="selectsTreePattern">Regex for selecting tree nodes.</param>
        /// <param name="selectsPattern">Regex for selecting paths.</param>
        /// <param name="components">Selector components.</param>
        private FullPathPatternSelector(PcreRegex selectsTreePattern, PcreRegex selectsPattern, SelectorComponents components) : base(components)
        {
            theSelectsFromPattern = selectsTreePattern;
            theSelectsPattern = selectsPattern;
        }

        /// <summary>
        /// Constructor populating contents.
        /// </summary>
        /// <param name="components">Selector components.</param>
        /// <returns>A FullPathPatternSelector using the supplied construction arguments.</returns>
        public static FullPathPatternSelector Create(SelectorComponents components)
        {
            var baseExpression = components.Base;
            // Any base expression containing four consecutive slashes is refused before anything
            // is compiled.
            if (baseExpression.Contains("////"))
            {
                throw new ArgumentException("Regular expression contains illegal sequence '////'.");
            }
            var selectsFrom = CompileRegularExpression(baseExpression, "in full path pattern \"" + components.Remainder + "\"");
            string selects;
            // Example with base a/b. MATCH gives ^(a/b)$. DESCENDANTS_OF_MATCH gives ^(a/b/.+)$,
            // which accepts a/b/c but not a/b. MATCH_AND_DESCENDANTS, and any unrecognised name,
            // gives ^(a/b(?:$|/.+))$, which accepts both of those but not a/bc.
            switch (components.Qualifier.Name)
            {
                case "MATCH":
                    selects = baseExpression;
                    break;
                case "DESCENDANTS_OF_MATCH":
                    selects = baseExpression + "/.+";
                    break;
                case "MATCH_AND_DESCENDANTS":
                default:
                    selects = baseExpression + "(?:$|/.+)";
                    break;
            }
            var compiledSelects = CompileRegularExpression(selects, "in full path pattern \"" + components.Remainder + "\"");
            return new FullPathPatternSelector(selectsFrom, compiledSelects, components);
        }

        /// <inheritdoc/>
        protected override bool DoSelects(string topicPath)
        {
            // CompileRegularExpression wraps the pattern in ^( )$, so any match here spans the
            // entire canonicalised path.
            return theSelectsPattern.Matches(topicPath).ToList().Count > 0;
        }

        /// <inheritdoc/>
        public override void SelectFrom<T>(ITreeNode<T> tree, ICollection<T> result)
        {
            var visitor = new InternalTreeVisitor<T>(DescendantQualifier, theSelectsFromPattern, result);
            // Starting at the prefix node limits the walk to that subtree. If no node exists at
            // the prefix, the whole tree is visited instead.
            var nodeToVisit = tree.FindByPath(PathPrefix);
            if (nodeToVisit == null)
            {
                tree.VisitDescendants(visitor);
            }
            else
            {
                nodeToVisit.VisitDescendants(visitor);
            }
        }

        /// <summary>
        /// Internal visitor for a tree node.
        /// </summary>
        private class InternalTreeVisitor<T> : ITreeVisitor<T>
        {
            private readonly DescendantQualifier theQualifier;

            private readonly PcreRegex theSelectFromPattern;

            private readonly ICollection<T> theResult;

            /// <summary>
            /// Constructs the visitor.
            /// </summary>
            /// <param name="qualifer">Descendant qualifier.</param>
            /// <param name="fromPattern">Prefix pattern.</param>
            /// <param name="result">Matching contents.</param>
            public InternalTreeVisitor(DescendantQualifier qualifer, PcreRegex fromPattern, ICollection<T> result)
            {
                theQualifier = qualifer;
                theSelectFromPattern = fromPattern;
                theResult = result;
            }

            /// <inheritdoc/>
            public bool Visit(ITreeNode<T> topicNode, int depth)
            {
                // A node that fails the match adds nothing, and the visitor returns true.
                if (theSelectFromPattern.Matches(topicNode.NodePath).ToList().Count > 0)
                {
                    if (theQualifier.IncludesMatch())
                    {
                        theResult.Add(topicNode.Content);
                    }
                    // When descendants are wanted, AddAllDescendants collects the node's whole
                    // subtree at once. The visitor then returns false for this node, unlike the
                    // true it returns everywhere else.
                    if (theQualifier.IncludesDescendants())
                    {
                        topicNode.AddAllDescendants(theResult);
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
