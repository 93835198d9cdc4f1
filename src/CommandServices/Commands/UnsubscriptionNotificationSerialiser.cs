/*
 * Serialises an UnsubscriptionNotification as a 32-bit topic number followed by a one-byte reason
 * code, and reads them back in that same order, mapping the code to a reason through CodeEnum.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands
{
    /// <summary>
    /// Handles serialisation of <see cref="UnsubscriptionNotification"/> instances.
    /// </summary>
    internal sealed class UnsubscriptionNotificationSerialiser
        : AbstractSerialiser<UnsubscriptionNotification>
    {

        /// <inheritdoc />
        public override void Write(Stream output, UnsubscriptionNotification value)
        {
            EncodedDataCodec.WriteInt32(output, value.TopicNumber);
            // The reason is written as its byte Code, which FromCode turns back into the reason on
            // read.
            EncodedDataCodec.WriteByte(output, value.Reason.Code);
        }

        /// <inheritdoc />
        protected override UnsubscriptionNotification ReadUnchecked(Stream input)
        {
            // The fields are read in the order Write emits them, so swapping them would misalign
            // the stream.
            var topicNumber = EncodedDataCodec.ReadInt32(input);
            var unsubscribeReason =
                CodeEnum<TopicUnsubscribeReason, byte>.FromCode(EncodedDataCodec.ReadByte(input));
            return new UnsubscriptionNotification(topicNumber, unsubscribeReason);
        }
    }
}
