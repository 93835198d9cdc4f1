using System.IO;

namespace EvteNex.DiffusionCore.Serialization.Common
{
    /// <summary>
    /// Serializer for a message with no body, such as a response that carries nothing: it writes
    /// no bytes and reads none, and the value it reads is null.
    /// </summary>
    internal sealed class NullSerializer : AbstractSerializer<object>
    {
        /// <inheritdoc />
        public override void Write(Stream output, object value)
        {
            // No op.
        }

        /// <inheritdoc />
        protected override object ReadUnchecked(Stream input)
        {
            return null;
        }
    }
}
