using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// Represents a node builder for any type of node that can be used as a
    /// sub-node.
    /// </summary>
    ///
    /// <typeparam name="T">
    /// The type of node that created by the builder.
    /// </typeparam>
    /// <typeparam name="TB">
    /// The builder type returned when using fluent building.
    /// </typeparam>
    ///

    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal abstract class MNodeAbstractBuilder<T, TB> : IMNodeBuilder<T, TB>, IMNodeBuilder
    {
        /// <summary>
        /// The name of this node.
        /// </summary>
        private string theName;

        /// <summary>
        /// This is to be the builder type returned when using fluent building.
        /// </summary>
        ///
        /// <returns>This object<returns>
        protected abstract TB ThisBuilder();

        /// <summary>
        /// <para>
        /// Constructor used by derived classes.
        /// </para>
        /// </summary>
        ///
        /// <param name="name">The node name</param>
        ///
        /// <throws cref="ArgumentException">
        /// when parameters are invalid.
        /// <exception>
        protected MNodeAbstractBuilder(string name)
        {
            SetName(name);
        }
        public TB SetName(string name)
        {
            // Null and empty names are rejected before trimming, so a name of only spaces passes
            // and is stored as an empty string.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Null or empty metadata node name.");
            }
            // Names are stored trimmed, so " a " and "a" give the same node name.
            theName = name.Trim();
            return ThisBuilder();
        }

        public virtual T Build()
        {
            throw new NotImplementedException();
        }

        #region Implementation of IMNodeBuilder

        /// <summary>
        /// <para>
        /// Gets the name of the node.
        /// </para>
        /// </summary>
        ///
        /// <returns>The name</returns>
        public string GetName()
        {
            return theName;
        }

        #endregion Implementation of IMNodeBuilder

    }
}
