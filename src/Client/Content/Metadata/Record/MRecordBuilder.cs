using System;
using EvteNex.ClientInterface.Client.Content.Metadata;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// The builder for the <c>IMRecord</c> interface.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MRecordBuilder : MGroupAbstractGroupBuilder<IMRecord, IMRecordBuilder>, IMRecordBuilder
    {

        /// <summary>
        /// <para>
        /// Creates an <c>IMRecordBuilder</c> instance with a given name.
        /// </para>
        /// </summary>
        ///
        /// <param name="name">The name of the node.</param>
        ///
        /// <throws cref="ArgumentException <br />
        /// Exception if name is null or empty.
        /// <exception />
        public MRecordBuilder(string name) : base(name)
        {
        }
        protected override IMRecordBuilder ThisBuilder()
        {
            return this;
        }

        protected override void ValidateAddNode(IMNode node, IMNodeMultiplicity multiplicity,
            MChildDetails previousSibling)
        {
            // A record may hold only fields; content and record nodes are refused before the node
            // is added.
            if (node.NodeType == MetadataNodeType.CONTENT)
            {
                throw new MetadataViolationException("Content may not be a child of a record.");
            }
            if (node.NodeType == MetadataNodeType.RECORD)
            {
                throw new MetadataViolationException("Nested records are not permitted.");
            }
            // Once a sibling has variable multiplicity, e.g. "0..*", no further field may follow,
            // so the variable part can only be last.
            if (previousSibling != null && previousSibling.Multiplicity.IsVariable)
            {
                throw new MetadataViolationException("Cannot add a field after a variable multiplicity field.");
            }
        }

        #region IMNodeBuilder<IMRecord, IMRecordBuilder> members

        public override IMRecord Build()
        {
            return new MRecord(this);
        }

        #endregion
    }
}
