/*
 * Lets a session switch to another principal. It sends the principal and credentials to the
 * change-principal service and reports the outcome through a callback. The plain-callback overload
 * forwards to the generic one with an adapter that treats the context as the callback. A true
 * reply records the new principal on the internal session and then notifies the callback. A false
 * reply reports authentication failure, and a request error is reported as a discard.
 */
using System;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Security;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    internal class Security : Feature, ISecurity
    {
        private readonly IServiceReference theChangePrincipalService;

        public Security(ISession session, IInternalSession internalSession)
            : base(session, internalSession)
        {
            // Resolved once here and reused by every ChangePrincipal call.
            theChangePrincipalService = internalSession.ServiceLocator.ObtainService(StandardServices.CHANGE_PRINCIPAL);
        }

        public void ChangePrincipal(string principal, ICredentials credentials, IChangePrincipalCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }
            // A new adapter is made per call, and the caller's callback is passed as the context.
            ChangePrincipal(principal, credentials, callback, new ChangePrincipalContextCallbackAdapter());
        }

        public void ChangePrincipal<TC>(
            string principal,
            ICredentials credentials,
            TC context,
            IChangePrincipalContextCallback<TC> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }
            // Any request error is reported only as OnDiscard; the error itself is not passed on.
            var callbackAdapter = new ReferenceCallback<bool>(
                (rc,
                    response) =>
                {
                    if (response)
                    {
                        // The session principal is set before OnPrincipalChanged runs, so the
                        // callback already sees the new principal.
                        InternalSession.Principal = principal;
                        callback.OnPrincipalChanged(context);
                    }
                    else
                    {
                        // A false reply leaves the session principal as it was.
                        callback.OnAuthenticationFailure(context);
                    }
                },
                (rc,
                    error) => { callback.OnDiscard(context); }
            );

            theChangePrincipalService.SendRequest(new ChangePrincipalRequest(principal, credentials), callbackAdapter);
        }

        /// <summary>
        /// Forwards each context-callback method to the IChangePrincipalCallback carried as the
        /// context.
        /// </summary>
        private class ChangePrincipalContextCallbackAdapter :
            IChangePrincipalContextCallback<IChangePrincipalCallback>
        {
            public void OnDiscard(IChangePrincipalCallback context)
            {
                context.OnDiscard();
            }

            public void OnPrincipalChanged(IChangePrincipalCallback context)
            {
                context.OnPrincipalChanged();
            }

            public void OnAuthenticationFailure(IChangePrincipalCallback context)
            {
                context.OnAuthenticationFailure();
            }
        }
    }
}
