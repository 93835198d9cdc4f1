namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A handler that is registered with the server, passed to the handler once it becomes active.
    /// It is closed through <see cref="Callbacks.IRegistration.CloseAsync"/>, which ends its
    /// registration with the server.
    /// </summary>
    public interface IRegisteredHandler : Callbacks.IRegistration
    {
    }
}
