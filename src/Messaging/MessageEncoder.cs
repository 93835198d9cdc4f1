using System.IO;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.ClientInterface.Messaging
{
    /// <summary>
    /// Encodes and decodes messages.
    /// </summary>
    internal static class MessageEncoder
    {
        /// <summary>
        /// Decodes the message contained in the buffer of the specified type and using the specified encoding.
        /// </summary>
        /// <param name="encoding">
        /// The encoding of the message to decode.
        /// </param>
        /// <param name="source">
        /// The buffer containing the message to decode.
        /// </param>
        /// <returns>
        /// The decoded message.
        /// </returns>
        public static IInternalBytes Decode(MessageEncoding encoding, ByteBuffer source)
        {
            // Only ZLIB is decompressed. Every other encoding passes the remaining bytes through
            // unchanged.
            if (encoding != MessageEncoding.NONE && encoding == MessageEncoding.ZLIB)
            {
                return DecodeZLib();
            }
            else
            {
                return Bytes.FromByteBuffer(source);
            }

            IInternalBytes DecodeZLib()
            {
                //
                // This decoder is based on the ZLIB specification defined in RFC 1950,
                // and on the specification defined in RFC 1951.
                // See: https://www.ietf.org/rfc/rfc1950.txt
                //      https://www.ietf.org/rfc/rfc1951.txt
                //

                // Read the header.
                byte cmf = source.Get();
                // Reading the two header bytes moves the position past them, so the deflate stream
                // below starts at the compressed data.
                byte flg = source.Get();

                // Check header.
                if (((cmf & 0x0F) != 0x08) || ((flg & 0x20) != 0))
                {
                    // The low nibble of CMF must be 8 (deflate), and FLG bit 0x20 (a preset
                    // dictionary) must be clear, because no dictionary is supplied.
                    throw new InvalidDataException(
                        string.Format("Unrecognized compression format. Header bytes: {0:X2}{1:X2}",
                            cmf,
                            flg));
                }

                // Allocated buffers.
                using (var decompressed = new MemoryStream(source.Remaining))
                using (var input = new MemoryStream(source.Bytes, source.Position, source.Remaining, false))
                using (var deflateCodec = new System.IO.Compression.DeflateStream(input, System.IO.Compression.CompressionMode.Decompress, false))
                {
                    // Decompresses all remaining bytes. Any trailing checksum is not verified
                    // here.
                    deflateCodec.CopyTo(decompressed);
                    // The position is rewound so the result can be read from the start.
                    decompressed.Position = 0;
                    // Marks the whole source as consumed, because the deflate stream read from a
                    // separate view of its array.
                    source.Position = source.Limit;

                    // *Copies* the memory stream buffer to a new array. Which is an inefficiency we can remove eventually.
                    return Bytes.FromMemoryStream(decompressed);
                }
            }
        }
    }
}
