using System;

namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// The interface to the content readers. An instance of this class can be obtained from the
    /// content factory.
    /// </summary>
    /// <seealso cref="IContentFactory.NewReader{TR}"/>
    [Obsolete("Since 6.1. Other than for messaging, Content is only used in deprecated interfaces. Other data types should be used for this feature. This will be removed in a future release.")]
    public interface IContentReader
    {
        /// <summary>
        /// Reset the reader back to the start of the content.
        /// </summary>
        void Reset();
    }
}
