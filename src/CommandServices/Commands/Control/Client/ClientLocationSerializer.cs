/*
 * Writes and reads a client location as a fixed sequence: address, host name, resolved name,
 * address type code byte, country, language, then latitude and longitude as raw 32-bit float bit
 * patterns. ReadUnchecked must consume the fields in exactly the order Write produces them. Each
 * of the two names is sent as an empty string when it equals the name before it, and the reader
 * restores it from that earlier name.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// INTERNAL: Will be removed in a future release.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal class ClientLocationSerializer : AbstractSerializer<IClientLocation>
    {
        public override void Write(Stream output, IClientLocation value)
        {
            string address = value.Address;
            EncodedDataCodec.WriteString(output, address);

            string hostname = value.HostName;
            EncodedDataCodec.WriteString(output, hostname.Equals(address) ? "" : hostname);

            string resolvedName = value.ResolvedName;
            // The resolved name is compared with the host name, not the address, which pairs with
            // the restore step in ReadUnchecked.
            EncodedDataCodec.WriteString(output, resolvedName.Equals(hostname) ? "" : resolvedName);

            EncodedDataCodec.WriteByte(output, value.AddressType.Code);

            EncodedDataCodec.WriteString(output, value.CountryDetails.Country);
            EncodedDataCodec.WriteString(output, value.CountryDetails.Language);

            // Each float goes out as an int holding its exact bit pattern, so NaN coordinates are
            // carried unchanged.
            EncodedDataCodec.WriteInt32(output, FloatToRawIntBits(value.Coordinates.Latitude));
            EncodedDataCodec.WriteInt32(output, FloatToRawIntBits(value.Coordinates.Longitude));
        }

        /// <summary>
        /// GetBytes and ToInt32 use the same byte order, so the result is the IEEE 754 bit pattern
        /// of the float. For example, 1.0f gives 0x3F800000.
        /// </summary>
        private static int FloatToRawIntBits(float value)
        {
            var bits = System.BitConverter.GetBytes(value);
            return System.BitConverter.ToInt32(bits, 0);
        }

        protected override IClientLocation ReadUnchecked(Stream input)
        {
            string address = EncodedDataCodec.ReadString(input);

            string hostname = EncodedDataCodec.ReadString(input);
            // An empty string means the sender's host name equalled the address, so the address is
            // substituted.
            if (hostname.Length == 0)
            {
                hostname = address;
            }

            string resolvedName = EncodedDataCodec.ReadString(input);
            // Resolved name is restored from the already restored host name, so this step must
            // follow the host name step.
            if (resolvedName.Length == 0)
            {
                resolvedName = hostname;
            }

            // Maps the byte written from AddressType.Code back to its AddressType value.
            AddressType type = CodeEnum<AddressType, byte>.FromCode(EncodedDataCodec.ReadByte(input));
            
            string country = EncodedDataCodec.ReadString(input);
            string language = EncodedDataCodec.ReadString(input);

            ICountryDetails countryDetails;
            // Both country and language null or empty yields the shared UNKNOWN_COUNTRY instance
            // instead of a new object.
            if (string.IsNullOrEmpty(country) && string.IsNullOrEmpty(language))
            {
                countryDetails = CountryDetails.UNKNOWN_COUNTRY;
            }
            else
            {
                countryDetails = new CountryDetails(country, language);
            }

            int latitudeInt = EncodedDataCodec.ReadInt32(input);
            int longitudeInt = EncodedDataCodec.ReadInt32(input);

            var coordinates = new Coordinates(IntBitsToFloat(latitudeInt), IntBitsToFloat(longitudeInt));
            return new ClientLocation(address, hostname, resolvedName, type, countryDetails, coordinates);
        }

        /// <summary>
        /// Inverse of FloatToRawIntBits: it reinterprets the int's bytes as a float, so 0x3F800000
        /// becomes 1.0f.
        /// </summary>
        private static float IntBitsToFloat(int intBits)
        {
            var bits = System.BitConverter.GetBytes(intBits);
            return System.BitConverter.ToSingle(bits, 0);
        }
    }
}
