/*
 * Drains the input buffer, inflates it into a reusable scratch array that only ever grows, and
 * copies the decompressed bytes into the output buffer.
 */
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.DiffusionCore.Compression
{
    internal class DiffusionInflater
    {
        byte[] theOutputBuffer = new byte[4096];

        readonly Inflater theInflater = new Inflater();

        public void Inflate(ByteBuffer inputBuffer, ByteBuffer outputBuffer)
        {
            var inputBytes = new byte[inputBuffer.Remaining];
            inputBuffer.Get(inputBytes, 0, inputBytes.Length);
            theInflater.SetInput(inputBytes);

            // The scratch array starts at the input size and doubles until one read holds the whole
            // output.
            if (theOutputBuffer.Length < inputBytes.Length)
            {
                theOutputBuffer = new byte[inputBytes.Length];
            }

            var outputLength = (int) theInflater.Inflate(theOutputBuffer);

            // A full scratch array is taken to mean more output may follow, so the array is
            // doubled and inflation is rerun from the start of the input; e.g. 10000 output bytes
            // with 4096 of scratch: 4096 is full, 8192 is full, then 16384 returns 10000.
            while (outputLength == theOutputBuffer.Length)
            {
                theOutputBuffer = new byte[theOutputBuffer.Length * 2];
                outputLength = (int) theInflater.Inflate(theOutputBuffer);
            }

            outputBuffer.Put(theOutputBuffer, 0, outputLength);
        }
    }
}
