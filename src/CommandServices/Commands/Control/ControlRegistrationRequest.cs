/*
 * Gives control registration requests value semantics: two requests with the same service id, path
 * and conversation id are equal and hash alike, so they can act as keys or be found again in sets.
 */
using System;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control
{
  internal class ControlRegistrationRequest : AbstractControlRequest
  {
    public ControlRegistrationRequest(int serviceId, string path, ConversationId conversationId) : base(serviceId, path, conversationId)
    {
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      return HashCode.Combine(ServiceId.GetHashCode(), ConversationId.GetHashCode(), Path.GetHashCode());
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj)) return true;

      // The is test also rejects null, and it accepts instances of derived types.
      if (!(obj is ControlRegistrationRequest)) return false;

      var other = (ControlRegistrationRequest) obj;

      return Path.Equals(other.Path) && ConversationId.Equals(other.ConversationId) &&
             ServiceId == other.ServiceId;
    }

    public override string ToString()
    {
      return string.Format("{0} : {1} : {2} : {3}", GetType().Name, Path, ConversationId, ServiceId);
    }
  }
}
