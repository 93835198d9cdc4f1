/*
 * Encodes a message queue policy as a conflation flag byte, a throttler type code and a 32-bit
 * throttling limit.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Enums;
    using EvteNex.DiffusionCore;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;
    using System.IO;

    /// <summary>
    /// Serialiser for <see cref="IMessageQueuePolicy"/>.
    /// </summary>
    internal class MessageQueuePolicySerialiser
        : AbstractSerialiser<IMessageQueuePolicy>
    {
        /// <inheritdoc/>
        public override void Write(Stream output, IMessageQueuePolicy value)
        {
            // The flag is one for conflated and zero otherwise; the reader treats any non-zero
            // byte as set.
            EncodedDataCodec.WriteByte(output, (byte)(value.IsConflated ? 1 : 0));
            EncodedDataCodec.WriteByte(output, value.ThrottlerType.Code);
            EncodedDataCodec.WriteInt32(output, value.ThrottlingLimit);
        }

        /// <inheritdoc/>
        protected override IMessageQueuePolicy ReadUnchecked(Stream input)
        {
            var conflated = EncodedDataCodec.ReadByte(input) != 0;
            var throttleType = CodeEnum<ThrottlerType, byte>.FromCode(EncodedDataCodec.ReadByte(input));
            // Both throttle fields are read whatever the flag says, so the stream stays positioned
            // after the whole policy.
            var throttleAmount = EncodedDataCodec.ReadInt32(input);

            if (conflated)
            {
                return MessageQueuePolicy.CreateThrottled(throttleType, throttleAmount);
            }

            // A zero flag yields the unconstrained policy, and the throttle type and limit just
            // read are not used.
            return MessageQueuePolicy.Unconstrained();
        }
    }
}
