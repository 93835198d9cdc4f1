using System.IO;
using System.IO.Compression;

namespace EvteNex.ClientInterface.Client.Content.Encoding
{
    internal class Compressor : ICompressor
    {
        /// <summary>
        /// Accepts a block of bytes and compresses it.
        /// </summary>
        /// <param name="bytes">The block of bytes to compress.</param>
        /// <returns>The compressed block of bytes.</returns>
        public byte[] Compress(byte[] bytes)
        {
            // An empty array is returned as is, not as a gzip stream, so Decompress must also pass
            // empty input through unchanged.
            if (bytes.Length == 0)
            {
                // Don't attempt to compress an empty array.
                return bytes;
            }

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // leaveOpen is true and the gzip stream is disposed before ToArray, so the trailer
                // is flushed into the memory stream before it is read.
                using (GZipStream gzipStream =
                           new GZipStream(memoryStream, CompressionMode.Compress, true))
                {
                    gzipStream.Write(bytes, 0, bytes.Length);
                }

                return memoryStream.ToArray();
            }
        }
        /// <summary>
        /// Accepts a block of bytes and decompresses it.
        /// </summary>
        /// <param name="bytes">The block of bytes to decompress.</param>
        /// <returns>The decompressed block of bytes..</returns>
        public byte[] Decompress(byte[] bytes)
        {
            if (bytes.Length == 0)
            {
                // Don't attempt to decompress an empty array.
                return bytes;
            }

            using (GZipStream decompressionStream =
                       new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress, true))
            {
                // Output is read in 64 KB pieces until Read returns 0, so the result size is not
                // limited by the buffer.
                byte[] buffer = new byte[0x10000];

                using (MemoryStream decompressedData = new MemoryStream())
                {
                    int byteCount;

                    while ((byteCount = decompressionStream.Read(buffer, 0, 0x10000)) > 0)
                    {
                        decompressedData.Write(buffer, 0, byteCount);
                    }

                    return decompressedData.ToArray();
                }
            }
        }
    }
}
