/*
 * Drains every remaining byte of the input buffer, deflates it, and writes the result to the
 * output buffer only when it is strictly shorter than the input.
 */
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Exceptions;

namespace EvteNex.DiffusionCore.Compression
{
    internal class DiffusionDeflater
    {
        private readonly Deflater theDeflater = new Deflater();

        public void Deflate(ByteBuffer inputBuffer, ByteBuffer outputBuffer)
        {
            byte[] inputBytes = new byte[inputBuffer.Remaining];
            inputBuffer.Get(inputBytes, 0, inputBytes.Length);
            theDeflater.SetInput(inputBytes);
            byte[] outputBytes;
            long outputLength = theDeflater.Deflate(out outputBytes);

            // Output that is not smaller than the input is refused, e.g. 10 input bytes
            // compressing to 12, or an empty input giving 0 >= 0; the output buffer is then left
            // untouched.
            if (outputLength >= inputBytes.Length)
            {
                throw new NotCompressedException();
            }
            outputBuffer.Put(outputBytes, 0, (int) outputLength);
        }
    }
}
