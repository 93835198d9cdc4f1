using System;
using System.IO;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Implementation of <see cref="ISerialiser{T}"/> which serialises
    /// a <see cref="MessagingResponse"/> to/from an I/O stream.
    /// </summary>
    /// <since>5.5</since>
    internal sealed class MessagingResponseSerialiser : AbstractSerialiser<MessagingResponse>
    {
        /// <summary>
        /// The data types manager.
        /// </summary>
        /// <since>5.5</since>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Constructs a new MessagingResponseSerialiser object with the specified sub serialisers.
        /// </summary>
        /// <param name="dataTypes">The data types manager.</param>
        /// <exception cref="ArgumentNullException">Will be thrown when one of the arguments is <c>null</c>.</exception>
        /// <since>5.5</since>
        public MessagingResponseSerialiser(IDataTypes dataTypes)
        {
            this.dataTypes = dataTypes ?? throw new ArgumentNullException(nameof(dataTypes));
        }

        /// <inheritdoc />
        public override void Write(Stream output, MessagingResponse value)
        {
            // Layout: data type name, byte length, then the raw response bytes. ReadUnchecked
            // depends on the length to stop at the end of the body.
            EncodedDataCodec.WriteString(output, value.DataType.TypeName);
            EncodedDataCodec.WriteInt32(output, value.Response.Length);
            value.Response.CopyTo(output);
        }

        /// <inheritdoc />
        protected override MessagingResponse ReadUnchecked(Stream input)
        {
            // The name is mapped back to a data type through the manager supplied to the
            // constructor.
            var resultDataType = this.dataTypes.Get(EncodedDataCodec.ReadString(input));
            var responseData = EncodedDataCodec.ReadBytes(input);
            return new MessagingResponse(resultDataType, new Bytes(responseData, 0, responseData.Length));
        }
    }
}
