/*
 * Encodes send options as the priority code in one byte followed by the header strings, and
 * rebuilds SendOptions from the same two fields in the same order.
 */
using System.IO;
using EvteNex.ClientInterface.Client;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
 
namespace EvteNex.ClientInterface.CommandServices.Types
{
  internal class SendOptionsSerializer : AbstractSerializer<ITopicSendOptions>
  {
    public override void Write(Stream output, ITopicSendOptions value)
    {
      EncodedDataCodec.WriteByte(output, value.Priority.Code);
      WriteStrings(output, value.HeadersList);
    }

    protected override ITopicSendOptions ReadUnchecked(Stream input)
    {
      // The priority must be read first because it was written first.
      var priority = CodeEnum<SendOptionsPriority, byte>.FromCode(EncodedDataCodec.ReadByte(input));
      var headers = ReadStrings(input);
      return new SendOptions(priority, headers);
    }

  }
}
