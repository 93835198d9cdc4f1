using System;

namespace EvteNex.ClientInterface.Client.Details
{
    /// <summary>
    /// Client location details. Attributes may or may not be present depending on the
    /// technology supplying them. The address and host names will generally always be present.
    /// </summary>
    /// <seealso cref="ISessionDetails"/>
    /// <seealso cref="ISessionDetailsSource"/>
    [Obsolete("IClientLocation is only used by the ISessionDetails interface which is also deprecated. This interface will be removed in a future release.")]
    public interface IClientLocation
    {
        /// <returns>The IP address IPv4 or IPv6</returns>
        string Address { get; }

        /// <returns>The host name of the client</returns>
        string HostName { get; }

        /// <returns>The resolved name of the client</returns>
        string ResolvedName { get; }

        /// <returns>Country detail attributes of the client</returns>
        ICountryDetails CountryDetails { get; }

        /// <returns>The address type of the client</returns>
        AddressType AddressType { get; }

        /// <returns>The Coordinates of the client</returns>
        ICoordinates Coordinates { get; }
    }
}
