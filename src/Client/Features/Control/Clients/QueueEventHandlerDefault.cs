using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
  /// <summary>
  /// A default implementation of an <see cref="IQueueEventHandler">IQueueEventHandler</see>.
  /// This type can be overridden by third parties to implement concrete
  /// <see cref="IQueueEventStream">IQueueEventStreams</see>.
  /// @since 5.4
  /// </summary>
  public class QueueEventHandlerDefault : IQueueEventHandler
  {
    private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

    /// <inheritdoc/>
    public virtual void OnActive(IRegisteredHandler registeredHandler)
    {
      // The registered handler is not kept, so the default cannot close the registration later.
      LOG.Debug("Server handler active.");
    }

    /// <inheritdoc/>
    public virtual void OnClose()
    {
      LOG.Debug("Server handler closed.");
    }

    /// <inheritdoc/>
    public virtual void OnUpperThresholdCrossed(ISessionId client, IMessageQueuePolicy policy)
    {
      // Threshold crossings are logged at Info with the client identifier. The policy argument is
      // ignored.
      LOG.Info("Client {0} upper queue threshold reached.", client);
    }

    /// <inheritdoc/>
    public virtual void OnLowerThresholdCrossed(ISessionId client, IMessageQueuePolicy policy)
    {
      LOG.Info("Client {0} lower queue threshold reached.", client);
    }
  }
}
