/*
 * Collects records into a content node and enforces the layout rules for content as each child is
 * added; Build then passes the builder to MContent, whose group constructor attaches the children.
 * The base AddNode performs the generic checks and then calls ValidateAddNode with the last child
 * added so far. The rules here therefore only ever compare a new node with its immediate
 * predecessor.
 */
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MContentBuilder : MGroupAbstractGroupBuilder<IMContent, IMContentBuilder>, IMContentBuilder
    {
        public MContentBuilder(string name)
            : base(name)
        {
            // empty
        }

        protected override IMContentBuilder ThisBuilder()
        {
            return this;
        }

        /// <summary>
        /// Content and field nodes are refused outright, and the remaining checks apply to records
        /// only. A record may have variable multiplicity only when its own last child is fixed.
        /// Nothing may follow a variable-multiplicity sibling or a record whose last child is
        /// variable. Example: adding record B after record A, whose last field is variable, throws
        /// whatever B's own multiplicity is.
        /// </summary>
        protected override void ValidateAddNode(IMNode node, IMNodeMultiplicity multiplicity, MChildDetails previousSibling)
        {
            if (node.NodeType == MetadataNodeType.CONTENT)
            {
                throw new MetadataViolationException("Nested content not permitted.");
            }

            if (node.NodeType == MetadataNodeType.FIELD)
            {
                throw new MetadataViolationException("Fields may not be added directly to content.");
            }

            var recordNode = node as IMRecord;
            if (recordNode != null)
            {
                int numberOfChildNodes;
                if (multiplicity.IsVariable)
                {
                    // Can't have variable multiplicity record unless final field is of fixed length
                    numberOfChildNodes = recordNode.ChildCount;
                    // A record with no children (ChildCount 0) skips this check.
                    if (numberOfChildNodes > 0 && recordNode.GetChild(numberOfChildNodes - 1).Multiplicity.IsVariable)
                    {
                        throw new MetadataViolationException("A record may not be added with variable multiplicity " +
                                "when its last field also has variable multiplicity.");
                    }
                }

                // previousSibling is null for the first child, so the first record only faces the
                // check above.
                if (previousSibling != null)
                {
                    // Can't have something after variable multiplicity record
                    if (previousSibling.Multiplicity.IsVariable)
                    {
                        throw new MetadataViolationException("A record may not be added " +
                                "after a variable multiplicity record.");
                    }
                    // Can't have something after record whose final field is variable multiplicity
                    var previousSiblingRecordNode = previousSibling.Node as IMRecord;
                    if (previousSiblingRecordNode != null)
                    {
                        numberOfChildNodes = previousSiblingRecordNode.ChildCount;
                        if (numberOfChildNodes > 0 && previousSiblingRecordNode.ChildNodes[numberOfChildNodes - 1].Multiplicity.IsVariable)
                        {
                            throw new MetadataViolationException("A record may not be added " +
                                "after a record which has a variable multiplicity final field.");
                        }
                    }
                }
            }
        }

        public override IMContent Build()
        {
            return new MContent(this);
        }
    }
}
