using System.IO;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Client.Security.Common
{
	/// <summary>
	/// A serializer for <see cref="ErrorReason"/>.
	/// </summary>
	internal sealed class
		ErrorReasonSerializer
		: AbstractSerializer<ErrorReason>
	{
		/// <summary>
		/// Gets the size of the error reason serialized.
		/// </summary>
		/// <param name="value">The error reason.</param>
		/// <returns>The size in bytes of the error reason.</returns>
		public static int GetSize( ErrorReason value )
		{
			// int reasonCode;     // 4 bytes
			// int stringLength;   // 4 bytes
			// byte[] stringBytes; // 1 byte per character.
			return 4
					+ 4
					+ value.Description.Length;
		}

		/// <inheritdoc />
		public override void Write( Stream output,
									ErrorReason value )
		{
			// GetSize has no null check, so it throws NullReferenceException for a null value or a
			// null description.
			if ( value == null )
			{
				throw new System.ArgumentNullException( nameof( value ) );
			}
			EncodedDataCodec.WriteInt32( output, value.ReasonCode );
			EncodedDataCodec.WriteString( output, value.Description );
		}

		/// <inheritdoc />
		protected override ErrorReason ReadUnchecked( Stream input )
		{
			// These defaults are never returned. Any failure to read either field throws instead.
			var reasonCode = 0;
			string description = null;
			try
			{
				reasonCode = EncodedDataCodec.ReadInt32( input );
				description = EncodedDataCodec.ReadString( input );
			}
			catch ( System.NotSupportedException e )
			{
				throw new System.ArgumentException(
					"The input stream does not support reading.",
					e );
			}
			catch ( System.ObjectDisposedException e )
			{
				throw new IOException(
					"The input stream is closed.",
					e );
			}
			return new ErrorReason( reasonCode, description );
		}
	}
}
