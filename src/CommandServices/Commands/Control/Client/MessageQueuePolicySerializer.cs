using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Serializer for <see cref="IMessageQueuePolicy"/>.
    /// </summary>
    internal class MessageQueuePolicySerializer : AbstractSerializer<IMessageQueuePolicy>
    {
        public override void Write(Stream output, IMessageQueuePolicy value)
        {
            // The wire form is always 6 bytes: the conflation flag, a deletion byte that is always
            // 0, and an int32 that is always 0.
            EncodedDataCodec.WriteByte(output, (byte) (value.IsConflated ? 1 : 0));
            EncodedDataCodec.WriteByte(output, 0); // Not queue marked for deletion - 0.
            EncodedDataCodec.WriteInt32(output, 0); // Default immutable queue mutation size.
        }

        protected override IMessageQueuePolicy ReadUnchecked(Stream input)
        {
            // Any non-zero first byte counts as conflated.
            var conflated = EncodedDataCodec.ReadByte(input) != 0;
            // The two trailing fields are read and discarded only to advance the stream past them.
            // They must stay in step with Write.
            EncodedDataCodec.ReadByte(input); // Queue marked for deletion.
            EncodedDataCodec.ReadInt32(input); // Default immutable queue mutation size.

            return conflated ? MessageQueuePolicy.Conflated() : MessageQueuePolicy.Unconstrained();
        }
    }
}
