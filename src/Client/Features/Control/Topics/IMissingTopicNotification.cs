using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The notification that a session used a topic path that does not exist.
    /// </summary>
    public interface IMissingTopicNotification
    {
        /// <summary>
        /// Gets the identity of the session that used the missing topic.
        /// </summary>
        ISessionId SessionId { get; }

        /// <summary>
        /// Gets the path of the missing topic: the path prefix of the selector that was used.
        /// </summary>
        string TopicPath { get; }

        /// <summary>
        /// Gets the expression of the topic selector that was used.
        /// </summary>
        string TopicSelectorExpression { get; }

        /// <summary>
        /// Gets the topic selector that was used.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        ITopicSelector TopicSelector { get; }

        /// <summary>
        /// Gets the session properties of the session that used the missing topic.
        /// </summary>
        Dictionary<string, string> SessionProperties { get; }

        /// <summary>
        /// Gets the names of all the selected servers.
        /// </summary>
        List<string> ServerNames { get; }
    }
}
