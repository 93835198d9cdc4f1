namespace EvteNex.ClientInterface.Client.Content
{
    using System;

    /// <summary>
    /// Content builder abstract base class.
    /// </summary>
    /// <typeparam name="TB">The target builder reference type.</typeparam>
    internal abstract class AbstractContentBuilder<TB> : IContentBuilder<TB>
    {
        /// <summary>
        /// The encoding format.
        /// </summary>
        [Obsolete("Deprecated since 5.7. In future releases encoding will no longer be an attribute of Content, therefore this facility should no longer be used.", error: false)]
        public ContentEncoding Encoding { get; set; }

        /// <summary>
        /// Set the encoding format.
        /// </summary>
        /// <param name="encoding">The encoding format.</param>
        /// <returns>The builder, so that methods can be chained.</returns>
        /// <see cref="Encoding"/>
#pragma warning disable CS0618 // Type or member retaining obsolescence for internal use
        public TB SetEncoding(ContentEncoding encoding)
#pragma warning restore CS0618
        {
            // Null is rejected so that Encoding always holds a usable value for the content built
            // later.
            if (encoding == null)
            {
                throw new ArgumentException("Null encoding");
            }
            this.Encoding = encoding;
            return ThisBuilder();
        }

#pragma warning disable CS0618 // Type or member retaining obsolescence for internal use
        /// <see cref="IContentBuilder{TB}.Reset"/>
        public virtual TB Reset()
        {
            // Returns to NONE, the encoding every builder starts from when Reset is called by its
            // constructor.
            this.Encoding = ContentEncoding.NONE;
            return ThisBuilder();
        }
#pragma warning restore CS0618
        /// <see cref="IContentBuilder{TB}.Build"/>
        public abstract IContent Build();

        /// <summary>
        /// Refer back to the concrete instance of the builder interface.
        /// </summary>
        /// <returns>The referring builder.</returns>
        protected abstract TB ThisBuilder();
    }
}
