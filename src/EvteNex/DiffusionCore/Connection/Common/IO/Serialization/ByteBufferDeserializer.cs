/*
 * Defines the outcome codes and contract for reading a typed value out of a ByteBuffer.
 */
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Exceptions;

namespace EvteNex.DiffusionCore.Connection.Common.IO.Serialization
{
    internal enum DeserializationResult
    {
        SUCCESS,
        DISCARDED,
        INSUFFICIENT_DATA,
        UNRECOGNISED,
    }

    /// <summary>
    /// Covariant in T, so a derived-type result can stand in for a base-type one.
    /// </summary>
    internal interface IDeserialized<out T>
    {
        DeserializationResult Result { get; }
        T Value { get; }
    }

    internal interface IByteBufferDeserializer<out T>
    {
        IDeserialized<T> Read(ByteBuffer source);
    }
}
