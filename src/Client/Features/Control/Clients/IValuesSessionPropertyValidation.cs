using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// A session property validation that allows a set of values.
    /// </summary>
    public interface IValuesSessionPropertyValidation : ISessionPropertyValidation
    {
        /// <summary>
        /// Gets the allowed values.
        /// </summary>
        IReadOnlyCollection<string> Values { get; }
    }
}
