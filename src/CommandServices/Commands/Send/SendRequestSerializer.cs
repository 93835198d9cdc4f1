/*
 * Writes a send request as topic path, content and send options in that order, using the shared
 * string codec and the two injected serializers, and reads them back the same way to rebuild the
 * request.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.CommandServices.Types;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Send
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class SendRequestSerializer : AbstractSerializer<SendRequest>
  {
    private readonly ContentSerializer theContentSerializer;
    private readonly SendOptionsSerializer theSendOptionsSerializer;

    public SendRequestSerializer(ContentSerializer contentSerializer, SendOptionsSerializer sendOptionsSerializer)
    {
      theContentSerializer = contentSerializer;
      theSendOptionsSerializer = sendOptionsSerializer;
    }

    public override void Write(Stream output, SendRequest value)
    {
      // These three writes fix the wire layout, and ReadUnchecked must consume the fields in the
      // same sequence or each field would be decoded by the wrong reader.
      EncodedDataCodec.WriteString(output, value.TopicPath);
      theContentSerializer.Write(output, value.Content);
      theSendOptionsSerializer.Write(output, value.SendOptions);
    }

    protected override SendRequest ReadUnchecked(Stream input)
    {
      var topicPath = EncodedDataCodec.ReadString(input);
      var content = theContentSerializer.Read(input);
      var sendOptions = theSendOptionsSerializer.Read(input);
      return new SendRequest(topicPath, content, sendOptions);
    }
  }
}
