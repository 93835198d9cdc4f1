using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
  /// <summary>
  /// An <see cref="IMissingTopicNotificationStream">IMissingTopicNotificationStream</see>
  /// providing a default empty implementation for all methods.
  /// This can be extended by third parties to implement concrete
  /// <see cref="IMissingTopicNotificationStream">IMissingTopicNotificationStreams</see>.
  /// @since 5.2
  /// </summary>
  public class MissingTopicNotificationStreamDefault : DefaultStream, IMissingTopicNotificationStream
  {
    /// <inheritdoc/>
    public virtual void OnMissingTopic(IMissingTopicNotification notification)
    {
    }
  }
}
