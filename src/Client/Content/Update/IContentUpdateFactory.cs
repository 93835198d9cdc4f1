using System;

namespace EvteNex.ClientInterface.Client.Content.Update
{
    /// <summary>
    /// Makes updates that carry content, each with the action to perform with it.
    /// </summary>
    /// <seealso cref="ContentUpdateAction"/>
    [Obsolete("This is only useful with TopicType.RECORD or TopicType.SINGLE_VALUE topics which are removed. This will be removed in a future release.")]
    public interface IContentUpdateFactory : IUpdateFactory
    {
        /// <summary>
        /// Make an update that replaces the latest value with the content.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns>The update, with <see cref="ContentUpdateAction.UPDATE"/>.</returns>
        /// <exception cref="ArgumentNullException">The content is null.</exception>
        IUpdate Update(IContent content);

        /// <summary>
        /// Make an update that clears all existing data before it sets the content.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns>The update, with <see cref="ContentUpdateAction.REPLACE"/>.</returns>
        /// <exception cref="ArgumentNullException">The content is null.</exception>
        IUpdate Replace(IContent content);

        /// <summary>
        /// Make an update that is applied in order with other updates and keeps the event history
        /// in step.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns>The update, with <see cref="ContentUpdateAction.APPLY"/>.</returns>
        /// <exception cref="ArgumentNullException">The content is null.</exception>
        IUpdate Apply(IContent content);
    }
}
