/*
 * Validation rule for a session property that holds a regular expression pattern as text, tagged
 * with the REGEX validation type. The pattern is stored as given and is not compiled here.
 * Equality and hashing use the pattern text and the type, so two rules with the same pattern are
 * equal as separate instances.
 */
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using System;
using System.Text;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class MatchesSessionPropertyValidation : SessionPropertyValidation, IMatchesSessionPropertyValidation
    {
        public string Regex
        {
            get;
        }

        public MatchesSessionPropertyValidation(string regex)
            : base(Type.REGEX)
        {
            Regex = regex;
        }

        public override bool Equals(object obj)
        {
            return this == obj ||
                   obj is MatchesSessionPropertyValidation validation &&
                   Regex == validation.Regex &&
                   ValidationType == validation.ValidationType;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                Regex.GetHashCode(),
                ValidationType.GetHashCode());
        }

        public override string ToString()
        {
            return new StringBuilder(@"{ Regex=")
                .Append(Regex).Append(@", Type=")
                .Append(ValidationType).Append(@" }")
                .ToString();
        }
    }
}
