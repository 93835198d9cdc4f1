using System;
using EvteNex.ClientInterface.Conversation;

// ReSharper disable CheckNamespace
namespace EvteNex.ClientInterface.Topics.Notifications
{
    /// <summary>
    /// Internal representation of a notification request.
    /// </summary>
    ///
    /// <since>5.2</since>
    internal sealed class TopicNotificationSelection
    {
        /// <summary>
        /// The conversation ID.
        /// </summary>
        ///
        /// <value>
        /// The conversation ID.
        /// </value>
        ///
        /// <since>5.2</since>
        public ConversationId ConversationId { get; }

        /// <summary>
        /// Topic selection which the notifications cover.
        /// </summary>
        ///
        /// <value>
        /// The topic selection.
        /// </value>
        ///
        /// <since>5.2</since>
        public string TopicSelector { get; }

        /// <summary>
        /// Creates a new instance of <see cref="TopicNotificationSelection"/>.
        /// </summary>
        ///
        /// <param name="conversationId">
        /// The conversation ID.
        /// </param>
        ///
        /// <param name="topicSelector">
        /// The topic selector.
        /// </param>
        ///
        /// <since>5.2</since>
        public TopicNotificationSelection(ConversationId conversationId, string topicSelector)
        {
            ConversationId = conversationId
                ?? throw new ArgumentNullException(nameof(conversationId));
            // The selector is kept as given. An empty string is allowed here, and only null is
            // rejected.
            TopicSelector = topicSelector
                ?? throw new ArgumentNullException(nameof(topicSelector));
        }

        /// <summary>
        /// Returns the hash code.
        /// </summary>
        ///
        /// <returns>
        /// The hash code.
        /// </returns>
        ///
        /// <since>5.2</since>
        public override int GetHashCode()
        {
            return HashCode.Combine(ConversationId.GetHashCode(), TopicSelector.GetHashCode());
        }

        /// <summary>
        /// Indicates whether some other object is equal to this one.
        /// </summary>
        ///
        /// <param name="obj">
        /// The object to be compared.
        /// </param>
        ///
        /// <returns>
        /// <code>true</code> if the other object is equal, <code>false</code> otherwise.
        /// </returns>
        ///
        /// <since>5.2</since>
        public override bool Equals(object obj)
        {
            // Unlike the event classes, this uses ReferenceEquals explicitly, so the check stays a
            // reference comparison even if operators are overloaded.
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is TopicNotificationSelection topicNotificationSelection
                && ConversationId.Equals(topicNotificationSelection.ConversationId)
                && TopicSelector.Equals(topicNotificationSelection.TopicSelector);
        }

        /// <seealso cref="object.ToString()"/>
        ///
        /// <since>5.2</since>
        public override string ToString()
        {
            return $"{TopicNotificationSelectionName}({ConversationId}, {TopicSelector})";
        }

        /// <summary>
        /// This is initialized at type load, so it is set before any ToString call.
        /// </summary>
        static readonly string TopicNotificationSelectionName =
            nameof(TopicNotificationSelection);
    }
}
