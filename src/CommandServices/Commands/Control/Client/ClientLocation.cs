/*
 * Holds a client's network location as an immutable value: a required address, host and resolved
 * names that fall back along a chain when missing, an address type, and country and coordinate
 * details that default to unknown values. Equality, hashing and text output all work from the same
 * six properties.
 */
using System;
using System.Text;

using EvteNex.ClientInterface.Client.Details;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// A location for a client.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    sealed class ClientLocation : IClientLocation
    {
        public string Address { get; private set; }
        public string HostName { get; private set; }
        public string ResolvedName { get; private set; }

        public ICountryDetails CountryDetails { get; private set; }

        public AddressType AddressType { get; private set; }

        public ICoordinates Coordinates { get; private set; }

        public ClientLocation(string address, string hostName, string resolvedName, AddressType addressType,
            ICountryDetails countryDetails, ICoordinates coordinates)
        {
            // A null or empty address is rejected before any fallback runs, since both name
            // fallbacks end at the address.
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentException("Null address.");
            }

            Address = address;
            HostName = string.IsNullOrEmpty(hostName) ? address : hostName;
            // Falls back to HostName, not to the address directly, so the chain is address, then
            // host, then resolved. For example, address "x" with a null host and an empty resolved
            // name gives all three the value "x".
            ResolvedName = string.IsNullOrEmpty(resolvedName) ? HostName : resolvedName;
            // This check comes after the names are set, but the throw still means no instance is
            // returned.
            if (addressType == null)
            {
                throw new ArgumentException("Null address type.");
            }

            AddressType = addressType;
            // A null country or coordinates is replaced by the shared unknown value instead of
            // being kept as null, so Equals, GetHashCode and ToString below read these properties
            // directly.
            CountryDetails = countryDetails ?? ClientInterface.CommandServices.Commands.Control.Client.CountryDetails.UNKNOWN_COUNTRY;
            Coordinates = coordinates ?? ClientInterface.CommandServices.Commands.Control.Client.Coordinates.UNKNOWN_COORDINATES;
        }

        /// <see cref="object.Equals(object)"/>
        private bool Equals(IClientLocation other)
        {
            return Equals(Coordinates, other.Coordinates) && Equals(AddressType, other.AddressType) &&
                   Equals(CountryDetails, other.CountryDetails) && string.Equals(HostName, other.HostName) &&
                   string.Equals(ResolvedName, other.ResolvedName) && string.Equals(Address, other.Address);
        }

        /// <see cref="object.Equals(object)"/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so a different IClientLocation implementation
            // holding equal values is never equal to this one.
            return obj.GetType() == GetType() && Equals((IClientLocation)obj);
        }

        /// <see cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            // Hashes the same six properties that Equals compares, so equal locations hash alike.
            return HashCode.Combine(Coordinates.GetHashCode(), AddressType.GetHashCode(),
                CountryDetails.GetHashCode(), HostName.GetHashCode(), ResolvedName.GetHashCode(),
                Address.GetHashCode());
        }

        /// <see cref="object.ToString"/>
        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.AppendFormat(
                "Address={0}, Host={1}, Resolved={2}, Type={3}, Coordinates=[{4}], Country Details=[{5}]",
                Address, HostName, ResolvedName, AddressType, Coordinates, CountryDetails);

            return builder.ToString();
        }
    }
}
