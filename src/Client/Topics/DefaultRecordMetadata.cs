namespace EvteNex.ClientInterface.Client.Topics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using EvteNex.ClientInterface.Client.Content;
    using EvteNex.ClientInterface.Client.Content.Metadata;
    using EvteNex.ClientInterface.TopicDetails.Details;
    using EvteNex.ClientInterface.Utils;

    /// <summary>
    /// An implementation of the standard record metadata.
    /// </summary>
    /// <remarks>
    /// The standard record metadata defines a single "Field" string field; see the definition of <see cref="DefaultFieldMetadata"/>.
    /// </remarks>
#pragma warning disable CS0618 // Retain obsolescence for internal use
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", error: false)]
#pragma warning restore CS0618
    internal class DefaultRecordMetadata : AbstractNodeMetadata, IMRecord
    {
        /// <summary>
        /// The RECORD metadata type name.
        /// </summary>
        public const string NAME = "Record";

        /// <summary>
        /// The child node if this metadata object, a <see cref="DefaultFieldMetadata"/> node.
        /// </summary>
        private readonly IMNode theChild;

        /// <summary>
        /// Creates an instance of <see cref="DefaultRecordMetadata"/>.
        /// </summary>
        /// <param name="parent">The parent node of this node, or <c>null</c> if there
        ///               is no parent.</param>
        public DefaultRecordMetadata(IMContent parent) : base(parent)
        {
            // The single child is created once here and handed out by every accessor, so the
            // record always has exactly one field node.
            theChild = new DefaultFieldMetadata(this);
        }

        /// <see cref="IMNode.Name"/>
        public override string Name
        {
            get { return NAME; }
        }

        /// <see cref="IMNode.NodeType"/>
        public override MetadataNodeType NodeType
        {
            get { return MetadataNodeType.RECORD; }
        }

        /// <see cref="IMNode.Multiplicity"/>
        public override Multiplicity Multiplicity
        {
            get { return Multiplicity.SINGLE; }
        }

        /// <see cref="AbstractNodeMetadata.DisplayType"/>
        [System.ComponentModel.Localizable(false)]
        protected override string DisplayType
        {
            get { return NAME; }
        }

        /// <see cref="IMGroup.ChildNodes"/>
        public List<IMNode> ChildNodes
        {
            // A fresh list is returned on each read, so callers can change it without touching
            // this node's child.
            get { return new List<IMNode>().SingletonList(theChild).ToList(); }
        }

        /// <see cref="IMGroup.ChildCount"/>
        public int ChildCount
        {
            get { return 1; }
        }

        /// <see cref="IMRecord.GetRecord"/>
        public IMRecord GetRecord(string name)
        {
            // This metadata holds no nested records, so every name gives null.
            return null;
        }

        /// <see cref="IMRecord.GetField"/>
        public IMField GetField(string name)
        {
            // Only the exact, case-sensitive name "Field" matches; any other name, null included,
            // gives null.
            return "Field".Equals(name) ? theChild as IMField : null;
        }

        /// <see cref="IMGroup.GetChild"/>
        public IMNode GetChild(int index)
        {
            if (index == 0)
            {
                return theChild;
            }
            // Index 0 is the only valid position, matching ChildCount of 1.
            throw new IndexOutOfRangeException();
        }

        /// <see cref="System.Object.ToString"/>
        public override string ToString()
        {
            // Prints the base description followed by the child in square brackets.
            return new StringBuilder().AppendFormat("{0} [{1}]", base.ToString(), theChild).ToString();
        }
    }

}
