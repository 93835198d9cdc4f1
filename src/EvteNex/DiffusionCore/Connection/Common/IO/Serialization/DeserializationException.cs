using System;

namespace EvteNex.DiffusionCore.Connection.Common.IO.Serialization
{
	/// <summary>
	/// Indicates that a message could not be deserialized.
	/// </summary>
	internal class DeserializationException : Exception
	{
		/// <inheritdoc cref="Exception(string)"/>
		public DeserializationException(string message) : base(message) {}

		/// <inheritdoc cref="Exception(string,Exception)"/>
		public DeserializationException(string message, Exception ex) : base(message, ex) {}
	}
}
