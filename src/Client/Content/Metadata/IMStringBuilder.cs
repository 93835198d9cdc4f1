using EvteNex.ClientInterface.Client.Content.Metadata.Record;
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// A builder of <see cref="IMString"/> fields for the metadata of a RECORD topic.
    /// </summary>
    /// <seealso cref="IMetadataFactory.StringBuilder"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMStringBuilder : IMStringAbstractBuilder<IMString, IMStringBuilder>, IMNodeBuilder, IMStringAbstractStringBuilder
    {
    }
}
