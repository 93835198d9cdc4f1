namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// Listens for services added to an <see cref="IServiceRegistry"/>.
    /// </summary>
    internal interface IServiceRegistryListener
    {
        /// <summary>
        /// Called for each registered service.
        /// </summary>
        /// <param name="definition">The definition of the service.</param>
        /// <param name="service">The service.</param>
        void OnService(IServiceDefinition definition, IService service);
    }
}
