/*
 * Records a state change of an update source for one conversation, the state it left and the state
 * it entered, with equality, hashing and a text form over all three fields.
 */
using System;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Sources.Registration
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class UpdateSourceStateRequest
  {
    /// <summary>
    /// Old state of the request
    /// </summary>
    public UpdateSourceState OldState { get; private set; }

    /// <summary>
    /// New state of the request
    /// </summary>
    public UpdateSourceState NewState { get; private set; }

    /// <summary>
    /// Conversation id of the request
    /// </summary>
    public ConversationId ConversationId { get; private set; }

    public UpdateSourceStateRequest(ConversationId conversationId, UpdateSourceState oldState, UpdateSourceState newState)
    {
      ConversationId = conversationId;
      OldState = oldState;
      NewState = newState;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      return HashCode.Combine(ConversationId.GetHashCode(), OldState.GetHashCode(), NewState.GetHashCode());
    }

    /// <inheritdoc />
    public override bool Equals(Object obj)
    {
      if (obj == null)
        return false;

      if (ReferenceEquals(this, obj))
        return true;

      // The exact type check rules out derived instances.
      return obj.GetType() == GetType() && Equals((UpdateSourceStateRequest) obj);
    }

    private bool Equals(UpdateSourceStateRequest other)
    {
      // Order matters: a change from INIT to ACTIVE differs from one from ACTIVE to INIT, because
      // old and new states are compared separately.
      return Equals(OldState, other.OldState) && Equals(NewState, other.NewState) &&
             Equals(ConversationId, other.ConversationId);
    }

    /// <inheritdoc />
    public override string ToString()
    {
      // Prints the id, then the old state, then the new one.
      return String.Format("{0}[{1}, {2}, {3}]", GetType().Name, ConversationId, OldState, NewState);
    }
  }
}
