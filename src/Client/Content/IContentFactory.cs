using EvteNex.ClientInterface.Client.Content.Metadata;
using System;

namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// A <code>ContentFactory</code> provides support for managing the different
    /// data types that can be exchanged between the client and the server. An instance
    /// of <code>ContentFactory</code> can be obtained by calling
    /// {@link Datatype#getContentFactory()}.
    /// This interface is extended by data type specific content factories, for
    /// example, <code>EvteNex.ClientInterface.Client.Content.Types.SimpleContentFactory</code>
    /// or <code>EvteNex.ClientInterface.Client.Content.Types.RecordContentFactory</code>.
    /// Each data type defines a specification that must be used to manage the
    /// content for that data type (i.e. the structure of the content and the meaning
    /// of each element).
    /// </summary>
    [Obsolete("Since 6.1. Other than for messaging, Content is only used in deprecated interfaces. Other data types should be used for this feature. This will be removed in a future release.")]
    public interface IContentFactory: IRecordFactory
    {
        /// <summary>
        /// Create a new builder for constructing content.
        /// Each time this method is called, a new instance of an
        /// <code>IContentBuilder</code> is created.
        /// The type parameter <code>TB</code> specifies the type of the returned builder.
        /// </summary>
        /// <typeparam name="TB">the type of the returned builder</typeparam>
        /// <returns>a new <code>IContentBuilder</code></returns>
        TB NewBuilder<TB>()
            where TB : class, IContentBuilder<TB>;

        /// <summary>
        /// Get a new reader that can access the content. The type parameter
        /// <code>TR</code> specifies the type of the returned reader.
        /// </summary>
        /// <typeparam name="TR">the type of the content reader</typeparam>
        /// <param name="content">the content from which the reader will read</param>
        /// <returns>a new <code>IContentReader</code>.</returns>
        TR NewReader<TR>(IContent content)
            where TR : class, IContentReader;

        /// <summary>
        /// Transform opaque bytes into a IContent object. Typically used to
        /// create an arbitrary topic value.
        /// </summary>
        /// <param name="bytes">the byte encoding of content</param>
        /// <returns>new content</returns>
        IContent NewContent(byte[] bytes);

        /// <summary>
        /// Transform the provided UTF-8 string into an instance of IContent.
        /// </summary>
        /// <param name="value">the content in string form</param>
        /// <returns>new content</returns>
        IContent NewContent(string value);
    }
}
