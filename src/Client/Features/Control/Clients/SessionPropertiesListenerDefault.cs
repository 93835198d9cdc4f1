/*
 * Gives a session properties listener whose callbacks only write a debug log entry, so a subclass
 * can override just the callbacks it needs and inherit logging for the rest. The session open,
 * event and close callbacks prefix each entry with the runtime type name, so entries from a
 * subclass name that subclass. Those callbacks also pass the property dictionaries through
 * ToFormattedString to render them.
 */
using System.Collections.Generic;
using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
  /// <summary>
  /// A default implementation of an <see cref="ISessionPropertiesListener">SessionPropertiesListener</see>.
  /// This type can be overridden by third parties to implement concrete
  /// <see cref="ISessionPropertiesListener">SessionPropertiesListeners</see>.
  /// @since 5.4
  /// </summary>
  public class SessionPropertiesListenerDefault : ISessionPropertiesListener
  {
    /// <summary>
    /// Static, so one logger is shared by every instance of this class and of its subclasses.
    /// </summary>
    private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

    /// <inheritdoc/>
    public virtual void OnRegistered(IRegistration registration)
    {
      LOG.Debug("OnRegistered");
    }

    /// <inheritdoc/>
    public virtual void OnClose()
    {
      LOG.Debug("OnClose");
    }

    /// <inheritdoc/>
    public virtual void OnError(ErrorReason errorReason)
    {
      LOG.Debug("OnError");
    }

    /// <inheritdoc/>
    public virtual void OnSessionOpen(ISessionId sessionId, IDictionary<string, string> properties)
    {
      LOG.Debug("{0} - client session {1} opened : {2}",
        GetType().Name, sessionId, properties.ToFormattedString());
    }

    /// <inheritdoc/>
    public virtual void OnSessionEvent(
      ISessionId sessionId,
      SessionPropertiesListenerEventType? eventType,
      IDictionary<string, string> properties,
      IDictionary<string, string> previousValues)
    {
      // The previous values are logged next to the current properties, so the change can be read
      // from one entry.
      LOG.Debug("{0} - client session {1} event : {2}, Properties={3}, Previous values={4}",
        GetType().Name, sessionId, eventType, properties.ToFormattedString(), previousValues.ToFormattedString());
    }

    /// <inheritdoc/>
    public virtual void OnSessionClose(ISessionId sessionId, IDictionary<string, string> properties, CloseReason closeReason)
    {
      LOG.Debug("{0} - client session {1} closed - {2} : {3}",
        GetType().Name, sessionId, closeReason, properties.ToFormattedString());
    }
  }
}
