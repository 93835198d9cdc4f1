/*
 * Encodes a session-properties lookup result as a leading option byte: 0 for the shared
 * NO_SUCH_SESSION result with nothing after it, or 1 followed by the property map. ReadUnchecked
 * mirrors Write and rejects any other option byte.
 */
using System.IO;
using System.Linq;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Serializer for <see cref="GetSessionPropertiesResult"/>.
    /// </summary>
    internal class GetSessionPropertiesResultSerializer : AbstractSerializer<GetSessionPropertiesResult>
    {
        public override void Write(Stream output, GetSessionPropertiesResult value)
        {
            // The comparison uses ==, so only the NO_SUCH_SESSION instance itself takes the
            // one-byte form.
            if (value == GetSessionPropertiesResult.NO_SUCH_SESSION)
            {
                /*
                 * If the session did not exist then the option byte is the only thing
                 * serialized.
                 */
                EncodedDataCodec.WriteByte(output, (byte) 0);
                return;
            }

            EncodedDataCodec.WriteByte(output, (byte) 1);
            // Properties are copied into a dictionary before being handed to WriteStringMap.
            WriteStringMap(output, value.Properties.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
        }

        protected override GetSessionPropertiesResult ReadUnchecked(Stream input)
        {
            var option = EncodedDataCodec.ReadByte(input);

            switch (option)
            {
                case 0:
                    return GetSessionPropertiesResult.NO_SUCH_SESSION;

                case 1:
                    return GetSessionPropertiesResult.CreateResult(ReadStringMap(input));

                default:
                    // An option byte such as 2 ends the read with an IOException instead of
                    // yielding a result.
                    throw new IOException("Invalid option byte: " + option);
            }
        }
    }
}
