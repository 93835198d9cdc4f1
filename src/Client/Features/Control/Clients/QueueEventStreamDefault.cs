using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
  /// <summary>
  /// A default implementation of an <see cref="IQueueEventStream">IQueueEventStream</see>.
  /// This type can be overridden by third parties to implement concrete
  /// <see cref="IQueueEventStream">IQueueEventStreams</see>.
  /// @since 5.4
  /// </summary>
  public class QueueEventStreamDefault : IQueueEventStream
  {
    private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

    /// <inheritdoc/>
    public virtual void OnUpperThresholdCrossed(ISessionId client, IMessageQueuePolicy policy)
    {
      // Threshold crossings are logged at Info with the client identifier. The policy argument is
      // not logged.
      LOG.Info("Client {0} upper queue threshold reached.", client);
    }

    /// <inheritdoc/>
    public virtual void OnLowerThresholdCrossed(ISessionId client, IMessageQueuePolicy policy)
    {
      LOG.Info("Client {0} lower queue threshold reached.", client);
    }

    /// <inheritdoc/>
    public virtual void OnClose()
    {
      // Only the call is recorded at Debug. Overriding replaces this logging.
      LOG.Debug("OnClose");
    }

    /// <inheritdoc/>
    public virtual void OnError(ErrorReason errorReason)
    {
      // The error reason is not logged, only the fact that the call happened.
      LOG.Debug("OnError");
    }
  }
}
