/*
 * Converts a topic event registration request to and from a stream: the topic path as an encoded
 * string, then the conversation id through the injected conversation id serializer.
 */
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
  internal class TopicEventRegistrationRequestSerializer : AbstractSerializer<TopicEventRegistrationRequest>
  {
    private readonly Conversation.Conversation.ConversationIdSerializer theConversationIdSerializer;

    public TopicEventRegistrationRequestSerializer(Conversation.Conversation.ConversationIdSerializer conversationIdSerializer)
    {
      theConversationIdSerializer = conversationIdSerializer;
    }

    public override void Write(Stream output, TopicEventRegistrationRequest value)
    {
      // The path goes first, and ReadUnchecked reads in this same order, so changing one side
      // breaks the other.
      EncodedDataCodec.WriteString(output, value.TopicPath);
      theConversationIdSerializer.Write(output, value.ConversationId);
    }

    protected override TopicEventRegistrationRequest ReadUnchecked(Stream input)
    {
      var path = EncodedDataCodec.ReadString(input);
      var conversationId = theConversationIdSerializer.Read(input);
      // The constructor takes the id before the path, the reverse of the wire order.
      return new TopicEventRegistrationRequest(conversationId, path);
    }
  }
}
