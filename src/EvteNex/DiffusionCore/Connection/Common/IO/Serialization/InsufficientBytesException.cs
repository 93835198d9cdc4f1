using System;

namespace EvteNex.DiffusionCore.Connection.Common.IO.Serialization
{
	/// <summary>
	/// An exception thrown on underflow when attempting to read a value from a buffer.
	/// </summary>
	class InsufficientBytesException : DeserializationException
	{
		/// <summary>
		/// Construct an instance with a message.
		/// </summary>
		/// <param name="message">The message.</param>
		public InsufficientBytesException (String message)
			: base (message)
		{
		}

		/// <summary>
		/// Construct an instance with a message and a cause.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="cause">The cause.</param>
		public InsufficientBytesException (String message, Exception cause)
            : base(message, cause)
		{
		}
	}
}
