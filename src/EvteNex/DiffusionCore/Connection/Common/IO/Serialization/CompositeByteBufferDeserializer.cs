/*
 * Tries a fixed sequence of deserializers on the same bytes and returns the first result that is
 * not UNRECOGNISED. The buffer is rewound between attempts so every delegate starts at the same
 * position.
 */
using System.Linq;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.DiffusionCore.Connection.Common.IO.Serialization
{
    internal class CompositeByteBufferDeserializer<T> : IByteBufferDeserializer<T>
    {
        private readonly IByteBufferDeserializer<T>[] theDelegates;

        private readonly Deserialized<T> unrecognised = new Deserialized<T>(default(T), DeserializationResult.UNRECOGNISED);

        private CompositeByteBufferDeserializer(IByteBufferDeserializer<T>[] delegates)
        {
            theDelegates = delegates;
        }

        public static IByteBufferDeserializer<TPayload> Of<TPayload>(params IByteBufferDeserializer<TPayload>[] delegates)
        {
            return new CompositeByteBufferDeserializer<TPayload>(delegates);
        }

        public IDeserialized<T> Read(ByteBuffer source)
        {
            var position = source.Position;

            // The query is lazy, so each delegate's Read runs only when the foreach reaches it,
            // after the previous delegate was rejected and the position reset. Materialising it
            // first would run every delegate back to back with no rewinds.
            var result = from deserializer in theDelegates
                         select deserializer.Read(source);

            foreach (var deserialized in result)
            {
                if (deserialized.Result != DeserializationResult.UNRECOGNISED)
                {
                    // INSUFFICIENT_DATA and DISCARDED also end the search here.
                    return deserialized;
                }
                else
                {
                    source.Position = position;
                }
            }

            // Reached when every delegate declined or none were given, with the position back
            // where it started.
            return unrecognised;
        }
    }
}
