using System.Collections.Generic;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// The services the client provides, each held under its definition.
    /// </summary>
    internal interface IServiceRegistry : IEnumerable<KeyValuePair<IServiceDefinition, IService>>
    {
        /// <summary>
        /// Registers a service.
        /// </summary>
        /// <param name="definition">The definition of the service.</param>
        /// <param name="service">The service.</param>
        void Add(IServiceDefinition definition, IService service);

        /// <summary>
        /// Adds a listener that is told of every registered service, past and future.
        /// </summary>
        /// <param name="listener">The listener.</param>
        void AddListener(IServiceRegistryListener listener);
    }
}
