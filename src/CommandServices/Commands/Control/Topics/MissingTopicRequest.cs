using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Encapsulates a missing topic request.
    /// </summary>
    internal class MissingTopicRequest
    {
        /// <summary>
        /// The selector causing missing topic.
        /// </summary>
        public string Selector { get; private set; }

        /// <summary>
        /// Id of conversation which triggers the notification.
        /// </summary>
        public ConversationId ConversationId { get; }

        /// <summary>
        /// The session properties.
        /// </summary>
        public Dictionary<string, string> SessionProperties { get; private set; }

        /// <summary>
        /// The list of all selected servers.
        /// </summary>
        public List<string> Servers { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="selector">the selector causing missing topic.</param>
        /// <param name="sessionProperties">the session properties.</param>
        /// <param name="servers">the list of all selected servers.</param>
        /// <param name="conversationId">ID of conversation which triggers the notification</param>
        public MissingTopicRequest(string selector,
            Dictionary<string, string> sessionProperties,
            List<string> servers,
            ConversationId conversationId)
        {
            // No argument is checked for null here, yet Equals, GetHashCode and ToString
            // dereference every field.
            ConversationId = conversationId;
            Selector = selector;
            SessionProperties = sessionProperties;
            Servers = servers;
        }

        /// <see cref="Object.GetHashCode()"/>
        public override int GetHashCode()
        {
            // Properties hash by key and value and servers by value, matching the content
            // comparison in Equals.
            return HashCode.Combine(
                ConversationId.GetHashCode(),
                Selector.GetHashCode(),
                HashCode.GetKeyValueHashCode(SessionProperties),
                HashCode.GetValueHashCode(Servers));
        }

        /// <see cref="Object.Equals(object)"/>
        public override bool Equals(object obj)
        {
            if (obj == this) return true;
            var asMissingTopic = obj as MissingTopicRequest;

            // SequenceEqual compares in enumeration order, so two dictionaries with the same
            // entries in a different order can compare unequal while hashing alike.
            return asMissingTopic != null
                && ConversationId.Equals(asMissingTopic.ConversationId)
                && Selector.Equals(asMissingTopic.Selector)
                && SessionProperties.SequenceEqual(asMissingTopic.SessionProperties)
                && Servers.SequenceEqual(asMissingTopic.Servers);
        }

        /// <see cref="Object.ToString()"/>
        public override string ToString()
        {
            // Renders each property as "{key : value}" inside brackets, for example "[ {a : 1}, {b
            // : 2}]".
            var properties = "[ " + string.Join(", ",
                SessionProperties.Select(x => "{" + x.Key + " : " + x.Value + "}")) + "]";
            var servers = "[" + string.Join(", ", Servers) + "]";

            return string.Format("{0}({1}, {2}, {3}, {4})",
                GetType().Name, Selector, properties, servers, ConversationId);
        }
    }
}
