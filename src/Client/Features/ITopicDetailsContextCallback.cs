using System;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A callback interface which extends ICallback to provide the an interface to request
    /// the topic details for a topic path and includes a context setting to enable
    /// a higher level operation to be placed in context.
    /// </summary>
    /// <seealso cref="ICallback"/>
    [Obsolete("The use of ITopicDetails to describe topics is being phased out. Use ITopicSpecification instead. The latter is supplied on subscription with IValueStream and may also be obtained using the ITopicNotifications feature. This method will be removed in a future release.")]
    public interface ITopicDetailsContextCallback<in TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// Called when the topic details request has completed.
        /// </summary>
        /// <param name="context">The context associted with the topic details request.</param>
        /// <param name="topicPath">The path in the tree of topics for which topic details were requested.</param>
        /// <param name="details">The resulting details of the specified topic path.</param>
        void OnTopicDetails(TContext context, string topicPath, ITopicDetails details);

        /// <summary>
        /// Indicates that the topic path given does not exist.
        /// </summary>
        /// <param name="context">The context associted with the topic details request.</param>
        /// <param name="topicPath">The path in the tree of topics for which topic details were requested.</param>
        void OnTopicUnknown(TContext context, string topicPath);
    }
}
