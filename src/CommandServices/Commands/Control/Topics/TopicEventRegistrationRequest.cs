/*
 * Pairs a conversation id with a topic path to name one topic event registration, with equality,
 * hashing and a readable form built on those two fields.
 */
using System;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
  internal class TopicEventRegistrationRequest
  {
    /// <summary>
    /// ConversationId for the request.
    /// </summary>
    public ConversationId ConversationId { get; private set; }

    /// <summary>
    /// Topic Path.
    /// </summary>
    public string TopicPath { get; private set; }

    public TopicEventRegistrationRequest(ConversationId cid, string topicPath)
    {
      ConversationId = cid;
      TopicPath = topicPath;
    }

    protected bool Equals(TopicEventRegistrationRequest other)
    {
      // The static Equals overloads accept null on either side, so two requests with null paths or
      // null ids still compare equal.
      return Equals(ConversationId, other.ConversationId) && string.Equals(TopicPath, other.TopicPath);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Requires the exact type, so an instance of a derived class never equals this one.
      return obj.GetType() == typeof(TopicEventRegistrationRequest) && Equals((TopicEventRegistrationRequest)obj);
    }

    public override int GetHashCode()
    {
      return HashCode.Combine(ConversationId.GetHashCode(), TopicPath.GetHashCode());
    }

    public override string ToString()
    {
      return String.Format("{0}[{1}, {2}]", GetType().Name, ConversationId, TopicPath);
    }
  }
}
