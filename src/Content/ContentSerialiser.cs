/*
 * Reads and writes content as a one-byte encoding code followed by the byte block, applying
 * encryption or compression on write and undoing it on read according to that code. When the
 * compressor gives back the same array, the content is written with encoding NONE, so the reader
 * does not try to decompress it.
 */
namespace EvteNex.ClientInterface.Content
{
    using System;
    using System.IO;

    using EvteNex.ClientInterface.Client.Content;
    using EvteNex.ClientInterface.Client.Content.Encoding;
    using EvteNex.DiffusionCore;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;

    class ContentSerialiser : AbstractSerialiser<IContent>
    {
        private readonly ICompressor theCompressor = new Client.Content.Encoding.Compressor();

        protected override IContent ReadUnchecked(Stream input)
        {
            ContentEncoding encoding = CodeEnum<ContentEncoding, byte>.FromCode(EncodedDataCodec.ReadByte(input));
            byte[] bytes = EncodedDataCodec.ReadBytes(input);

            // When encoding is null the switch is skipped and the bytes are kept exactly as read.
            if (encoding != null)
            {
                switch (encoding.Code)
                {
                    case 0: // Nothing to do
                        break;
                    case 1: // Encrypted
                        bytes = FastCrypt.Decrypt(bytes);
                        break;
                    case 2: // Compressed
                        bytes = this.theCompressor.Decompress(bytes);
                        break;
                    default:
                        // An encoding whose code is not 0, 1 or 2 cannot be decoded here, so
                        // reading stops with an exception.
                        throw new Exception(string.Format("Don't know how to handle encoding {0}", encoding));
                }
            }

            return new Content(bytes: bytes, encoding: encoding);
        }

        public override void Write(Stream output, IContent value)
        {
            ContentEncoding encoding = value.Encoding;
            byte[] toWrite = value.ToBytes();

            // Dispatches on the encoding name; any name other than COMPRESSED or ENCRYPTED writes
            // the bytes untouched with their original code.
            switch (encoding.Name)
            {
                case "COMPRESSED":
                    byte[] compressed = this.theCompressor.Compress(toWrite);
                    if (toWrite == compressed)
                    {
                        encoding = ContentEncoding.NONE;
                        break;
                    }

                    toWrite = compressed;
                    break;
                case "ENCRYPTED":
                    toWrite = FastCrypt.Encrypt(toWrite);
                    break;
                case "NONE":
                    break;
                default:
                    break;
            }

            EncodedDataCodec.WriteByte(output, encoding.Code);
            EncodedDataCodec.WriteBytes(output, toWrite);
        }
    }
}
