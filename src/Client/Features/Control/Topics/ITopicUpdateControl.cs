using System;
using EvteNex.ClientInterface.Client.Content.Update;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// An interface to be implemented by the unique implementation of a session hosting services
    /// which permit updating a topic. This is not intended to
    /// be used as an API but only as an interface on which to core services
    /// which provide utility services for multiple sessions.
    /// </summary>
    /// <seealso cref="IFeature"/>
    [Obsolete("This feature has been replaced by the ITopicUpdate feature and will be removed in a future release.")]
    public interface ITopicUpdateControl : IFeature
    {
        /// <returns>The registered instance of an update source which is the default topic tree handler.</returns>
        ITopicUpdater Updater { get; }

        /// <summary>
        /// Register an update source for a topic path. Only a single update source may be registered
        /// per topic path and is inherited automatically by descendant topics.
        /// </summary>
        /// <param name="topicPath">The path of the topic to be updated.</param>
        /// <param name="updateSource">The update source to use to do updates.</param>
        void RegisterUpdateSource(string topicPath, ITopicUpdateSource updateSource);

        /// <typeparam name="TFactory">The type of the factory required.</typeparam>
        /// <returns> A factory of the type supported or null.</returns> 
        [Obsolete("This is only useful with TopicType.RECORD or TopicType.SINGLE_VALUE topics which are removed. This will be removed in a future release.")]
        TFactory UpdateFactory<TFactory>();

        /// <summary>
        /// Return the Value cached for a topic, as per <seealso cref="ITopicUpdateValueCache"/>. Note that
        /// this returns null for a non-cached value topic.
        /// This is not particularly useful as a means to find out whether a topic is a value-cached topic or not,
        /// but is the only way to access the current topic value cached in the client. For this reason,
        /// it returns null as well as for an unrecorded value topic.
        /// </summary>
        /// <param name="topicPath">The topic for which to return the cached Value.</param>
        /// <returns>The cached Value.</returns>
        [Obsolete("Operations involving cached values are now only permitted to exclusive updaters which calculate deltas.This method will now return null.", false)]
        Object GetCachedValue(string topicPath);

        /// <summary>
        /// Remove cached values for the topics specified. The selector
        /// applies only to deltas which have been sent for value based
        /// topics.
        /// </summary>
        /// <param name="topics">The topics for which to remove cached values.</param>
        [Obsolete("Operations involving cached values are now only permitted to exclusive updaters which calculate deltas. This method will now do nothing.", false)]
        void RemoveCachedValues(string topics);

        /// <summary>
        /// Remove cached values for the topics specified. The selector
        /// applies only to deltas which have been sent for value based
        /// topics.
        /// </summary>
        /// <param name="topics">The topics for which to remove cached values.</param>
        [Obsolete("Operations involving cached values are now only permitted to exclusive updaters which calculate deltas. This method will now do nothing.", false)]
        void RemoveCachedValues(ITopicSelector topics);

        /// <summary>
        /// Remove all cached topic values.
        /// </summary>
        [Obsolete("Operations involving cached values are now only permitted to exclusive updaters which calculate deltas. This method will now do nothing.", false)]
        void ClearCachedValues();
    }
}
