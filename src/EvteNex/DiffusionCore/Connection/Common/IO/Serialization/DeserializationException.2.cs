/*
 * Signals a failure while deserializing input, carrying a message and, when given, the exception
 * that caused it.
 */
using System;

namespace EvteNex.DiffusionCore.Connection.Common.IO.Serialization
{
    internal class DeserializationException : Exception
    {
        public DeserializationException(string message) : base(message)
        {
        }

        public DeserializationException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
