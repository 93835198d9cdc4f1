using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// A metadata node that holds other nodes in order, such as content, which holds records, or a
    /// record, which holds fields.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMGroup : IMNode
    {
        /// <summary>
        /// The nodes held by this group, in order.
        /// </summary>
        List<IMNode> ChildNodes { get; }

        /// <summary>
        /// The number of nodes held by this group.
        /// </summary>
        int ChildCount { get; }

        /// <summary>
        /// Get the record held by this group that has the given name.
        /// </summary>
        /// <param name="name">The record name.</param>
        /// <returns>The record, or null if this group holds no record of that name.</returns>
        IMRecord GetRecord(string name);

        /// <summary>
        /// Get the field held by this group that has the given name.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <returns>The field, or null if this group holds no field of that name.</returns>
        IMField GetField(string name);

        /// <summary>
        /// Get the node at the given position in this group.
        /// </summary>
        /// <param name="index">The position, from 0.</param>
        /// <returns>The node at that position.</returns>
        IMNode GetChild(int index);
    }
}
