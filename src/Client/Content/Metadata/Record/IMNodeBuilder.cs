using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// A builder of a metadata node, seen without the type of node it builds.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMNodeBuilder
    {
        /// <summary>
        /// Get the name of the node to be built.
        /// </summary>
        /// <returns>The name.</returns>
        string GetName();
    }

    /// <summary>
    /// A builder of a metadata node.
    /// </summary>
    /// <typeparam name="T">The type of node built.</typeparam>
    /// <typeparam name="TB">The type of the builder, returned by its setters so that calls can be chained.</typeparam>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMNodeBuilder<T, TB>
    {
        /// <summary>
        /// Set the name of the node to be built. Leading and trailing white space is removed.
        /// </summary>
        /// <param name="name">The name, neither null nor empty.</param>
        /// <returns>This builder.</returns>
        /// <exception cref="ArgumentException">The name is null or empty.</exception>
        TB SetName(string name);

        /// <summary>
        /// Build the node.
        /// </summary>
        /// <returns>The new node.</returns>
        T Build();
    }
}
