/*
 * Encodes a session properties result as a presence byte. Zero means no session was found and
 * nothing follows; one is followed by the property map. Reading maps zero to the shared
 * NoSuchSession result. Any byte other than zero or one raises an IOException.
 */
using EvteNex.ClientInterface.Utils;
using System.Linq;
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;
    using System.IO;

    /// <summary>
    /// Serialiser for <see cref="GetSessionPropertiesResult"/>.
    /// </summary>
    internal class GetSessionPropertiesResultSerialiser : AbstractSerialiser<GetSessionPropertiesResult>
    {
        private const byte NotPresentByte = 0;
        private const byte PresentByte = 1;

        /// <inheritdoc/>
        public override void Write(Stream output, GetSessionPropertiesResult value)
        {
            var map = value.Properties;
            // Only a null Properties map is written as absent; an empty map is still sent as
            // present with zero entries.
            var exists = map != null;
            if (!exists)
            {
                EncodedDataCodec.WriteByte(output, NotPresentByte);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, PresentByte);
                // The properties are copied into a new dictionary before writing.
                WriteStringMap(output, map.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
            }
        }

        /// <inheritdoc/>
        protected override GetSessionPropertiesResult ReadUnchecked(Stream input)
        {
            var option = EncodedDataCodec.ReadByte(input);
            switch (option)
            {
                case NotPresentByte:
                    return GetSessionPropertiesResult.NoSuchSession;
                case PresentByte:
                    return GetSessionPropertiesResult.CreateResult(ReadStringMap(input));
                default:
                    throw new IOException("Invalid option byte: " + option);
            }
        }
    }
}
