/*
 * Converts updates to and from a stream as a leading zero byte, one action byte, and then the
 * content written by the supplied content serialiser. Reading follows the same order and turns an
 * unknown action byte into InvalidDataException.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

using EvteNex.ClientInterface.Content;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.Client.Content.Update
{

    /// <summary>
    /// A serialiser for updates.
    /// </summary>
    internal class UpdateSerialiser : AbstractSerialiser<IUpdate>
    {
        /// <summary>
        /// Construct an UpdateSerialiser with the given ContentSerialiser for deserialising
        /// Content objects.
        /// </summary>
        /// @param contentSerialiser
        ///     ContentSerialiser to serialise Content objects with.
        public UpdateSerialiser(ContentSerialiser contentSerialiser) {
            theContentSerialiser = contentSerialiser;
        }

        ///<inheritdoc/>
        public override void Write(Stream output, IUpdate value) {
            // The leading byte is written for every update, but the action and content only for a
            // ContentUpdate, so any other IUpdate writes just this one byte.
            EncodedDataCodec.WriteByte(output, 0);
    
            var update = value as ContentUpdate;

            if(update != null) {
                EncodedDataCodec.WriteByte(output, update.Action.ToByte());
                theContentSerialiser.Write(output, update.Content);
            }
        }

        // Read from stream.
        override protected IUpdate ReadUnchecked(Stream input) {
            // The leading byte is read and discarded, which keeps the stream in step with what
            // Write emits.
            EncodedDataCodec.ReadByte(input);

            ContentUpdateAction action;

            try {
                // The converter rejects values above 2, and its ArgumentException is rethrown as
                // InvalidDataException so that callers see a data-format error.
                action = ContentUpdateActionConverter.FromByte(EncodedDataCodec.ReadByte(input));
            } catch(System.ArgumentException e) {
                throw new InvalidDataException(e.Message, e);
            }

            return new ContentUpdate(action, theContentSerialiser.Read(input));
        }

        private readonly ContentSerialiser theContentSerialiser;
    }
}
