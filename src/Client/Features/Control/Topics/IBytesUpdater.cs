using System;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// INTERNAL: Will be removed in a future release.
    /// </summary>
    /// <seealso cref="ITopicUpdater"/>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal interface IBytesUpdater : ITopicUpdater
    {
        /// <param name="topicPath">path of the topic to advertise.</param> 
        /// <param name="value"> new data of a topic.</param> 
        /// <param name="context"> call back context.</param>              
        void UpdateBytes<TContext>(string topicPath
            , IInternalBytes value
            , TContext context
            , ITopicUpdaterUpdateContextCallback<TContext> callback);

        /// <param name="topicPath">path of the topic to advertise.</param> 
        /// <param name="delta"> The new value for a topic.</param> 
        /// <param name="context"> call back context.</param>      
        void ApplyDelta<TContext>(string topicPath
            , IInternalBytes delta
            , TContext context
            , ITopicUpdaterUpdateContextCallback<TContext> callback);
    }
}
