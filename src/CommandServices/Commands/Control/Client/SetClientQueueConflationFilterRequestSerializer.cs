/*
 * Encodes the two filter requests. The conflation request is written as its filter string followed
 * by one flag byte, and the close request as its filter string alone. Each reader consumes the
 * fields in the order its matching writer emits them.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Serializer for <see cref="SetClientQueueConflationFilterRequest" />.
    /// </summary>
    ///
    /// <since>5.5</since>
    internal class SetClientQueueConflationFilterRequestSerializer : AbstractSerializer<SetClientQueueConflationFilterRequest>
    {
        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        /// <param name="output">the output</param>
        /// <param name="value">the value</param>
        public override void Write(Stream output, SetClientQueueConflationFilterRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Filter);
            // True is sent as 1 and false as 0.
            EncodedDataCodec.WriteByte(output, (byte) (value.Conflate ? 1 : 0));
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        protected override SetClientQueueConflationFilterRequest ReadUnchecked(Stream input)
        {
            var filter = EncodedDataCodec.ReadString(input);
            var conflate = EncodedDataCodec.ReadByte(input);
            // Only a byte of exactly 1 reads as true; any other value, not just 0, becomes false.
            return new SetClientQueueConflationFilterRequest(filter, conflate == 1);
        }
    }

    /// <summary>
    /// Serializer for <see cref="CloseClientFilterRequest" />.
    /// </summary>
    ///
    /// <since>5.6</since>
    internal class CloseClientFilterRequestSerializer : AbstractSerializer<CloseClientFilterRequest>
    {
        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        /// <param name="output">the output</param>
        /// <param name="value">the value</param>
        public override void Write(Stream output, CloseClientFilterRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Filter);
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        protected override CloseClientFilterRequest ReadUnchecked(Stream input)
        {
            // The whole request is this one string.
            return new CloseClientFilterRequest(EncodedDataCodec.ReadString(input));
        }
    }
}
