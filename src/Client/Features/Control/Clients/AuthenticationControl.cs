/*
 * Provides registration of control authentication handlers on a session by handing them to an
 * injected registration object. SetAuthenticationHandler rejects null arguments and then registers
 * the handler under its name, together with a copy of the requested detail types.
 */
using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    internal class AuthenticationControl : Feature, IAuthenticationControl
    {
        /// <summary>
        /// Registration for authentication handlers.
        /// </summary>
        private readonly IAuthenticationHandlerRegistration theAuthenticationHandlerRegistration;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">
        /// Session on which features should be made available.
        /// </param>
        /// <param name="internalSession">
        /// Access internal session.
        /// </param>
        /// <param name="authenticationHandlerRegistration">
        /// Registration of authentication handlers.
        /// </param>
        public AuthenticationControl(
            ISession session,
            IInternalSession internalSession,
            IAuthenticationHandlerRegistration authenticationHandlerRegistration)
            : base(session, internalSession)
        {
            // Stored as given. Every handler set through this feature goes to this one
            // registration object.
            theAuthenticationHandlerRegistration = authenticationHandlerRegistration;
        }

        public void SetAuthenticationHandler(
            string handlerName,
            System.Collections.Generic.List<DetailType> requestedDetail,
            IControlAuthenticationHandler handler)
        {
            // Only null is rejected, so an empty handler name or an empty detail list passes
            // through to the registration.
            if (handlerName == null)
            {
                throw new ArgumentNullException(nameof(handlerName));
            }
            if (requestedDetail == null)
            {
                throw new ArgumentNullException(nameof(requestedDetail));
            }
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            // The detail list is copied, so changes the caller makes to its own list afterwards do
            // not reach the registration.
            theAuthenticationHandlerRegistration.RegisterAuthenticationHandler(
                handlerName,
                new System.Collections.Generic.List<DetailType>(requestedDetail),
                handler);
        }
    }
}
