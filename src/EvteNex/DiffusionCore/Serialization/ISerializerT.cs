using System.IO;

namespace EvteNex.DiffusionCore.Serialization
{
    /// <summary>
    /// Writes values of type <typeparamref name="T"/> to a stream and reads them back.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    internal interface ISerializer<T>
    {
        /// <summary>
        /// Writes a value to the given stream.
        /// </summary>
        /// <param name="output">The stream to write to.</param>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">If the stream fails.</exception>
        void Write(Stream output, T value);

        /// <summary>
        /// Reads a value from the given stream.
        /// </summary>
        /// <param name="input">The stream to read from.</param>
        /// <returns>The value read.</returns>
        /// <exception cref="EndOfStreamException">If the stream ends before the value does.</exception>
        T Read(Stream input);
    }
}
