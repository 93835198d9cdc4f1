/*
 * Country and language strings, with a shared UNKNOWN_COUNTRY instance whose fields are both
 * empty. Equality and hashing use both strings. ToString prints "Unknown Country" for any instance
 * with both fields empty, not only the shared one.
 */
using System;
using System.Text;
using EvteNex.ClientInterface.Client.Details;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// INTERNAL: Will be removed in a future release.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class CountryDetails : ICountryDetails
    {
        public static ICountryDetails UNKNOWN_COUNTRY = new CountryDetails("", "");

        public string Country { get; private set; }
        public string Language { get; private set; }

        public CountryDetails(string country, string language)
        {
            Country = country;
            Language = language;
        }

        public override string ToString()
        {
            // Checks the values, not the reference, so new CountryDetails("", "") also prints as
            // unknown.
            if (Country == "" && Language == "")
            {
                return "Unknown Country";
            }
            return new StringBuilder().Append("Country=").Append(Country).Append(", Language=").Append(Language).ToString();
        }

        private bool Equals(CountryDetails other)
        {
            return string.Equals(Country, other.Country) && string.Equals(Language, other.Language);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Uses an is check rather than an exact type comparison; since the class is sealed,
            // the effect is the same.
            return obj is CountryDetails && Equals((CountryDetails)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same two strings that Equals compares; both must be non-null here.
            return HashCode.Combine(Country.GetHashCode(), Language.GetHashCode());
        }
    }
}
