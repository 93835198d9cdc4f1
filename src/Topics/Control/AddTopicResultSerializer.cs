/*
 * Writes and reads an AddTopicResult as a single byte holding its numeric value.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Control {

    /// <summary>
    /// Serializer of topic add request result content.
    /// </summary>
    sealed internal class AddTopicResultSerializer : AbstractSerializer<AddTopicResult>
    {
        /// <inheritdoc/>
        public override void Write(Stream output, AddTopicResult value)
        {
            EncodedDataCodec.WriteByte(output, (byte)value);
        }

        /// <inheritdoc/>
        protected override AddTopicResult ReadUnchecked(Stream input)
        {
            var index = EncodedDataCodec.ReadByte(input);
            // Only bytes 0 and 1 are cast to AddTopicResult. Any larger byte throws
            // InvalidDataException instead of being cast.
            if (index > 1)
            {
                throw new InvalidDataException(string.Format("Invalid 'add topic' result {0}.", index));
            }
            return (AddTopicResult)index;
        }
    }
}
