using System;
using System.IO;

using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Send
{
    /// <summary>
    /// Takes a <see cref="MessagingSendRequest"/> and writes it to an output
    /// <see cref="Stream"/>, serializing it in the process. This class also
    /// provides a mechanical to calculate how large the output of the serializer
    /// is before serializing it
    /// </summary>
    internal sealed class MessagingSendRequestSerializer :
        AbstractSerializer<MessagingSendRequest>
    {
        /// <summary>
        /// Resolves the type name read from the wire back to a data type instance.
        /// </summary>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Returns the size (in bytes) of the <see cref="MessagingSendRequest"/>.
        /// This method can be used to ensure there is enough memory available to
        /// perform serialization.
        /// </summary>
        /// <param name="value">The <see cref="MessagingSendRequest"/> for which
        /// to find the size.</param>
        /// <returns>The number of bytes required to serialize the specified
        /// <see cref="MessagingSendRequest"/>.</returns>
        public static int GetSize(MessagingSendRequest value)
        {
            // Fixed 12 bytes covers the overhead beyond the two strings and the request body, with
            // string lengths counted in characters. Example: path "a/b" (3), type name "json" (4),
            // body 10 bytes gives 12 + 3 + 4 + 10 = 29.
            return
                12 +
                value.Path.Length +
                value.DataType.TypeName.Length +
                value.Request.Length;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dataTypes">the data types which provide deserializers for
        /// messages.</param>
        /// <exception cref="System.ArgumentNullException"> if dataTypes is null.</exception>
        public MessagingSendRequestSerializer(IDataTypes dataTypes)
        {
            this.dataTypes = dataTypes ?? throw new ArgumentNullException("dataTypes");
        }

        /// <see cref="AbstractSerializer{T}.Write(Stream, T)"/>
        public override void Write(Stream output,
            MessagingSendRequest value)
        {
            // Order is path, type name, body length, then body bytes; ReadUnchecked must read them
            // in the same order.
            EncodedDataCodec.WriteString(output, value.Path);
            EncodedDataCodec.WriteString(output, value.DataType.TypeName);
            // The length prefix precedes the raw bytes so the reader knows where the body ends.
            EncodedDataCodec.WriteInt32(output, value.Request.Length);
            value.Request.CopyTo(output);
        }

        /// <see cref="AbstractSerializer{T}.ReadUnchecked(Stream)"/>
        protected override MessagingSendRequest ReadUnchecked(Stream input)
        {
            var path = EncodedDataCodec.ReadString(input);
            // The data type is looked up by name, so the name must be one the supplied data types
            // know.
            var dataType = dataTypes.Get(EncodedDataCodec.ReadString(input));
            var request = EncodedDataCodec.ReadBytes(input);
            // Wraps the whole read array, offset zero to its full length, as the request body.
            return new MessagingSendRequest(path, dataType, new Bytes(request, 0, request.Length));
        }
    }
}
