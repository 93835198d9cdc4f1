/*
 * Contract for writing a value into a ByteBuffer, with a bool reporting success.
 */
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Exceptions;

namespace EvteNex.DiffusionCore.Connection.Common.IO.Serialization
{
    internal interface IByteBufferSerializer<in T>
    {
        bool Write(ByteBuffer destination, T value);
    }
}
