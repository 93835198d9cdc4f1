using System;
using System.IO;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Send
{
    /// <summary>
    /// Handles serialisation of <see cref="MessagingSendRequest"/> instances.
    /// </summary>
    internal sealed class MessagingSendRequestSerialiser
        : AbstractSerialiser<MessagingSendRequest>
    {
        /// <summary>
        /// Initialises a new instance of <see cref="MessagingSendRequestSerialiser"/>.
        /// </summary>
        /// <param name="dataTypes">
        /// The <see cref="IDataTypes"/> holds the implementations of <see cref="IDataType"/>.
        /// </param>
        public MessagingSendRequestSerialiser(IDataTypes dataTypes)
        {
            // Checked up front because ReadUnchecked looks up every incoming type name through
            // this field.
            if (dataTypes == null)
            {
                throw new ArgumentNullException("dataTypes");
            }
            this.dataTypes = dataTypes;
        }

        /// <summary>
        /// <see cref="AbstractSerialiser{T}.Write"/>
        /// </summary>
        public override void Write(Stream output, MessagingSendRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Path);
            // The data type travels by name and is resolved through dataTypes on read, so both
            // ends must know the same type names.
            EncodedDataCodec.WriteString(output, value.DataType.TypeName);
            // The length prefix lets the reader take exactly this many bytes before the next
            // field; example: a 5-byte request writes 5 then the 5 bytes.
            EncodedDataCodec.WriteInt32(output, value.Request.Length);
            value.Request.CopyTo(output);
        }

        /// <summary>
        /// <see cref="AbstractSerialiser{T}.ReadUnchecked"/>
        /// </summary>
        protected override MessagingSendRequest ReadUnchecked(Stream input)
        {
            var path = EncodedDataCodec.ReadString(input);
            var dataType = dataTypes.Get(EncodedDataCodec.ReadString(input));
            // Assumes ReadBytes consumes the same length-prefixed layout that Write produced with
            // WriteInt32 plus the raw copy.
            var requestBytes = EncodedDataCodec.ReadBytes(input);
            // The whole array is wrapped, offset 0 to its full length.
            return new MessagingSendRequest(path, dataType, new Bytes(requestBytes, 0, requestBytes.Length));
        }
        #region Fields

        /// <summary>
        /// The <see cref="IDataTypes"/> holds the implementations of <see cref="IDataType"/>.
        /// </summary>
        private readonly IDataTypes dataTypes;

        #endregion
    }
}
