/*
 * Adds no behaviour to the node builder; the constructor only passes the name on.
 */
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal abstract class MFieldAbstractBuilder<T, TB> : MNodeAbstractBuilder<T, TB>
    {
        public MFieldAbstractBuilder(string name) : base(name)
        {
            // empty
        }
    }
}
