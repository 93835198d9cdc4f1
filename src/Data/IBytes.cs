using System.IO;

namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// A read-only sequence of bytes, the binary form of a value of any data type.
    /// </summary>
    public interface IBytes
    {
        /// <summary>
        /// Gets the number of bytes.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Returns a read-only stream over the bytes.
        /// </summary>
        /// <returns>A new stream positioned at the first byte.</returns>
        Stream AsInputStream();

        /// <summary>
        /// Returns a copy of the bytes.
        /// </summary>
        /// <returns>A new array holding the bytes.</returns>
        byte[] ToByteArray();

        /// <summary>
        /// Writes the bytes to a stream.
        /// </summary>
        /// <param name="outputStream">The stream to write to.</param>
        void CopyTo(Stream outputStream);
    }
}
