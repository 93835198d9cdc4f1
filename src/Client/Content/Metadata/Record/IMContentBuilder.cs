using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// A builder of the metadata of the whole content of a RECORD topic, which holds records only.
    /// A record with a variable number of occurrences, or one whose last field varies, may only
    /// come last.
    /// </summary>
    /// <seealso cref="IMetadataFactory.ContentBuilder"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMContentBuilder : IMNodeBuilder<IMContent, IMContentBuilder>
    {
        /// <summary>
        /// Add a record that occurs exactly once.
        /// </summary>
        /// <param name="node">The record, which must have no parent yet and a name not used in the content.</param>
        /// <returns>This builder.</returns>
        /// <exception cref="MetadataViolationException">The node cannot be added to content.</exception>
        IMContentBuilder Add(IMNode node);

        /// <summary>
        /// Add a record that occurs a fixed number of times.
        /// </summary>
        /// <param name="node">The record, which must have no parent yet and a name not used in the content.</param>
        /// <param name="occurrences">The number of occurrences, at least 1.</param>
        /// <returns>This builder.</returns>
        /// <exception cref="MetadataViolationException">The node cannot be added to content.</exception>
        IMContentBuilder Add(IMNode node, int occurrences);

        /// <summary>
        /// Add a record that occurs from <paramref name="minimum"/> to <paramref name="maximum"/> times.
        /// </summary>
        /// <param name="node">The record, which must have no parent yet and a name not used in the content.</param>
        /// <param name="minimum">The least number of occurrences, at least 0.</param>
        /// <param name="maximum">The greatest number of occurrences, or <see cref="Multiplicity.UNLIMITED"/>.</param>
        /// <returns>This builder.</returns>
        /// <exception cref="MetadataViolationException">The node cannot be added to content.</exception>
        IMContentBuilder Add(IMNode node, int minimum, int maximum);
    }
}
