using System;
namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// The interface to the content builders. An instance of this class
    /// can be obtained from the content factory.
    /// </summary>
    /// <typeparam name="TB">the type of the builder implementation</typeparam>
    /// <seealso cref="IContentFactory.NewBuilder{TB}"/>
    [Obsolete("Since 6.1. Other than for messaging, Content is only used in deprecated interfaces. Other data types should be used for this feature. This will be removed in a future release.")]
    public interface IContentBuilder<out TB>
    {
        /// <summary>
        /// Use the supplied encoding on subsequent put operations
        /// </summary>
        /// <param name="encoding">the new encoding to use</param>
        /// <returns>this instance</returns>
        TB SetEncoding(ContentEncoding encoding);

        /// <summary>
        /// Reset the builder back to its initial state
        /// </summary>
        /// <returns>this instance</returns>
        TB Reset();

        /// <summary>
        /// Build content one the builder has been setup.
        /// </summary>
        IContent Build();
    }
}
