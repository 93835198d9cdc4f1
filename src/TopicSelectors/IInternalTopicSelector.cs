using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicSelectors
{
    /// <summary>
    /// A topic selector made by the library's own <see cref="ITopicSelectorParser"/>: besides
    /// testing a single path it can pick the matching nodes out of a tree.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.", false)]
    internal interface IInternalTopicSelector : ITopicSelector
    {
        /// <summary>
        /// Adds the content of every node of the tree that this selector selects to the result.
        /// </summary>
        /// <typeparam name="T">The type of the node content.</typeparam>
        /// <param name="tree">The root of the tree to select from.</param>
        /// <param name="result">The collection the selected contents are added to.</param>
        void SelectFrom<T>(ITreeNode<T> tree, ICollection<T> result);
    }
}
