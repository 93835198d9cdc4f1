using System;
using System.Collections.Generic;
using System.Linq;

using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Represents a request to forward send content on behalf of another session.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    class ClientForwardSendRequest
    {
        /// <summary>
        /// The session that "sent" the content.
        /// </summary>
        public ISessionId Session { get; private set; }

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
        /// The session properties of the session that sent the content.
        /// </summary>
        public Dictionary<string, string> SessionProperties { get; private set; }

        /// <summary>
        /// The conversation identifier.
        /// </summary>
        public ConversationId ConversationId { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">The session that sent the content.</param>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="content">The content to send.</param>
        /// <param name="options">The send options.</param>
        /// <param name="properties">The properties of the session that sent the content.</param>
        /// <param name="conversationId">The conversation identifier.</param>
        public ClientForwardSendRequest(ISessionId session,
                                        string topicPath,
                                        IContent content, ITopicSendOptions options,
                                        Dictionary<string, string> properties,
                                        ConversationId conversationId)
        {
            // Only the properties are null-checked. GetHashCode dereferences the other fields, so
            // they must be non-null as well.
            Session = session;
            TopicPath = topicPath;
            Content = content;
            SendOptions = options;
            ConversationId = conversationId;
            SessionProperties = properties ?? throw new ArgumentNullException(nameof(properties));
        }

        /// <see cref="object.Equals(object)"/>
        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            if (!(obj is ClientForwardSendRequest op)) return false;
            // The properties compare as sets of key/value pairs, with the count check making the
            // one-way Except test symmetric. For example, {a=1} and {a=1,b=2} differ in count, so
            // they are not equal.
            return ConversationId.Equals(op.ConversationId)
                   && Equals(Session, op.Session)
                   && TopicPath == op.TopicPath
                   && Equals(Content, op.Content)
                   && Equals(SendOptions, op.SendOptions)
                   && SessionProperties.Count == op.SessionProperties.Count
                   && !SessionProperties.Except(op.SessionProperties).Any();
        }

        /// <see cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            // The properties are hashed by their keys and values, so that insertion order does not
            // matter, consistent with Equals.
            return HashCode.Combine(
                ConversationId.GetHashCode(),
                Session.GetHashCode(),
                TopicPath.GetHashCode(),
                Content.GetHashCode(),
                SendOptions.GetHashCode(),
                HashCode.GetKeyValueHashCode(SessionProperties));
        }
    }
}
