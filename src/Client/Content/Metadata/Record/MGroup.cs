/*
 * Base for nodes that hold an ordered list of child nodes. Children come either from a group
 * builder, where each is attached to this group with its multiplicity, or from a decoded
 * MetadataRecord, where fields and nested records are rebuilt with this group as parent. List
 * order is significant: it is kept on encoding, compared by Equals and used by GetChild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Client.Content.Xml;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal abstract class MGroup : MNode, IMGroup
    {
        public List<IMNode> ChildNodes { get; private set; }

        public int ChildCount
        {
            get { return ChildNodes.Count; }
        }

        /// <summary>
        /// Returns the first record child whose name matches exactly, or null when none does;
        /// GetField works the same way for fields.
        /// </summary>
        public IMRecord GetRecord(string name)
        {
            return (from node in ChildNodes where node.NodeType == MetadataNodeType.RECORD && node.Name.Equals(name) select (node as IMRecord )).FirstOrDefault();
        }

        public IMField GetField(string name)
        {
            return (from node in ChildNodes where node.NodeType == MetadataNodeType.FIELD && node.Name.Equals(name) select (node as IMField)).FirstOrDefault();
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when index is outside 0 to ChildCount - 1.
        /// </summary>
        public IMNode GetChild(int index)
        {
            return ChildNodes[index];
        }

        /// <summary>
        /// Throws MetadataViolationException for a builder with no children. Only children that are
        /// MNode instances are kept and reparented; any other IMNode implementation is skipped.
        /// </summary>
        protected MGroup(IMGroupAbstractGroupBuilder builder) : base(builder)
        {
            // Ensure MNode children have parent
            var children = builder.Children;
            if (children.Count == 0)
            {
                throw new MetadataViolationException("Empty group not allowed.");
            }

            var nodes = new List<IMNode>();
            foreach (var child in children)
            {
                var node = child.Node as MNode;
                if (node != null)
                {
                    // Passes the multiplicity chosen when the child was added to the builder.
                    node.SetParent(this, child.Multiplicity);
                    nodes.Add(node);
                }
            }
            ChildNodes = new List<IMNode>(nodes);
        }

        protected MGroup(MetadataRecord record, MGroup parent)
            : base(record, parent)
        {
            var nodes = new List<IMNode>();
            // RecordsAndFields may mix fields and records, and entries of any other type are
            // skipped. Nested records recurse through MRecord, so one call rebuilds the whole tree
            // below this group.
            foreach (var node in record.RecordsAndFields)
            {
                var metadataField = node as MetadataField;
                if (metadataField != null)
                {
                    nodes.Add(MField.FromMetadataField(metadataField, this));
                }
                else
                {
                    var recordNode = node as MetadataRecord;
                    if (recordNode != null)
                    {
                        nodes.Add(new MRecord(recordNode, this));
                    }
                }
            }
            ChildNodes = new List<IMNode>(nodes);
        }

        /// <summary>
        /// Hides rather than overrides the base method. Base data is filled first, then each MNode
        /// child appends its converted form in list order.
        /// </summary>
        protected new void FillMetadataObject(MetadataRecord record)
        {
            base.FillMetadataObject(record);
            foreach (var childNode in ChildNodes.OfType<MNode>())
            {
                record.RecordsAndFields.Add(childNode.ToMetadataObject());
            }
        }

        public override bool Equals(object obj)
        {
            // Only another group can be equal to a group. The order of the children counts.
            return base.Equals(obj) && obj is MGroup && ChildNodes.SequenceEqual(((MGroup) obj).ChildNodes);
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(base.GetHashCode(), new []{ChildNodes});
        }

        [System.ComponentModel.Localizable(false)]
        public override string ToString()
        {
            // Output is the base text, then a space and each child in brackets separated by
            // commas, e.g. base text followed by " [a],[b]".
            var value = new StringBuilder(base.ToString());
            var isFirst = true;
            foreach (var node in ChildNodes)
            {
                if (isFirst)
                {
                    isFirst = false;
                    value.Append(" ");
                }
                else
                {
                    value.Append(",");
                }
                value.AppendFormat("[{0}]", node);
            }
            return value.ToString();
        }
    }
}
