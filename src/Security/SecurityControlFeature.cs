/*
 * Reads and updates the security configuration through request-response services. Updates reuse
 * the base UpdateStore by pointing UpdateStoreService at the update-security service. Reads send a
 * request with no body to the get-security service and hand the reply, with the caller's context,
 * to OnReply. Scripts are built with an immutable builder that starts from one shared empty
 * instance. Each command method returns a new builder with one more line, and Script() gives the
 * text to pass to UpdateStore.
 */
using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// Implementation based on request-response services.
    /// </summary>
    internal class SecurityControlFeature : SecurityStoreFeature, ISecurityControl
    {
        /// <summary>
        /// Stateless like the base class adapter, so one instance is shared; the plain callback
        /// travels as the context.
        /// </summary>
        private static readonly ConfigurationContextCallback
            getSecurityCallbackAdapter =
                new ConfigurationContextCallback();

        /// <summary>
        /// Construct a security control feature.
        /// </summary>
        /// <param name="session">the session</param>
        /// <param name="internalSession">the internal session</param>
        public SecurityControlFeature(ISession session, IInternalSession internalSession) : base(session, internalSession)
        {
        }

        /// <summary>
        /// Obtained from the service locator each time the property is read; the result is not
        /// cached here.
        /// </summary>
        protected override Services.IServiceReference UpdateStoreService =>
            InternalSession.ServiceLocator.ObtainService(
                StandardServices.UPDATE_SECURITY);

        /// <inheritdoc />
        public void GetSecurity(IConfigurationCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The callback goes in the context slot, and the shared adapter unwraps it on reply or
            // error.
            GetSecurity(callback, getSecurityCallbackAdapter);
        }

        /// <inheritdoc />
        public void GetSecurity<TC>(TC context, IConfigurationContextCallback<TC> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The request payload is null. A failure is converted to an ErrorReason before it
            // reaches OnError.
            InternalSession
                .ServiceLocator.ObtainService(StandardServices.GET_SECURITY)
                .SendRequest(
                    null,
                    new Services.ReferenceCallback<ISecurityConfiguration>(
                        (rc, response) => callback.OnReply(context, response),
                        (rc, error) => callback.OnError(
                            context, Client.Internal.Services.ErrorReasonUtilities.ExceptionToErrorReason(error))));
        }

        /// <inheritdoc />
        public IScriptBuilder ScriptBuilder()
        {
            // Sharing one starting builder is possible because no builder is ever changed; each
            // command creates a new one.
            return ScriptBuilderImpl.EMPTY;
        }

        private class ScriptBuilderImpl : IScriptBuilder
        {
            /// <summary>
            /// Its Script() is empty, so passing it to UpdateStore reports success without sending
            /// a request.
            /// </summary>
            public static readonly IScriptBuilder EMPTY =
                new ScriptBuilderImpl(string.Empty);

            /// <summary>
            /// The commands so far, joined by newlines, and fixed once the builder is constructed.
            /// </summary>
            private readonly string theCommands;

            private ScriptBuilderImpl(string commands)
            {
                theCommands = commands;
            }

            /// <inheritdoc />
            public IScriptBuilder SetRolesForAnonymousSessions(IEnumerable<string> roles)
            {
                if (roles == null)
                {
                    throw new ArgumentNullException(nameof(roles));
                }

                // Roles a and b give the line: set roles for anonymous sessions ['a' 'b'].
                return With("set roles for anonymous sessions " + RolesToString(roles));
            }

            /// <inheritdoc />
            public IScriptBuilder SetRolesForNamedSessions(IEnumerable<string> roles)
            {
                if (roles == null)
                {
                    throw new ArgumentNullException(nameof(roles));
                }

                return With("set roles for named sessions " + RolesToString(roles));
            }

            /// <inheritdoc />
            public IScriptBuilder SetGlobalPermissions(string role, IEnumerable<GlobalPermission> permissions)
            {
                if (role == null)
                {
                    throw new ArgumentNullException(nameof(role));
                }

                if (permissions == null)
                {
                    throw new ArgumentNullException(nameof(permissions));
                }

                // The role is quoted and escaped, while the permissions are written unquoted. Role
                // r gives: set 'r' permissions [...].
                return With(
                    "set " + QuoteAndEscape(role) + " permissions "
                           + PermissionsToString(permissions));
            }

            /// <inheritdoc />
            public IScriptBuilder SetDefaultTopicPermissions(string role, IEnumerable<TopicPermission> permissions)
            {
                if (role == null)
                {
                    throw new ArgumentNullException(nameof(role));
                }

                if (permissions == null)
                {
                    throw new ArgumentNullException(nameof(permissions));
                }

                // Same shape as SetGlobalPermissions, with default topic permissions in place of
                // permissions.
                return With(
                    "set " + QuoteAndEscape(role) + " default topic permissions "
                           + PermissionsToString(permissions));
            }

            /// <inheritdoc />
            public IScriptBuilder SetTopicPermissions(
                string role,
                string topicPath,
                IEnumerable<TopicPermission> permissions)
            {
                if (role == null)
                {
                    throw new ArgumentNullException(nameof(role));
                }

                if (topicPath == null)
                {
                    throw new ArgumentNullException(nameof(topicPath));
                }

                if (permissions == null)
                {
                    throw new ArgumentNullException(nameof(permissions));
                }

                // Role r and path x/y give: set 'r' topic 'x/y' permissions [...]. Every argument
                // is checked above, before any text is built.
                return With(
                    "set " + QuoteAndEscape(role) + " topic " + QuoteAndEscape(topicPath) + " permissions "
                           + PermissionsToString(permissions));
            }

            /// <inheritdoc />
            public IScriptBuilder RemoveTopicPermissions(string role, string topicPath)
            {
                if (role == null)
                {
                    throw new ArgumentNullException(nameof(role));
                }

                if (topicPath == null)
                {
                    throw new ArgumentNullException(nameof(topicPath));
                }

                // Role r and path x/y give: remove 'r' permissions for topic 'x/y'. This command
                // has no list.
                return With(
                    "remove " + QuoteAndEscape(role) + " permissions for topic "
                              + QuoteAndEscape(topicPath));
            }

            /// <inheritdoc />
            public IScriptBuilder SetRoleIncludes(string role, IEnumerable<string> includedRoles)
            {
                if (role == null)
                {
                    throw new ArgumentNullException(nameof(role));
                }

                if (includedRoles == null)
                {
                    throw new ArgumentNullException(nameof(includedRoles));
                }

                // Role r including a and b gives: set 'r' includes ['a' 'b'].
                return With("set " + QuoteAndEscape(role) + " includes " + RolesToString(includedRoles));
            }

            /// <inheritdoc />
            public string Script()
            {
                return theCommands;
            }

            /// <inheritdoc />
            public override string ToString()
            {
                return $"{GetType().Name} [{theCommands}']'";
            }

            /// <summary>
            /// The first command stands alone, and later ones follow a newline. Adding c1 and then
            /// c2 gives c1\nc2. The current builder is left as it was, so one partial builder can
            /// be extended in two different ways.
            /// </summary>
            private IScriptBuilder With(string command)
            {
                return new ScriptBuilderImpl(
                    string.IsNullOrEmpty(theCommands) ? command : theCommands + "\n" + command);
            }
        }

        /// <summary>
        /// Forwards the reply or the error to the plain callback carried as the context.
        /// </summary>
        private class ConfigurationContextCallback : IConfigurationContextCallback<IConfigurationCallback>
        {
            public void OnError(IConfigurationCallback callback, ErrorReason errorReason)
            {
                callback.OnError(errorReason);
            }

            public void OnReply(IConfigurationCallback callback, ISecurityConfiguration configuration)
            {
                callback.OnReply(configuration);
            }
        }
    }
}
