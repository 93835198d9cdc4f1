/*
 * Holds a topic path, event type and conversation id for a topic event, with equality and hashing
 * over all three so that matching requests can be looked up or deduplicated.
 */
using System;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
  internal class TopicEventRequest
  {
    /// <summary>
    /// Topic Path.
    /// </summary>
    public string TopicPath { get; private set; }

    /// <summary>
    /// The updater event type of the request.
    /// </summary>
    public TopicEventType EventType { get; private set; }

    /// <summary>
    /// The conversation id of the request
    /// </summary>
    public ConversationId ConversationId { get; }

    public TopicEventRequest(string topicPath, TopicEventType eventType, ConversationId conversationId)
    {
      ConversationId = conversationId;
      TopicPath = topicPath;
      EventType = eventType;
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj)) return true;

      // as yields null for null or for any object that is not a TopicEventRequest, and the null
      // check turns that into false; the string == compares path contents.
      var request = obj as TopicEventRequest;
      return request != null && 
        ConversationId.Equals(request.ConversationId) &&
        TopicPath == request.TopicPath && 
        EventType == request.EventType;
    }

    public override int GetHashCode()
    {
      // Hashes the same three fields that Equals compares.
      return HashCode.Combine(ConversationId.GetHashCode(), TopicPath.GetHashCode(), EventType.GetHashCode());
    }
  }
}
