/*
 * Decompresses the byte array given to SetInput with SharpZipLib's InflaterInputStream, using a
 * single Read into the caller's space and returning the count that Read reported. Each call wraps
 * the stored input in a new MemoryStream, so repeated calls restart from the first compressed
 * byte. Empty input returns 0 without touching the destination.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.DiffusionCore.Compression
{
    internal class Inflater
    {
        byte[] theInputBuffer;

        public void SetInput(byte[] buffer)
        {
            theInputBuffer = buffer;
        }

        public long Inflate(byte[] b)
        {
            int length = 0;
            if (theInputBuffer.Length != 0)
            {
                using (var ms = new MemoryStream(theInputBuffer))
                {
                    using (
                        var inflaterInputStream =
                            new InflaterInputStream(ms))
                    {
                        length = inflaterInputStream.Read(b, 0, b.Length);
                    }
                }
            }
            return length;
        }
        public long Inflate(ByteBuffer b)
        {
            int length = 0;
            if (theInputBuffer.Length != 0)
            {
                using (var ms = new MemoryStream(theInputBuffer))
                {
                    using (
                        var inflaterInputStream =
                            new InflaterInputStream(ms))
                    {
                        // This overload writes from index 0 of the buffer's backing array up to
                        // its Capacity, ignoring its Position, and leaves the buffer's Position
                        // and Limit unchanged.
                        length = inflaterInputStream.Read(b.Bytes, 0,
                            b.Capacity);
                    }
                }
            }
            return length;
        }
    }
}
