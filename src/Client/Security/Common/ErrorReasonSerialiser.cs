using System.IO;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.Client.Security.Common
{
	/// <summary>
	/// A <see cref="ISerialiser{ErrorReason}"/> implementation for <see cref="ErrorReason"/>s.
	/// </summary>
	internal sealed class ErrorReasonSerialiser : AbstractSerialiser<ErrorReason>
	{
		/// <summary>
		/// See <see cref="ISerialiser{T}.Write(Stream, T)"/>.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">If any argument is <c>null</c>.</exception>
		/// <exception cref="System.ArgumentException">If <paramref name="value"/> has invalid elements.</exception>
		/// <exception cref="IOException">If any <see cref="IOException"/> is thrown by the stream.</exception>
		public override void Write(Stream output, ErrorReason value)
		{
			// A null reason is rejected before anything is written, so the stream is never left
			// holding a partial record.
			if (value == null)
			{
				throw new System.ArgumentNullException(nameof(value));
			}

			// The code is written before the description; ReadUnchecked reads them in the same
			// order.
			EncodedDataCodec.WriteInt32(output, value.ReasonCode);
			EncodedDataCodec.WriteString(output, value.Description);
		}

		/// <summary>
		/// See <see cref="AbstractSerialiser{T}.ReadUnchecked(Stream)"/>.
		/// </summary>
		protected override ErrorReason ReadUnchecked(Stream input)
		{
			var reasonCode = EncodedDataCodec.ReadInt32(input);
			var description = EncodedDataCodec.ReadString(input);

			return new ErrorReason(reasonCode, description);
		}
	}
}
