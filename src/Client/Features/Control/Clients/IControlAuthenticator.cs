using EvteNex.ClientInterface.Client.Security.Authentication;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// An authenticator registered by a control session with
    /// <see cref="IAuthenticationControl.SetAuthenticationHandlerAsync(string, IControlAuthenticator)"/>.
    /// The server asks it to authenticate the sessions that connect; it is closed when its
    /// registration closes.
    /// </summary>
    public interface IControlAuthenticator : IAuthenticator, Callbacks.IStream
    {
    }
}
