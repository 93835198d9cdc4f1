using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// This is an implementation of the
    /// <see cref="IMStringBuilder"/> interface.
    /// </summary>
    ///
    /// <seealso cref="IMString"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MStringBuilder : MStringAbstractStringBuilder<IMString, IMStringBuilder>, IMStringBuilder
    {
        /// <summary>
        /// Create an <c>IMString</c> builder.
        /// </summary>
        ///
        /// <param name="name">The name of this node.</param>
        ///
        /// <seealso cref="IMStringBuilder"/>
        public MStringBuilder(string name) : base(name)
        {
        }

        public override IMString Build()
        {
            // The builder itself is passed, so the node copies its settings as they are when Build
            // is called.
            return new MString(this);
        }

        protected override IMStringBuilder ThisBuilder()
        {
            return this;
        }
    }
}
