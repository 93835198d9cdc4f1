/*
 * Reads and updates the system authentication configuration through session services, and builds
 * the command scripts that updates send. Each public call has a plain-callback form that forwards
 * to a generic context form. It does this by passing the caller's callback as the context and a
 * shared static adapter as the callback; the adapter later unwraps the context and calls the plain
 * callback. The context forms look up a service on the internal session's service locator and send
 * a request, then map the reply or error onto the callback. Scripts come from an immutable
 * builder: each command call returns a new builder holding the text so far plus one more line, and
 * the finished text is meant to be passed to UpdateSystemAuthentication.
 */
using System;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Security;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Authentication
{
    internal class SystemAuthenticationControlFeature : SecurityStoreFeature, ISystemAuthenticationControl
    {
        /// <summary>
        /// One stateless adapter shared by every instance and call. The caller's
        /// IConfigurationCallback travels as the context, so no per-call adapter object is needed.
        /// </summary>
        private static readonly Client.Features.Control.Clients.IConfigurationContextCallback<Client.Features.Control.Clients.IConfigurationCallback>
            configurationContextCallbackAdapter = new InternalConfigurationContextCallback();

        /// <summary>
        /// Shared stateless adapter for the plain update overload, working the same way: the
        /// caller's IUpdateStoreCallback is the context and the adapter forwards to it.
        /// </summary>
        private static readonly IUpdateStoreContextCallback<IUpdateStoreCallback> updateStoreContextCallbackAdapter =
            new InternalUpdateStoreContextCallback();

        public SystemAuthenticationControlFeature(ISession session, IInternalSession internalSession)
            : base(session, internalSession)
        {
        }

        /// <summary>
        /// Overrides the base feature's update service with the system authentication update
        /// service. The service is looked up on the locator each time the property is read rather
        /// than kept in a field.
        /// </summary>
        protected override IServiceReference UpdateStoreService
        {
            get { return InternalSession.ServiceLocator.ObtainService(StandardServices.UPDATE_SYSTEM_AUTHENTICATION); }
        }

        public void GetSystemAuthentication(Client.Features.Control.Clients.IConfigurationCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The callback itself becomes the context, and the static adapter turns each
            // context-callback call back into a call on it.
            GetSystemAuthentication(callback, configurationContextCallbackAdapter);
        }

        public void GetSystemAuthentication<TC>(TC context, Client.Features.Control.Clients.IConfigurationContextCallback<TC> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // Looked up on every call, so no service reference is held between requests.
            IServiceReference service = InternalSession.ServiceLocator.ObtainService(
                StandardServices.GET_SYSTEM_AUTHENTICATION);

            // The request carries no body (null). A reply goes to OnReply with the configuration.
            // An error exception is first converted to an ErrorReason and then passed to OnError,
            // with the caller's context in both cases.
            service.SendRequest(
                request: null,
                callback: new ReferenceCallback<ISystemAuthenticationConfiguration>(
                    (rc,
                        response) => callback.OnReply(context, response),
                    (rc,
                        error) => callback.OnError(context, ErrorReasonUtilities.ExceptionToErrorReason(error))));
        }

        public void UpdateSystemAuthentication(string commandScript, IUpdateStoreCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // Same pattern as GetSystemAuthentication: the callback is the context and the shared
            // adapter forwards the results to it.
            UpdateSystemAuthentication(commandScript, callback, updateStoreContextCallbackAdapter);
        }

        public void UpdateSystemAuthentication<TC>(
            string commandScript,
            TC context,
            IUpdateStoreContextCallback<TC> callback)
        {
            // A null script throws at once, but an empty script is allowed and is handled below
            // without any request.
            if (commandScript == null)
            {
                throw new ArgumentNullException(nameof(commandScript));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            IServiceReference service =
                InternalSession.ServiceLocator.ObtainService(
                    StandardServices.UPDATE_SYSTEM_AUTHENTICATION);

            // An empty script holds no commands, so success is reported at once, on the calling
            // thread, and nothing is sent. For example, ScriptBuilder().Script() with no commands
            // added returns an empty string and takes this path.
            if (commandScript.Length == 0)
            {
                callback.OnSuccess(context);
            }
            else
            {
                service.SendRequest(
                    request: new
                        SecurityCommandScript(commandScript),
                    callback: new ReferenceCallback<SecurityCommandScriptResult>(
                        onResponse: (rc,
                            response) =>
                        {
                            // The reply lists validation errors. An empty list means the whole
                            // script was accepted. Otherwise the errors go to OnRejected
                            // unchanged, and OnSuccess is not called.
                            var validationErrors = response.Errors;
                            if (validationErrors.Count == 0)
                            {
                                callback.OnSuccess(context);
                            }
                            else
                            {
                                callback.OnRejected(context, validationErrors);
                            }
                        },
                        onError: (rc,
                            error) => callback.OnError(context, ErrorReasonUtilities.ExceptionToErrorReason(error))));
            }
        }

        /// <summary>
        /// Starts from an empty script so that, by the rule in With, the first command added
        /// carries no leading newline.
        /// </summary>
        public ISystemAuthenticationControlScriptBuilder ScriptBuilder()
        {
            return new ScriptBuilderImpl(string.Empty);
        }

        /// <summary>
        /// Immutable builder: theCommands is set only in the constructor. Any builder can therefore
        /// be kept and extended along separate branches without one branch affecting another.
        /// </summary>
        [System.ComponentModel.Localizable(false)]
        private class ScriptBuilderImpl : ISystemAuthenticationControlScriptBuilder
        {
            private const char Space = ' ';
            private readonly string theCommands;

            public ScriptBuilderImpl(string commands)
            {
                theCommands = commands;
            }

            public ISystemAuthenticationControlScriptBuilder AddPrincipal(string name, string password,
                System.Collections.Generic.IEnumerable<string> roles)
            {
                if (name == null)
                {
                    throw new ArgumentNullException(nameof(name));
                }
                if (password == null)
                {
                    throw new ArgumentNullException(nameof(password));
                }
                if (roles == null)
                {
                    throw new ArgumentNullException(nameof(roles));
                }

                // The roles are copied to a list once, so the emptiness check and the joined text
                // use the same elements. With no roles the command ends right after the quoted
                // password, with no trailing space.
                var roleList = new System.Collections.Generic.List<string>(roles);
                return With("add principal " +
                            QuoteAndEscape(name) + Space +
                            QuoteAndEscape(password) +
                            (roleList.Count == 0
                                ? string.Empty
                                : Space + RolesToString(roleList)));
            }

            /// <summary>
            /// Builds one line from the quoted, escaped principal and password, separated by a
            /// single space.
            /// </summary>
            public ISystemAuthenticationControlScriptBuilder SetPassword(string principal, string password)
            {
                if (principal == null)
                {
                    throw new ArgumentNullException(nameof(principal));
                }
                if (password == null)
                {
                    throw new ArgumentNullException(nameof(password));
                }

                return With("set password " +
                            QuoteAndEscape(principal) + Space +
                            QuoteAndEscape(password));
            }

            /// <summary>
            /// Same layout as SetPassword under the verify keyword.
            /// </summary>
            public ISystemAuthenticationControlScriptBuilder VerifyPassword(string principal, string password)
            {
                if (principal == null)
                {
                    throw new ArgumentNullException(nameof(principal));
                }
                if (password == null)
                {
                    throw new ArgumentNullException(nameof(password));
                }

                return With("verify password " +
                            QuoteAndEscape(principal) + Space +
                            QuoteAndEscape(password));
            }

            public ISystemAuthenticationControlScriptBuilder AssignRoles(string principal,
                System.Collections.Generic.IEnumerable<string> roles)
            {
                if (principal == null)
                {
                    throw new ArgumentNullException(nameof(principal));
                }
                if (roles == null)
                {
                    throw new ArgumentNullException(nameof(roles));
                }

                // Unlike AddPrincipal, the role list is always appended after a space, even when
                // it is empty.
                return With("assign roles " +
                            QuoteAndEscape(principal) + Space +
                            RolesToString(new System.Collections.Generic.List<string>(roles)));
            }

            /// <summary>
            /// Takes only the principal, so the line has one quoted value.
            /// </summary>
            public ISystemAuthenticationControlScriptBuilder RemovePrincipal(string principal)
            {
                if (principal == null)
                {
                    throw new ArgumentNullException(nameof(principal));
                }

                return With("remove principal " +
                            QuoteAndEscape(principal));
            }

            public ISystemAuthenticationControlScriptBuilder AllowAnonymousConnections(
                System.Collections.Generic.IEnumerable<string> roles)
            {
                if (roles == null)
                {
                    throw new ArgumentNullException(nameof(roles));
                }
                // The role text is always appended, even for an empty list.
                return With("allow anonymous connections " +
                            RolesToString(new System.Collections.Generic.List<string>(roles)));
            }

            /// <summary>
            /// Takes no arguments, so this line is always the same text.
            /// </summary>
            public ISystemAuthenticationControlScriptBuilder DenyAnonymousConnections()
            {
                return With("deny anonymous connections");
            }

            public ISystemAuthenticationControlScriptBuilder AbstainAnonymousConnections()
            {
                return With("abstain anonymous connections");
            }

            /// <summary>
            /// Script and ToScript both return the accumulated text: one command per line, joined
            /// by Environment.NewLine, with no trailing newline.
            /// </summary>
            public string Script()
            {
                return theCommands;
            }

            public string ToScript()
            {
                return theCommands;
            }

            public override string ToString()
            {
                // Shows the type name with the script in brackets, e.g. "ScriptBuilderImpl [deny
                // anonymous connections]".
                return string.Format("{0} [{1}]",
                    GetType().Name,
                    theCommands);
            }

            /// <summary>
            /// Returns a new builder and leaves this one untouched. Example: starting from empty,
            /// DenyAnonymousConnections gives "deny anonymous connections"; calling
            /// AbstainAnonymousConnections on that result gives both commands separated by
            /// Environment.NewLine, which is CRLF on Windows and LF elsewhere.
            /// </summary>
            private ISystemAuthenticationControlScriptBuilder With(string command)
            {
                //
                // If this builder was created empty, do not add the first
                // newline. This makes sure that the created scripts look 
                // nicer, as they do not begin with a newline.
                //
                return new ScriptBuilderImpl(
                    !string.IsNullOrEmpty(theCommands)
                        ? theCommands + Environment.NewLine + command
                        : command);
            }
        }

        /// <summary>
        /// Adapter for the plain GetSystemAuthentication overload. The context is the caller's
        /// callback, and each method forwards to it without the context.
        /// </summary>
        private class InternalConfigurationContextCallback :
            Client.Features.Control.Clients.IConfigurationContextCallback<Client.Features.Control.Clients.IConfigurationCallback>
        {
            public void OnReply(
                Client.Features.Control.Clients.IConfigurationCallback context,
                ISystemAuthenticationConfiguration systemAuthenticationConfiguration)
            {
                context.OnReply(systemAuthenticationConfiguration);
            }

            public void OnError(Client.Features.Control.Clients.IConfigurationCallback context, ErrorReason errorReason)
            {
                context.OnError(errorReason);
            }
        }

        /// <summary>
        /// Adapter for the plain UpdateSystemAuthentication overload. It forwards success,
        /// rejection with its error reports, and errors to the IUpdateStoreCallback passed as the
        /// context.
        /// </summary>
        private class InternalUpdateStoreContextCallback :
            IUpdateStoreContextCallback<IUpdateStoreCallback>
        {
            public void OnSuccess(IUpdateStoreCallback context)
            {
                context.OnSuccess();
            }

            public void OnRejected(IUpdateStoreCallback context,
                System.Collections.Generic.IReadOnlyCollection<EvteNex.ClientInterface.Client.Types.IErrorReport>
                    errors)
            {
                context.OnRejected(errors);
            }

            public void OnError(IUpdateStoreCallback context, ErrorReason errorReason)
            {
                context.OnError(errorReason);
            }
        }
    }
}
