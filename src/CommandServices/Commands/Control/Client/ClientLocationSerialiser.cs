/*
 * Encodes a client's network location as three name strings (address, host name, resolved name),
 * an address type code, country and language strings, and latitude and longitude as raw float
 * bits. A name equal to the one checked before it is written as an empty string and restored on
 * read.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Details;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;
    using System;
    using System.IO;

    /// <summary>
    /// Serialiser for a client location.
    /// </summary>
    internal class ClientLocationSerialiser : AbstractSerialiser<IClientLocation>
    {
        /// <inheritdoc/>
        public override void Write(Stream output, IClientLocation value)
        {
            var address = value.Address;
            EncodedDataCodec.WriteString(output, address);

            var hostName = value.HostName;
            // When the host name equals the address, an empty string is sent instead;
            // ReadUnchecked then restores the host name from the address.
            EncodedDataCodec.WriteString(output, hostName.Equals(address) ? "" : hostName);

            var resolvedName = value.ResolvedName;
            // The resolved name is compared with the host name rather than the address, matching
            // the fallback chain on read.
            EncodedDataCodec.WriteString(output, resolvedName.Equals(hostName) ? "" : resolvedName);

            EncodedDataCodec.WriteByte(output, value.AddressType.Code);
            EncodedDataCodec.WriteString(output, value.CountryDetails.Country);
            EncodedDataCodec.WriteString(output, value.CountryDetails.Language);
            // Each coordinate is sent as its float bit pattern inside an int, so the exact value
            // round-trips.
            EncodedDataCodec.WriteInt32(output, FloatToRawIntBits(value.Coordinates.Latitude));
            EncodedDataCodec.WriteInt32(output, FloatToRawIntBits(value.Coordinates.Longitude));
        }

        private static int FloatToRawIntBits(float value)
        {
            // GetBytes and ToInt32 use the same machine byte order, so the four bytes are
            // reinterpreted rather than converted; 1.0f becomes 0x3F800000.
            return BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        }

        /// <inheritdoc/>
        protected override IClientLocation ReadUnchecked(Stream input)
        {
            var address = EncodedDataCodec.ReadString(input);
            var hostName = EncodedDataCodec.ReadString(input);
            if (hostName.Length == 0)
            {
                hostName = address;
            }
            var resolvedName = EncodedDataCodec.ReadString(input);
            if (resolvedName.Length == 0)
            {
                resolvedName = hostName;
            }

            var addressType
                = CodeEnum<AddressType, byte>.FromCode(EncodedDataCodec.ReadByte(input));

            var country = EncodedDataCodec.ReadString(input);
            var language = EncodedDataCodec.ReadString(input);
            ICountryDetails countryDetails;
            // The shared unknown-country value is used only when both strings are null or empty;
            // one non-empty field keeps a real CountryDetails.
            if (string.IsNullOrEmpty(country) && string.IsNullOrEmpty(language))
            {
                countryDetails = CountryDetails.UNKNOWN_COUNTRY;
            }
            else
            {
                countryDetails = new CountryDetails(country, language);
            }

            var latitudeInt = EncodedDataCodec.ReadInt32(input);
            var longitudeInt = EncodedDataCodec.ReadInt32(input);
            ICoordinates coordinates = new Coordinates(IntBitsToFloat(latitudeInt),
                IntBitsToFloat(longitudeInt));


            return new ClientLocation(address, hostName, resolvedName, addressType,
                countryDetails, coordinates);
        }

        private static float IntBitsToFloat(int intBits)
        {
            // Inverse of FloatToRawIntBits.
            return BitConverter.ToSingle(BitConverter.GetBytes(intBits), 0);
        }
    }
}
