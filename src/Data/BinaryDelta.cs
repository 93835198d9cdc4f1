namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// A binary delta held in its binary form, as <see cref="BinaryDeltaType{TValue, TValueImpl}"/>
    /// writes and reads it.
    /// </summary>
    internal sealed class BinaryDelta : Bytes, IBinaryDelta
    {
        /// <summary>
        /// Creates a delta over an array segment, without copying it.
        /// </summary>
        /// <param name="value">The array.</param>
        /// <param name="offset">The index of the first byte.</param>
        /// <param name="length">The number of bytes.</param>
        public BinaryDelta(byte[] value, int offset, int length)
            : base(value, offset, length)
        {
        }
    }
}
