using System.IO;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.Client.Security.Common
{
	/// <summary>
	/// A <see cref="ISerialiser{IErrorReport}"/> implementation for <see cref="IErrorReport"/>s.
	/// </summary>
	internal class ErrorReportSerialiser : AbstractSerialiser<IErrorReport>
	{
		/// <summary>
		/// See <see cref="ISerialiser{T}.Write(Stream, T)"/>.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">If any argument is <c>null</c>.</exception>
		/// <exception cref="System.ArgumentException">If <paramref name="value"/> has invalid elements.</exception>
		/// <exception cref="IOException">If any <see cref="IOException"/> is thrown by the stream.</exception>
		public override void Write(Stream output, IErrorReport value)
		{
			// Writes message, line, column in that order; ReadUnchecked must keep it.
			EncodedDataCodec.WriteString(output, value.Message);
			EncodedDataCodec.WriteInt32(output, value.Line);
			EncodedDataCodec.WriteInt32(output, value.Column);
		}

		/// <summary>
		/// See <see cref="AbstractSerialiser{T}.ReadUnchecked(Stream)"/>.
		/// </summary>
		protected override IErrorReport ReadUnchecked(Stream input)
		{
			var message = EncodedDataCodec.ReadString(input);
			var lineNumber = EncodedDataCodec.ReadInt32(input);
			var columnNumber = EncodedDataCodec.ReadInt32(input);

			return new ErrorReport(message, lineNumber, columnNumber);
		}
	}
}
