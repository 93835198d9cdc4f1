using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control
{
  /// <summary>
  /// Shared fields of control requests. It defines no equality, so subclasses supply their own.
  /// </summary>
  internal class AbstractControlRequest
  {
    /// <summary>
    /// Id of the service sending the control request.
    /// </summary>
    public int ServiceId { get; private set; }

    /// <summary>
    /// The path of the object for which this request originated.
    /// </summary>
    public string Path { get; private set; }

    /// <summary>
    /// Conversation id of the session making the request.
    /// </summary>
    public ConversationId ConversationId { get; private set; }

    public AbstractControlRequest(int serviceId, string path, ConversationId conversationId)
    {
      ServiceId = serviceId;
      Path = path;
      ConversationId = conversationId;
    }
  }
}
