using System;

namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// <code>ISimpleContentBuilder</code> supports constructing simple content
    /// objects.
    /// </summary>
    [Obsolete("Since 6.1. Other than for messaging, Content is only used in deprecated interfaces. Other data types should be used for this feature. This will be removed in a future release.")]
    public interface ISimpleContentBuilder : IContentBuilder<ISimpleContentBuilder>
    {
        /// <summary>
        /// <para>
        /// Append a sequence of bytes to the content. This replaces the current
        /// content.
        /// </para>
        /// <para>
        /// A new byte array is allocated each time this method is called.
        /// </para>
        /// </summary>
        /// <param name="bytes">the bytes to put into the content</param>
        /// <returns>this instance</returns>
        ISimpleContentBuilder Put(byte[] bytes);

        /// <summary>
        /// Put the supplied data into the content of this builder. The current
        /// content is replaced with the data.
        /// </summary>
        /// <param name="data">the data to be added</param>
        /// <returns>this instance</returns>
        ISimpleContentBuilder PutString(object data);
    }
}
