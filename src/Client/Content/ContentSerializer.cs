/*
 * Writes content as a version byte of zero followed by the encoded bytes, and reads it back the
 * same way.
 */
using System.IO;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Client.Content {
    /// <summary>
    /// A <see cref="ISerializer{TContent}"/> to read and write
    /// <see cref="IContent"/> instances.
    /// </summary>
    internal sealed class ContentSerializer : AbstractSerializer<IContent> {

        /// <summary>
        /// The version byte is read and thrown away without checking its value, so any version is
        /// accepted.
        /// </summary>
        protected override IContent ReadUnchecked(Stream input) {
            // version
            EncodedDataCodec.ReadByte(input);
            return new ContentImpl(EncodedDataCodec.ReadBytes(input));
        }

        public override void Write(Stream output, IContent value) {
            // version
            EncodedDataCodec.WriteByte(output, 0x00);
            EncodedDataCodec.WriteBytes(output, value.ToBytes());
        }
    }
}
