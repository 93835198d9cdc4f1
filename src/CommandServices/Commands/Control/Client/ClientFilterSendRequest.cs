using System;

using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Represents a request to send content to all the sessions matching a specified filter.
    /// </summary>
    class ClientFilterSendRequest
    {
        /// <summary>
        /// Session filter.
        /// </summary>
        public string SessionFilter { get; private set; }

        /// <summary>
        /// The path of the topic sending.
        /// </summary>
        public string TopicPath { get; private set; }

        /// <summary>
        /// The content to send.
        /// </summary>
        public IContent Content { get; private set; }

        /// <summary>
        /// Additional options.
        /// </summary>
        public ITopicSendOptions SendOptions { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sessionFilter">The session filter.</param>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="content">The content to send.</param>
        /// <param name="options">The send options.</param>
        public ClientFilterSendRequest(string sessionFilter, string topicPath, IContent content,
            ITopicSendOptions options)
        {
            // No field is null-checked here, but GetHashCode and ToString dereference them, so
            // callers must pass non-null values.
            SessionFilter = sessionFilter;
            TopicPath = topicPath;
            Content = content;
            SendOptions = options;
        }

        /// <see cref="object.Equals(object)"/>
        protected bool Equals(ClientFilterSendRequest other)
        {
            // Content and options compare through Object.Equals, which tolerates null. Only
            // GetHashCode would fail on null.
            return
                String.Equals(SessionFilter, other.SessionFilter) &&
                String.Equals(TopicPath, other.TopicPath) &&
                Object.Equals(Content, other.Content) &&
                Object.Equals(SendOptions, other.SendOptions);
        }

        /// <see cref="object.Equals(object)"/>
        public override bool Equals(Object obj)
        {
            if (Object.ReferenceEquals(null, obj)) return false;
            if (Object.ReferenceEquals(this, obj)) return true;
            // This requires the exact type and not a subclass, so that a derived request never
            // equals a base one.
            return obj.GetType() == typeof(ClientFilterSendRequest) && Equals((ClientFilterSendRequest)obj);
        }

        /// <see cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            // This hashes the same four fields that Equals compares.
            return HashCode.Combine(
                SessionFilter.GetHashCode(),
                TopicPath.GetHashCode(),
                Content.GetHashCode(),
                SendOptions.GetHashCode());
        }

        /// <see cref="object.ToString"/>
        public override String ToString()
        {
            // The content is shown by length only.
            return $@"{GetType().Name}[{SessionFilter}, {TopicPath}, {SendOptions}, {Content.Length} bytes]";
        }
    }
}
