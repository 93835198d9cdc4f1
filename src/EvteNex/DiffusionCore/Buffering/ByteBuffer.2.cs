/*
 * Two exception types that carry only a message, for buffer underflow and overflow conditions.
 */
using System;

namespace EvteNex.DiffusionCore.Buffering
{
    public class BufferUnderflowException : Exception
    {
        public BufferUnderflowException(string message) : base(message) {}
    }

    public class BufferOverflowException : Exception
    {
        public BufferOverflowException(string message) : base(message) {}
    }
}
