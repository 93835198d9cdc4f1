namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// Obtains references to the services of the server.
    /// </summary>
    internal interface IServiceLocator
    {
        /// <summary>
        /// Obtains a reference to a service.
        /// </summary>
        /// <param name="definition">The definition of the service.</param>
        /// <returns>The service reference.</returns>
        IServiceReference ObtainService(IServiceDefinition definition);
    }
}
