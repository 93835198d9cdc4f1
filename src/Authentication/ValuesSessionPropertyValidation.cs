using EvteNex.ClientInterface.Client.Features.Control.Clients;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvteNex.ClientInterface.Authentication
{
    /// <summary>
    /// Validation that requires a session property value to be one of a set of allowed values.
    /// </summary>
    internal sealed class ValuesSessionPropertyValidation : SessionPropertyValidation, IValuesSessionPropertyValidation
    {
        public IReadOnlyCollection<string> Values
        {
            get;
        }

        /// <summary>
        /// The type is fixed to VALUES, and the serializer uses it to choose the values branch.
        /// </summary>
        public ValuesSessionPropertyValidation(IReadOnlyCollection<string> values)
            : base(Type.VALUES)
        {
            Values = values;
        }

        /// <summary>
        /// Equal only when both hold the same values in the same order.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this == obj ||
                   obj is ValuesSessionPropertyValidation validation &&
                   Values.SequenceEqual(validation.Values) &&
                   ValidationType == validation.ValidationType;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                Values.GetValueHashCode(),
                ValidationType.GetHashCode());
        }

        public override string ToString()
        {
            return new StringBuilder(@"{ Values=[")
                .Append(string.Join(", ", Values)).Append(@"], Type=")
                .Append(ValidationType).Append(@" }")
                .ToString();
        }
    }
}
