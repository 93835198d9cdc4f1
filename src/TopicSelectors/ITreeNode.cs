using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.TopicSelectors
{
    /// <summary>
    /// A node of a tree whose nodes are named by the parts of a topic path, as walked by
    /// <see cref="IInternalTopicSelector.SelectFrom{T}(ITreeNode{T}, ICollection{T})"/>.
    /// </summary>
    /// <typeparam name="T">The type of the content held at each node.</typeparam>
    [Obsolete("INTERNAL: Will be removed in a future release.", false)]
    internal interface ITreeNode<T>
    {
        /// <summary>
        /// Gets the name of this node: the last part of its path.
        /// </summary>
        string NodeName { get; }

        /// <summary>
        /// Gets the full path of this node from the root of the tree.
        /// </summary>
        string NodePath { get; }

        /// <summary>
        /// Gets the content held at this node.
        /// </summary>
        T Content { get; }

        /// <summary>
        /// Finds the node at a path relative to this node.
        /// </summary>
        /// <param name="path">The path to find.</param>
        /// <returns>The node at the path, or <c>null</c> if there is none.</returns>
        ITreeNode<T> FindByPath(string path);

        /// <summary>
        /// Adds the content of every descendant of this node to the result.
        /// </summary>
        /// <param name="result">The collection the contents are added to.</param>
        void AddAllDescendants(ICollection<T> result);

        /// <summary>
        /// Walks the descendants of this node depth first, offering each to the visitor; the
        /// children of a node are walked only if the visitor returns <c>true</c> for it.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        void VisitDescendants(ITreeVisitor<T> visitor);
    }
}
