/*
 * Internal exception for message parse failures, derived from DeserializationException so handlers
 * of that base type also catch it.
 */
#region

using System;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialization;

#endregion

namespace EvteNex.ClientInterface.Messaging {
  internal sealed class ParseMessageException : DeserializationException {
    public ParseMessageException(string message) : base(message) {}
    /// <summary>
    /// Also keeps the underlying cause as the inner exception.
    /// </summary>
    public ParseMessageException(string message, Exception innerException) : base(message, innerException) {}
  }
}
