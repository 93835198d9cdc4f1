using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
  /// <summary>
  /// An <see cref="ITopicNotificationListener">ITopicNotificationListener</see>
  /// providing a default empty implementation for all methods.  This can be extended by third parties
  /// to implement concrete <seealso cref="ITopicNotificationListener"/> implementations.
  /// @since 5.2
  /// </summary>
  public class TopicNotificationListenerDefault : DefaultStream, ITopicNotificationListener
  {
    /// <summary>
    /// One logger is shared by all instances and subclasses.
    /// </summary>
    private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

    /// <inheritdoc/>
    public virtual void OnDescendantNotification(string topicPath, NotificationType type)
    {
      // By default this only logs at Debug. An override replaces the logging unless it calls the
      // base method.
      LOG.Debug("Descendant notification: path={0}, type={1}", topicPath, type);
    }

    /// <inheritdoc/>
    public virtual void OnTopicNotification(
      string topicPath,
      ITopicSpecification specification,
      NotificationType type)
    {
      LOG.Debug("Topic notification: path={0}, specification={1}, type={2}", topicPath, specification, type);
    }
  }
}
