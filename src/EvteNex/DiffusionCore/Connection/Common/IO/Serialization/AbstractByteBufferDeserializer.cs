/*
 * Base for deserializers that read one value of T from a ByteBuffer. Subclasses override DoRead
 * and report outcomes through the Success, Discarded, InsufficientData and Unrecognised helpers,
 * while Read turns a buffer underflow into an insufficient-data result.
 */
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.ClientInterface;

namespace EvteNex.DiffusionCore.Connection.Common.IO.Serialization
{
    internal abstract class AbstractByteBufferDeserializer<T> :
         IByteBufferDeserializer<T>
    {
        /// <summary>
        /// The non-success results hold default(T) and are built once per instance, so the helpers
        /// return the same objects instead of allocating on each call.
        /// </summary>
        private readonly Deserialized<T> discarded = new Deserialized<T>(default(T), DeserializationResult.DISCARDED);

        private readonly Deserialized<T> insufficientData =
            new Deserialized<T>(default(T), DeserializationResult.INSUFFICIENT_DATA);

        private readonly Deserialized<T> unrecognised =
            new Deserialized<T>(default(T), DeserializationResult.UNRECOGNISED);

        protected virtual IDeserialized<T> DoRead(ByteBuffer source)
        {
            return null;
        }

        protected IDeserialized<T> Success(T value)
        {
            return new Deserialized<T>(value, DeserializationResult.SUCCESS);
        }

        protected IDeserialized<T> Discarded()
        {
            return discarded;
        }

        protected IDeserialized<T> InsufficientData()
        {
            return insufficientData;
        }

        protected IDeserialized<T> Unrecognised()
        {
            return unrecognised;
        }

        public IDeserialized<T> Read(ByteBuffer source)
        {
            try
            {
                // A subclass needs no bounds checks of its own: running out of bytes mid-read
                // throws BufferUnderflowException, which is caught below.
                return DoRead(source);
            }
            catch (BufferUnderflowException)
            {
                return insufficientData;
            }
        }
    }
}
