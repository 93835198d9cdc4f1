using System;
using EvteNex.DiffusionCore.Connection.Sockets;

namespace EvteNex.DiffusionCore.Buffering
{
	/// <summary>
	/// Thrown when an operation that would take the position property of this buffer past its limit is attempted.
	/// Attention: Don't change the structure of this file without coordinating with the server and updating the API version.
	/// </summary>
	public class BufferUnderflowException : Exception
	{
		/// <inheritdoc cref="Exception(string)"/>
		public BufferUnderflowException(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// Thrown when an attempt is made to write to a buffer we have read the data from, but not compacted/cleared the buffer.
	/// </summary>
	public class BufferOverflowException : Exception
	{
		/// <inheritdoc cref="Exception(string)"/>
		public BufferOverflowException(string message)
			: base(message)
		{
		}
	}
}
