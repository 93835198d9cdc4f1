/*
 * Selects one exact topic path, optionally with its descendants, by plain string comparison rather
 * than a pattern. The constructor takes Path from the same Prefix that the base class stores as
 * PathPrefix. So by the time DoSelects runs, Selects has already confirmed that the canonicalised
 * path starts with Path.
 */
using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicSelectors {

    /// <summary>
    /// Implementation of the path selector.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.", false)]
    internal class PathSelector : AbstractTopicSelector, ITopicPathSelector
    {
        /// <inheritdoc/>
        public string Path { get; private set; }

        /// <summary>
        /// Constructor populating contents.
        /// </summary>
        /// <param name="components">Selector components.</param>
        public PathSelector(SelectorComponents components) : base(components)
        {
            Path = components.Prefix;
        }

        /// <inheritdoc/>
        protected override bool DoSelects(string topicPath)
        {
            var pathLength = Path.Length;
            // Since topicPath starts with Path, equal lengths mean an exact match. Any other
            // length means topicPath is longer, so indexing at pathLength stays in range.
            var thisPath = pathLength == topicPath.Length;

            switch (DescendantQualifier.Name)
            {
                case "MATCH":
                    return thisPath;
                case "DESCENDANTS_OF_MATCH":
                    if (!thisPath)
                    {
                        // The character after the prefix must be a slash. For Path a/b, a/b/c
                        // counts as a descendant but a/bc does not.
                        return topicPath[pathLength] == '/';
                    }
                    return false;
                case "MATCH_AND_DESCENDANTS":
                    if (!thisPath)
                    {
                        return topicPath[pathLength] == '/';
                    }
                    return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public override void SelectFrom<T>(ITreeNode<T> tree, ICollection<T> result)
        {
            // When no node exists at Path, nothing is added to the result.
            var nodeToAdd = tree.FindByPath(Path);
            if (nodeToAdd == null)
            {
                return;
            }
            if (DescendantQualifier.IncludesMatch())
            {
                result.Add(nodeToAdd.Content);
            }
            if (DescendantQualifier.IncludesDescendants())
            {
                nodeToAdd.AddAllDescendants(result);
            }
        }
    }
}
