using System;

namespace EvteNex.ClientInterface.TopicSelectors
{
    /// <summary>
    /// Visits the nodes of a tree walked by <see cref="ITreeNode{T}.VisitDescendants(ITreeVisitor{T})"/>.
    /// </summary>
    /// <typeparam name="T">The type of the content held at each node.</typeparam>
    [Obsolete("INTERNAL: Will be removed in a future release.", false)]
    internal interface ITreeVisitor<T>
    {
        /// <summary>
        /// Visits one node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="depth">The depth of the node below the node whose descendants are walked:
        /// 0 for its children.</param>
        /// <returns><c>true</c> to walk the children of the node, <c>false</c> to skip them.</returns>
        bool Visit(ITreeNode<T> node, int depth);
    }
}
