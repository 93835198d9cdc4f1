/*
 * Shared builder logic for groups. Each Add overload turns its arguments into a multiplicity and
 * routes through AddNode. AddNode runs the generic checks, lets the subclass validate the node
 * against the previous child, and only then appends it. Children is the list the group constructor
 * later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal abstract class MGroupAbstractGroupBuilder<T, TB> : MNodeAbstractBuilder<T, TB>, IMGroupAbstractGroupBuilder
    {
        public List<MChildDetails> Children { get; set; }

        protected abstract void ValidateAddNode(IMNode node, IMNodeMultiplicity multiplicity, MChildDetails previousSibling);

        protected MGroupAbstractGroupBuilder(string name) : base(name)
        {
            Children = new List<MChildDetails>();
        }

        public TB Add(IMNode node)
        {
            return AddNode(node, Multiplicity.SINGLE);
        }

        public TB Add(IMNode node, int occurrences)
        {
            return AddNode(node, new MultiplicityImpl(occurrences));
        }

        public TB Add(IMNode node, int minimum, int maximum)
        {
            return AddNode(node, new MultiplicityImpl(minimum, maximum));
        }

        /// <summary>
        /// The checks run in order: null, content node, a node that already has a parent, and a
        /// name already used by a child (exact match). A failure in any check, including
        /// ValidateAddNode, leaves Children unchanged.
        /// </summary>
        private TB AddNode(IMNode node, Multiplicity multiplicity)
        {
            if (node == null)
            {
                throw new ArgumentException("Null child node.");
            }
            if (node.NodeType == MetadataNodeType.CONTENT)
            {
                throw new MetadataViolationException("Content node cannot be a child of another node.");
            }
            if (node.Parent != null)
            {
                throw new MetadataViolationException("Node already has a parent.");
            }
            if (Children.Any(child => child.Node.Name.Equals(node.Name)))
            {
                throw new MetadataViolationException(string.Format("Duplicate node: '{0}'", node.Name));
            }
            // The previous sibling is the last child added, or null while the list is empty.
            MChildDetails previousSibling = null;
            var numberOfChildren = Children.Count;
            if (numberOfChildren > 0)
            {
                previousSibling = Children[numberOfChildren - 1];
            }
            ValidateAddNode(node, multiplicity, previousSibling);
            Children.Add(new MChildDetails(node, multiplicity));
            return ThisBuilder();
        }
    }
}
