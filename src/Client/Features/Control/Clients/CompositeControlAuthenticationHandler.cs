using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Security.Authentication;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients {
    /// <summary>
    /// An implementation of an <see cref="IControlAuthenticationHandler"/>
    /// composed of a list of <see cref="IAuthenticationHandler"/> objects.
    /// Activation and closure are passed on to each handler in the list that
    /// is itself an <see cref="IControlAuthenticationHandler"/>.
    /// </summary>
    [Obsolete("Use the IControlAuthenticator interface instead. This class will be removed in a future release.")]
    public class CompositeControlAuthenticationHandler
            : CompositeAuthenticationHandler, IControlAuthenticationHandler {

        /// <summary>
        /// Construct an instance for the passed in list of
        /// <see cref="IAuthenticationHandler"/> objects.
        /// </summary>
        /// <param name="handlers">
        ///     Handlers to pass through
        /// </param>
        public CompositeControlAuthenticationHandler(
            List<IAuthenticationHandler> handlers)
            : base(handlers) {
        }

        /// <summary>
        /// Construct an instance for the passed in array of
        /// <see cref="IAuthenticationHandler"/> objects.
        /// </summary>
        /// <remarks>
        /// This constructor makes a defensive copy.
        /// </remarks>
        /// <param name="handlers">
        ///     Handlers to pass through
        /// </param>
        public CompositeControlAuthenticationHandler(
            params IAuthenticationHandler[] handlers)
            : base(handlers.ToList()) {
        }

        /// <inheritdoc/>
        public virtual void OnActive(IRegisteredHandler registeredHandler) {
            // OfType skips plain IAuthenticationHandler entries, so only control handlers are
            // activated, in list order.
            foreach (var handler in Handlers.OfType<IControlAuthenticationHandler>()) {
                handler.OnActive(registeredHandler);
            }
        }

        /// <inheritdoc/>
        public virtual void OnClose() {
            // Uses the same filter as OnActive. An exception from one handler stops the handlers
            // after it from being closed.
            foreach (var handler in Handlers.OfType<IControlAuthenticationHandler>()) {
                handler.OnClose();
            }
        }
    }
}
