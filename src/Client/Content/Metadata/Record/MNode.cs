using System;
using System.Text;
using EvteNex.ClientInterface.Client.Content.Xml;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// The record specialisation of <c>IMNode</c>, the top interface in the
    /// abstract syntax tree.
    /// </summary>

    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal abstract class MNode : IMNode, IEquatable<MNode>
    {

        #region Private Fields

        /// <summary>
        /// Holds the multiplicity of this node.
        /// </summary>
        private Multiplicity theMultiplicity;

        #endregion Private Fields

        #region Protected Properties

        /// <summary>
        /// Gets the type display string for this node.
        /// </summary>
        protected abstract string GetDisplayType();

        #endregion Protected Properties

        #region Constructors

        /// <summary>
        /// Creates a tree structure from a builder.
        /// </summary>
        protected MNode(IMNodeBuilder builder)
        {
            // Nodes built from a builder start with no parent and no multiplicity; SetParent
            // supplies both later.
            Name = builder.GetName();
            Multiplicity = null;
        }
        /// <summary>
        /// Creates a tree structure from metadata XML classes.
        /// </summary>
        protected MNode(MetadataNode node, MGroup parent)
        {
            Name = node.Name;
            Parent = parent;
            // A root node has no multiplicity, so only child nodes parse the text attribute, e.g.
            // "1..*".
            Multiplicity = (parent == null) ? null : MultiplicityImpl.Parse(node.Multiplicity);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Sets the parent for this class - used in MRecordBuilder.
        /// </summary>
        ///
        /// <param name="parent">The parent</param>
        /// <param name="multiplicity">
        /// The multiplicity of this node within the parent
        /// </param>
        public void SetParent(IMGroup parent, Multiplicity multiplicity)
        {
            // A node may be attached only once; a second attach throws rather than moving the node
            // to another group.
            if (Parent != null)
            {
                throw new MetadataViolationException(string.Format("Node '{0}' already has a parent.", Name));
            }
            Parent = parent;
            Multiplicity = multiplicity;
        }

        #endregion Public Methods

        /// <summary>
        /// Fills the node within a MetadataNode.
        /// </summary>
        public void FillMetadataObject(MetadataNode node)
        {
            // Single required is the implied multiplicity, so it is left out of the metadata
            // object and only ranges such as "0..1" are written.
            if (Parent != null && Multiplicity != null && !Multiplicity.IsSingleRequired)
            {
                node.Multiplicity = Multiplicity.ToString();
            }
            node.Name = Name;
        }

        /// <summary>
        /// <para>
        /// Fills the node within a MetadataNode in exactly the same way as
        /// 'FillMetadataObject'.
        /// </para>
        /// </summary>
        public void NewFillMetadataObject(MetadataNode node)
        {
            if (Parent != null && Multiplicity != null && !Multiplicity.IsSingleRequired)
            {
                node.Multiplicity = Multiplicity.ToString();
            }
            node.Name = Name;
        }

        #region Overrides of Object

        /// <summary>
        /// Override standard equals to compare equality only on name and
        /// multiplicity since parent test causes circularities.
        /// </summary>
        public bool Equals(MNode other)
        {
            // Parent is left out on purpose, since comparing parents would recurse through the
            // tree.
            if (other == null)
            {
                return false;
            }
            if (!other.Name.Equals(Name))
            {
                return false;
            }
            // Multiplicity reads as NONE whenever Parent is null, so two root nodes with the same
            // name compare equal.
            if (Multiplicity != null)
            {
                return Multiplicity.Equals(other.Multiplicity);
            }
            else
            {
                return other.Multiplicity == null;
            }

        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            return Equals(obj as MNode);
        }

        public override int GetHashCode()
        {
            // The type name is part of the hash, so a record and a field of the same name usually
            // hash apart even though Equals ignores the type.
            return HashCode.Calculate<object>(HashCode.INITIAL_HASH,
                GetType().Name, Name, Multiplicity);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(GetDisplayType());

            sb.AppendFormat(" '{0}'", Name);

            Multiplicity multiplicity = Multiplicity;

            // The multiplicity is shown when it is not single required, or when it is NONE, as for
            // a root node.
            if (!multiplicity.IsSingleRequired
                || (object)multiplicity == (object)Multiplicity.NONE)
            {
                sb.AppendFormat("({0})", multiplicity);
            }
            return sb.ToString();
        }
        #endregion Overrides of Object

        #region Implementation of IMNode

        /// <summary>
        /// Returns the name of the node.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Returns the node type of this node.
        /// </summary>
        public virtual MetadataNodeType NodeType { get; private set; }

        /// <summary>
        /// Returns the datatype of the data represented by this node.
        /// </summary>
        public MNodeDataType DataType => MNodeDataType.RECORD;

        /// <summary>
        /// Returns the full path name of the node, used for debugging, not guaranteed to be unique.
        /// </summary>
        public string FullName => Parent == null ? Name : Parent.Name + "." + Name;

        /// <summary>
        /// Returns the multiplicity of this node. Only applicable if the parent is not null - None if there is no parent.
        /// </summary>
        public Multiplicity Multiplicity
        {
            // The stored value is hidden until a parent is set, so a multiplicity given before
            // attachment is not reported.
            get => Parent == null ? Multiplicity.NONE : theMultiplicity;
            set => theMultiplicity = value;
        }

        /// <summary>
        /// Returns the parent node of this node.
        /// </summary>
        public IMGroup Parent { get; set; }

        /// <summary>
        /// Returns the representation of the node as an equivalent Metadata API
        /// object instance.
        /// </summary>
        public abstract MetadataNode ToMetadataObject();

        #endregion Implementation of IMNode

    }
}
