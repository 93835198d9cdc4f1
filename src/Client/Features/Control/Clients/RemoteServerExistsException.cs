namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
  /// <summary>
  /// If adding a new remote server to a pool of remote servers, and a server with the same identifier already
  /// exists in the pool this exception will be raised.
  /// @since 6.0
  /// </summary>
  public class RemoteServerExistsException : Session.SessionException
  {
    /// <summary>
    /// Carries only a message, with no inner exception or error reports.
    /// </summary>
    public RemoteServerExistsException(string message) : base(message)
    {
    }
  }
}
