using EvteNex.ClientInterface.Client.Security.Authentication;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// An authentication handler registered by a control session. It is told when its
    /// registration becomes active and when it is closed.
    /// </summary>
    /// <seealso cref="CompositeControlAuthenticationHandler"/>
    public interface IControlAuthenticationHandler : IAuthenticationHandler, IServerHandler
    {
    }
}
