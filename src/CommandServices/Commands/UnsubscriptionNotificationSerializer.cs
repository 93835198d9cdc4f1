/*
 * Encodes a notification as an Int32 topic number followed by one byte holding the reason's code.
 * On reading, CodeEnum maps that byte back to a reason.
 */
using System.IO;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using EvteNex.ClientInterface.Client.Features;

namespace EvteNex.ClientInterface.CommandServices.Commands
{
    internal sealed class UnsubscriptionNotificationSerializer :
        AbstractSerializer<UnsubscriptionNotification>
    {
        public override void Write(Stream output, UnsubscriptionNotification value)
        {
            EncodedDataCodec.WriteInt32(output, value.TopicNumber);
            EncodedDataCodec.WriteByte(output, value.Reason.Code);
        }

        protected override UnsubscriptionNotification ReadUnchecked(Stream input)
        {
            // Arguments are evaluated left to right, so the topic number is read before the reason
            // byte, matching the write order.
            return new UnsubscriptionNotification(
                EncodedDataCodec.ReadInt32(input),
                CodeEnum<TopicUnsubscribeReason, byte>.FromCode(EncodedDataCodec.ReadByte(input)));
        }
    }
}
