using System;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// Identifies a service by the number used for it on the wire, and the types of its requests
    /// and responses.
    /// </summary>
    internal interface IServiceDefinition
    {
        /// <summary>
        /// Gets the service id.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the type of the requests.
        /// </summary>
        Type RequestType { get; }

        /// <summary>
        /// Gets the type of the responses.
        /// </summary>
        Type ResponseType { get; }
    }
}
