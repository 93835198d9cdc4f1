/*
 * Writes an AddTopicResult as a single byte and reads it back, rejecting any byte outside the
 * accepted range.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serialiser class for <see cref="AddTopicResult"/>.
    /// </summary>
    internal sealed class AddTopicResultSerialiser : AbstractSerialiser<AddTopicResult>
    {
        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, AddTopicResult value)
        {
            EncodedDataCodec.WriteByte(output, (byte) value);
        }

        /// <inheritdoc></inheritdoc>
        protected override AddTopicResult ReadUnchecked(Stream input)
        {
            var result = EncodedDataCodec.ReadByte(input);
            // Only 0 and 1 are accepted. A byte of 2 or more throws InvalidDataException naming
            // the value instead of being cast to an undefined result.
            if (result > 1)
            {
                throw new InvalidDataException(string.Format("Invalid 'add topic' result {0}.", result));
            }
            return (AddTopicResult)result;
        }
    }
}
