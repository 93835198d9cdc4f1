using System;
using System.Text;

namespace EvteNex.DiffusionCore.Connection.Sockets
{
	/// <summary>
	/// Encapsulates the result of completing an asynchronous socket read.
	/// </summary>
	internal class ReadResult
	{
		/// <summary>
		/// End of stream indicator.
		/// </summary>
		private static readonly ReadResult EOF = new ReadResult(-1);

		/// <summary>
		/// Empty read indicator.
		/// </summary>
		private static readonly ReadResult EMPTY = new ReadResult(0);

		/// <summary>
		/// Get the number of bytes read.
		/// </summary>
		/// <returns>
		/// Bytes read.
		/// </returns>
		public int BytesRead { get; private set; }

		/// <summary>
		/// Indicates whether the connection has reached EOF.
		/// </summary>
		public bool IsEof
		{
			// -1 is the EOF marker, matching the mapping in Read.
			get { return BytesRead == -1; }
		}

		/// <summary>
		/// Constructs a new instance of <see cref="ReadResult"/> that encapsulates
		/// a successful read of the specified number of bytes.
		/// </summary>
		/// <param name="bytesRead">Bytes read.</param>
		public ReadResult(int bytesRead)
		{
			BytesRead = bytesRead;
		}

		/// <summary>
		/// Obtain a <see cref="ReadResult"/> indicating that the socket read encountered
		/// EOF.
		/// </summary>
		/// <returns>EOF result.</returns>
		public static ReadResult Eof()
		{
			return EOF;
		}

		/// <summary>
		/// Obtain a <see cref="ReadResult"/> indicating that the socket read did not read
		/// any bytes.
		/// </summary>
		/// <returns>Empty result.</returns>
		public static ReadResult Empty()
		{
			return EMPTY;
		}

		/// <summary>
		/// Creates a <see cref="ReadResult"/> based on the result of a completed read
		/// operation.
		/// </summary>
		/// <param name="bytesRead">Number of bytes read returned by underlying socket.</param>
		/// <returns><see cref="ReadResult"/> instance.</returns>
		public static ReadResult Read(int bytesRead)
		{
			// Values below -1 are rejected, so -2 throws ArgumentException.
			if (bytesRead < -1) throw new ArgumentException();
			if (bytesRead == -1) return Eof();
			// -1 and 0 map to shared instances. Because Equals compares BytesRead, new
			// ReadResult(0) still equals Empty().
			if (bytesRead == 0) return Empty();
			return new ReadResult(bytesRead);
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			if (obj == null)
			{
				return false;
			}
			// Requires an exact type match, so a subclass instance never equals a base instance.
			if (GetType() != obj.GetType())
			{
				return false;
			}
			ReadResult other = (ReadResult)obj;
			if (BytesRead != other.BytesRead)
			{
				return false;
			}
			return true;
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return BytesRead.GetHashCode();
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			if (IsEof) return "EOF";
			// An empty read prints "Bytes Read=0".
			return new StringBuilder().AppendFormat("Bytes Read={0}", BytesRead).ToString();
		}
	}
}
