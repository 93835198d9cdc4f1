using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// A builder of the metadata of a record, which holds fields only. A field with a variable
    /// number of occurrences may only be the last one.
    /// </summary>
    /// <seealso cref="IMetadataFactory.RecordBuilder"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMRecordBuilder : IMNodeBuilder<IMRecord, IMRecordBuilder>
    {
        /// <summary>
        /// Add a field that occurs exactly once.
        /// </summary>
        /// <param name="node">The field, which must have no parent yet and a name not used in the record.</param>
        /// <returns>This builder.</returns>
        /// <exception cref="MetadataViolationException">The node cannot be added to a record.</exception>
        IMRecordBuilder Add(IMNode node);

        /// <summary>
        /// Add a field that occurs a fixed number of times.
        /// </summary>
        /// <param name="node">The field, which must have no parent yet and a name not used in the record.</param>
        /// <param name="occurrences">The number of occurrences, at least 1.</param>
        /// <returns>This builder.</returns>
        /// <exception cref="MetadataViolationException">The node cannot be added to a record.</exception>
        IMRecordBuilder Add(IMNode node, int occurrences);

        /// <summary>
        /// Add a field that occurs from <paramref name="minimum"/> to <paramref name="maximum"/> times.
        /// </summary>
        /// <param name="node">The field, which must have no parent yet and a name not used in the record.</param>
        /// <param name="minimum">The least number of occurrences, at least 0.</param>
        /// <param name="maximum">The greatest number of occurrences, or <see cref="Multiplicity.UNLIMITED"/>.</param>
        /// <returns>This builder.</returns>
        /// <exception cref="MetadataViolationException">The node cannot be added to a record.</exception>
        IMRecordBuilder Add(IMNode node, int minimum, int maximum);
    }
}
