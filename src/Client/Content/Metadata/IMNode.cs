using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// A node of metadata: the top interface of the tree that describes the content of a RECORD
    /// topic. Content holds records, and records hold fields.
    /// </summary>
    /// <seealso cref="IMGroup"/>
    /// <seealso cref="IMField"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMNode
    {
        /// <summary>
        /// The name of the node.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The kind of node: content, record or field.
        /// </summary>
        MetadataNodeType NodeType { get; }

        /// <summary>
        /// The data type of the data that the node describes.
        /// </summary>
        MNodeDataType DataType { get; }

        /// <summary>
        /// The name of the node after the name of its parent, for example "Record.Field". It is meant
        /// for messages and is not guaranteed to be unique.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// How many times the node occurs within its parent. A node with no parent has
        /// <see cref="Multiplicity.NONE"/>.
        /// </summary>
        Multiplicity Multiplicity { get; }

        /// <summary>
        /// The group that holds the node, or null if it has none.
        /// </summary>
        IMGroup Parent { get; }
    }
}
