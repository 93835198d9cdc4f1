/*
 * Serialises topic send options as a one-byte priority code followed by the header list, and
 * rebuilds SendOptions from them on read.
 */
namespace EvteNex.ClientInterface.CommandServices.Types
{
    using System.Collections.Generic;
    using System.IO;

    using EvteNex.ClientInterface.Client;
    using EvteNex.ClientInterface.Client.Types;
    using EvteNex.DiffusionCore;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;

    class SendOptionsSerialiser : AbstractSerialiser<ITopicSendOptions>
    {
        public override void Write(Stream output, ITopicSendOptions value)
        {
            // The priority code is written as one byte, and read maps that byte back
            // through FromCode.
            EncodedDataCodec.WriteByte(
                output: output,
                value: value.Priority.Code);
            // Headers follow the priority and use the base class string-list encoding, which
            // ReadStrings in ReadUnchecked reads back from the same position.
            this.WriteStrings(
                output: output,
                value: value.HeadersList);
        }

        protected override ITopicSendOptions ReadUnchecked(Stream input)
        {
            SendOptionsPriority priority = CodeEnum<SendOptionsPriority, byte>.FromCode(EncodedDataCodec.ReadByte(input));
            // Headers must be read after the priority byte, matching the order Write uses.
            List<string> headers = this.ReadStrings(input);
            return new SendOptions(
                priority: priority, 
                headers: headers);
        }
    }
}
