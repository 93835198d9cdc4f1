using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// Turns metadata into text and back.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMetadataCodec
    {
        /// <summary>
        /// Encode metadata as text.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <returns>The text form of the metadata.</returns>
        string Encode(object metadata);

        /// <summary>
        /// Decode metadata from its text form.
        /// </summary>
        /// <param name="xml">The text form of the metadata.</param>
        /// <returns>The metadata.</returns>
        object Decode(string xml);
    }
}
