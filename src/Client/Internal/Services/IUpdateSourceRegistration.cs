using System;
using EvteNex.ClientInterface.Client.Features.Control.Topics;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    /// <summary>
    /// A feature which permits an update source to be registered.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal interface IUpdateSourceRegistration
    {
        /// <param name="topicPath">The topic path for which the source provides updates.</param>
        /// <param name="source">The update source.</param>
        void RegisterUpdateSource(string topicPath, ITopicUpdateSource source);
    }
}
