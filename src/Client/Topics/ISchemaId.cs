namespace EvteNex.ClientInterface.Client.Topics
{
    using System;
    using EvteNex.ClientInterface.Client.Features.Control.Topics;

    /// <summary>
    /// An interface for a schema ID, either later or array schema.
    /// </summary>
    /// <remarks>
    /// From v5.10->v5.11 this interface was no longer included in the Diffusion type
    /// hierarchy, and has been re-added hence the Deprecation notice.
    /// </remarks>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface ISchemaId
    {
        /// <summary>
        /// Gets the type of topic this schema is for
        /// </summary>
        TopicType TopicType { get; }

        /// <summary>
        /// Gets the schema Id. <see cref="ISchemaCache"/> for further details.
        /// </summary>
        int SchemaNumber { get; }
    }
}
