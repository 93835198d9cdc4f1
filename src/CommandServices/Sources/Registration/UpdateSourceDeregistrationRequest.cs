/*
 * Wraps just the conversation id of an update source deregistration, giving it value equality and
 * a hash so that two requests for the same conversation are treated as one.
 */
using System;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Sources.Registration
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class UpdateSourceDeregistrationRequest
  {
    /// <summary>
    /// Conversation id of the request
    /// </summary>
    public ConversationId ConversationId { get; private set; }

    public UpdateSourceDeregistrationRequest(ConversationId conversationId)
    {
      ConversationId = conversationId;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      return HashCode.Combine(ConversationId.GetHashCode());
    }

    /// <inheritdoc />
    public override bool Equals(Object obj)
    {
      if (obj == null)
        return false;

      if (ReferenceEquals(this, obj))
        return true;

      // Comparing runtime types means a derived instance never equals a base instance, and the
      // private overload then compares ids through object.Equals, which copes with null ids.
      return obj.GetType() == GetType() && Equals((UpdateSourceDeregistrationRequest) obj);
    }

    private bool Equals(UpdateSourceDeregistrationRequest other)
    {
      return Equals(ConversationId, other.ConversationId);
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return String.Format("{0}[{1}]", GetType().Name, ConversationId);
    }
  }
}
