using System;
using EvteNex.ClientInterface.Data.Diff;

namespace EvteNex.ClientInterface.Data.Binary
{
    /// <summary>
    /// IBinary type implementation.
    /// </summary>
    internal sealed class Binary : Bytes, IBinary
    {
        /// <summary>
        /// Lazy initialized table.
        /// </summary>
        private static readonly Lazy<BinaryDeltaType<IBinary, Binary>> BINARY_DELTA_TYPE =
            new Lazy<BinaryDeltaType<IBinary, Binary>>(
                () => new BinaryDeltaType<IBinary, Binary>(
                    x => (Binary)x,
                    x => x,
                    x => new Binary(x.Buffer, x.Offset, x.Length)
                    ));

        /// <summary>
        /// Gets the core binary delta value converter object.
        /// </summary>
        public static BinaryDeltaType<IBinary, Binary> BinaryDeltaType
        {
            // Lazy creates the delta type once, on first use, and is thread-safe by default.
            get { return BINARY_DELTA_TYPE.Value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The encapsulated byte array.</param>
        /// <param name="offset">The starting offset.</param>
        /// <param name="length">The value length.</param>
        public Binary(byte[] value, int offset, int length)
            : base(value, offset, length) {}

        /// <inheritdoc />
        public IBinary Apply(IBinaryDelta delta)
        {
            return BinaryDeltaType.Apply(this, delta);
        }

        /// <inheritdoc />
        public IBinaryDelta Diff(IBinary original)
        {
            // The argument order is reversed: the receiver is the new value and the argument is
            // the original.
            return BinaryDeltaType.Diff(original, this);
        }
    }
}
