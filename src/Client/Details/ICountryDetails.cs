using System;

namespace EvteNex.ClientInterface.Client.Details
{
    /// <summary>
    /// Client Country and management information details. This may contain detailed
    /// country or other management information depending on how the network is managed.
    /// </summary>
    /// <seealso cref="ISessionDetails"/>
    /// <seealso cref="ISessionDetailsSource"/>
    [Obsolete("ICountryDetails is only used by the IClientLocation interface which is also deprecated. This interface will be removed in a future release.")]
    public interface ICountryDetails
    {
        /// <returns>Country of the client</returns>
        string Country { get; }

        /// <returns>Language of the client</returns>
        string Language { get; }
    }
}
