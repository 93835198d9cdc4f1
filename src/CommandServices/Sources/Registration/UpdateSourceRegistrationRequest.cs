/*
 * Describes a request to register an update source on a topic, identified by conversation id and
 * topic path, with value equality, hashing and a text form over those two fields.
 */
using System;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Sources.Registration
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class UpdateSourceRegistrationRequest
  {
    /// <summary>
    /// Path of the topic on which to register the update source.
    /// </summary>
    public string TopicPath { get; private set; }

    /// <summary>
    /// Conversation id of the request
    /// </summary>
    public ConversationId ConversationId { get; private set; }

    public UpdateSourceRegistrationRequest(ConversationId conversationId, String topicPath)
    {
      ConversationId = conversationId;
      TopicPath = topicPath;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      return HashCode.Combine(TopicPath.GetHashCode(), ConversationId.GetHashCode());
    }

    /// <inheritdoc />
    public override bool Equals(Object obj)
    {
      if (obj == null)
        return false;

      if (ReferenceEquals(this, obj))
        return true;

      // An exact runtime type match is required, so objects of a derived class never compare equal
      // to this one.
      return obj.GetType() == GetType() && Equals((UpdateSourceRegistrationRequest) obj);
    }

    private bool Equals(UpdateSourceRegistrationRequest other)
    {
      // The static Equals calls let null paths or null ids on both sides count as equal.
      return Equals(TopicPath, other.TopicPath) && Equals(ConversationId, other.ConversationId);
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return String.Format("{0}[{1}, {2}]", GetType().Name, ConversationId, TopicPath);
    }
  }
}
