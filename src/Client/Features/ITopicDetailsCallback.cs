using System;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A callback interface which extends ICallback to provide the an interface to request
    /// the topic details for a topic path.
    /// </summary>
    /// <seealso cref="ICallback"/>
    [Obsolete("The use of ITopicDetails to describe topics is being phased out. Use ITopicSpecification instead. The latter is supplied on subscription with IValueStream and may also be obtained using the ITopicNotifications feature. This method will be removed in a future release.")]
    public interface ITopicDetailsCallback : ICallback
    {
        /// <summary>
        /// Called when the topic details request has completed.
        /// </summary>
        /// <param name="topicPath">Specifies the path in the tree of topics for which topic details were requested.</param>
        /// <param name="details">The resulting details of the specified topic path.</param>
        void OnTopicDetails(string topicPath, ITopicDetails details);

        /// <summary>
        /// Indicates that the topic path given does not exist.
        /// </summary>
        /// <param name="topicPath">Specifies the path in the tree of topics for which topic details were requested.</param>
        void OnTopicUnknown(string topicPath);
    }
}
