using System.IO;

namespace EvteNex.DiffusionCore.Serialization
{
    /// <summary>
    /// A serializer seen without its value type, as the serialization context hands it out for a
    /// <see cref="System.Type"/> looked up at run time.
    /// </summary>
    internal interface ISerializer
    {
        /// <summary>
        /// Writes a value to the given stream.
        /// </summary>
        /// <param name="output">The stream to write to.</param>
        /// <param name="value">The value to write; it must be of the serializer's value type.</param>
        /// <exception cref="IOException">If the stream fails.</exception>
        void Write(Stream output, object value);

        /// <summary>
        /// Reads a value from the given stream.
        /// </summary>
        /// <param name="input">The stream to read from.</param>
        /// <returns>The value read.</returns>
        /// <exception cref="EndOfStreamException">If the stream ends before the value does.</exception>
        object Read(Stream input);
    }
}
