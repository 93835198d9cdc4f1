/*
 * Compresses the byte array given to SetInput into a new array, using SharpZipLib's
 * DeflaterOutputStream over a MemoryStream, and returns the compressed length. SetInput must be
 * called first, and an empty input yields an empty array and 0 without compressing.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace EvteNex.DiffusionCore.Compression
{
    internal class Deflater
    {
        byte[] theInputBuffer;

        public void SetInput(byte[] buffer)
        {
            theInputBuffer = buffer;
        }

        public long Deflate(out byte[] b)
        {
            long bytesWritten = 0;
            if (theInputBuffer.Length != 0)
            {
                using (var ms = new MemoryStream())
                {
                    using (
                        var deflaterOutputStream =
                            new DeflaterOutputStream(ms))
                    {
                        deflaterOutputStream.Write(
                            theInputBuffer, 0, theInputBuffer.Length);
                    }
                    // ToArray runs after the inner using has disposed the deflate stream, so its
                    // final compressed bytes are already in the MemoryStream.
                    b = ms.ToArray();
                    bytesWritten = b.Length;
                }
            }
            else
            {
                b = new byte[0];
            }
            return bytesWritten;
        }
    }
}
