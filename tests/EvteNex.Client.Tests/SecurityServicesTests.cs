using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Security.Authentication;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Connection;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.StandIn.Server;
using Xunit;

#pragma warning disable CS0618 // the store features answer through callbacks; ChangePrincipalAsync is obsolete

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// Security, SecurityControl, SystemAuthenticationControl and AuthenticationControl through the
    /// stand-in server.
    /// </summary>
    public class SecurityServicesTests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

        private readonly StandInServer server =
            new StandInServer(0, -1, new Dictionary<string, string> { ["admin"] = "secret" });

        public SecurityServicesTests()
        {
            server.Start();
        }

        public void Dispose() => server.Dispose();

        private string Url => $"ws://127.0.0.1:{server.Port}";

        /// <summary>
        /// Leaving principal null opens a session without credentials, as the reauthentication and
        /// revocation tests do; a refused connection makes Open throw SessionException, which the
        /// authentication tests catch.
        /// </summary>
        private ISession Open(string principal = null, string password = null)
        {
            var factory = Diffusion.Sessions;
            if (principal != null)
            {
                factory = factory.Principal(principal).Password(password);
            }
            return factory.Open(Url);
        }

        [Fact]
        public async Task ReauthenticateTakesThePrincipalOnlyWithItsPassword()
        {
            var session = Open();

            // A wrong password is reported by a false result rather than an exception.
            var refused = await session.Security.ChangePrincipalAsync("admin", Diffusion.Credentials.Password("wrong"));
            // Reauthentication with the right password also adds the supplied Desk property, read
            // back below along with $Principal.
            var accepted = await session.Security.ReauthenticateAsync(
                "admin", Diffusion.Credentials.Password("secret"), new Dictionary<string, string> { ["Desk"] = "7" });
            var properties = await session.GetSessionPropertiesAsync();

            Assert.False(refused);
            Assert.True(accepted);
            Assert.Equal("admin", session.Principal);
            Assert.Equal("admin", properties["$Principal"]);
            Assert.Equal("7", properties["Desk"]);
            session.Close();
        }

        [Fact]
        public async Task PermissionsComeFromTheRolesOfTheSession()
        {
            var admin = Open("admin", "secret");
            // Named sessions such as bob get reader, which includes viewer, so bob's global
            // permissions are reader's VIEW_SESSION followed by viewer's VIEW_SERVER. Permissions
            // set on path a cover a/b beneath it, while ab is a different path and falls back to
            // reader's default READ_TOPIC.
            var script = admin.SecurityControl.ScriptBuilder()
                .SetRolesForNamedSessions(new[] { "reader" })
                .SetGlobalPermissions("reader", new[] { GlobalPermission.VIEW_SESSION })
                .SetDefaultTopicPermissions("reader", new[] { TopicPermission.READ_TOPIC })
                .SetTopicPermissions("reader", "a", new[] { TopicPermission.READ_TOPIC, TopicPermission.UPDATE_TOPIC })
                .SetRoleIncludes("reader", new[] { "viewer" })
                .SetGlobalPermissions("viewer", new[] { GlobalPermission.VIEW_SERVER })
                .Script();
            // Null from Ask is the OnSuccess result, meaning the script was applied.
            Assert.Null(await Ask(replied => admin.SecurityControl.UpdateStore(script, replied, Replies.Instance)));

            var bob = Open("bob", "any");
            var global = await bob.Security.GetGlobalPermissionsAsync();
            var underA = await bob.Security.GetPermissionsForPathAsync("a/b");
            var elsewhere = await bob.Security.GetPermissionsForPathAsync("ab");

            Assert.Equal(new[] { GlobalPermission.VIEW_SESSION, GlobalPermission.VIEW_SERVER }, global);
            Assert.Equal(new[] { PathPermission.READ_TOPIC, PathPermission.UPDATE_TOPIC }, underA);
            Assert.Equal(new[] { PathPermission.READ_TOPIC }, elsewhere);
            bob.Close();
            admin.Close();
        }

        [Fact]
        public async Task SecurityStoreIsUpdatedByAScriptAndRefusesOneItCannotApply()
        {
            var admin = Open("admin", "secret");
            var control = admin.SecurityControl;
            var applied = control.ScriptBuilder()
                .SetRolesForAnonymousSessions(new[] { "guest" })
                .SetTopicPermissions("guest", "news", new[] { TopicPermission.SELECT_TOPIC })
                .Script();
            // This script names a permission the store does not know, so it is rejected; its
            // change of anonymous roles to other is not applied either, as the store read
            // afterwards still lists guest.
            var unknown = control.ScriptBuilder()
                .SetRolesForAnonymousSessions(new[] { "other" })
                .SetDefaultTopicPermissions("guest", new[] { TopicPermission.UNKNOWN })
                .Script();

            Assert.Null(await Ask(replied => control.UpdateStore(applied, replied, Replies.Instance)));
            var refused = (IReadOnlyCollection<IErrorReport>)await Ask(replied => control.UpdateStore(unknown, replied, Replies.Instance));
            var store = (ISecurityConfiguration)await Ask(replied => control.GetSecurity(replied, Replies.Instance));

            // The single error report carries a message plus a line and column position within the
            // generated script.
            var error = Assert.Single(refused);
            Assert.Equal(("Unknown permission 'UNKNOWN'", 2, 40), (error.Message, error.Line, error.Column));
            Assert.Equal(new[] { "guest" }, store.RolesForAnonymousSessions);
            // Only the guest role exists in the store after both updates.
            var guest = Assert.Single(store.Roles);
            Assert.Equal("guest", guest.Name);
            Assert.Equal(new[] { PathPermission.SELECT_TOPIC }, guest.PathPermissions["news"]);
            admin.Close();
        }

        [Fact]
        public async Task SystemAuthenticationStoreIsUpdatedByAScriptAndRefusesOneItCannotApply()
        {
            var admin = Open("admin", "secret");
            var control = admin.SystemAuthenticationControl;

            // Adds ops with role operator and denies anonymous connections; the later removal of a
            // principal that does not exist is rejected, leaving ops as the only principal listed.
            var applied = control.ScriptBuilder()
                .AddPrincipal("ops", "pw", new[] { "operator" })
                .DenyAnonymousConnections()
                .ToScript();
            var unknown = control.ScriptBuilder().RemovePrincipal("nobody").ToScript();

            Assert.Null(await Ask(replied => control.UpdateSystemAuthentication(applied, replied, Replies.Instance)));
            var refused = (IReadOnlyCollection<IErrorReport>)await Ask(
                replied => control.UpdateSystemAuthentication(unknown, replied, Replies.Instance));
            var store = (ISystemAuthenticationConfiguration)await Ask(replied => control.GetSystemAuthentication(replied, Replies.Instance));

            Assert.Equal("Principal 'nobody' does not exist", Assert.Single(refused).Message);
            var ops = Assert.Single(store.Principals);
            Assert.Equal("ops", ops.Name);
            Assert.Equal(new[] { "operator" }, ops.AssignedRoles);
            Assert.Equal(AnonymousConnectionAction.DENY, store.AnonymousAction);
            admin.Close();
        }

        [Fact]
        public async Task APrincipalRemovedFromTheSystemAuthenticationStoreIsRefused()
        {
            var admin = Open("admin", "secret");
            var control = admin.SystemAuthenticationControl;
            // An empty role array is enough for erin to connect, and the same add script is reused
            // after removal to show that re-adding restores access.
            var add = control.ScriptBuilder().AddPrincipal("erin", "pw", new string[0]).ToScript();
            var remove = control.ScriptBuilder().RemovePrincipal("erin").ToScript();

            Assert.Null(await Ask(replied => control.UpdateSystemAuthentication(add, replied, Replies.Instance)));
            // Opening and closing erin at once shows the added principal can connect before it is
            // removed.
            Open("erin", "pw").Close();
            Assert.Null(await Ask(replied => control.UpdateSystemAuthentication(remove, replied, Replies.Instance)));
            // After removal the open fails synchronously; the cause, checked below, is an
            // AuthenticationException inside the SessionException.
            var refused = Assert.ThrowsAny<SessionException>(() => Open("erin", "pw"));
            Assert.Null(await Ask(replied => control.UpdateSystemAuthentication(add, replied, Replies.Instance)));
            var readded = Open("erin", "pw");

            Assert.IsType<AuthenticationException>(refused.InnerException);
            Assert.True(readded.State.Connected);
            readded.Close();
            admin.Close();
        }

        [Fact]
        public async Task ARegisteredAuthenticatorDecidesNewConnections()
        {
            var admin = Open("admin", "secret");
            // Decider is registered under the name decider and decides the connections opened
            // while the registration lasts.
            var registration = await admin.AuthenticationControl.SetAuthenticationHandlerAsync("decider", new Decider());

            var gold = Open("gold", "x");
            var plain = Open("plain", "x");
            // mallory is denied by Decider, which surfaces as a SessionException wrapping an
            // AuthenticationException.
            var denied = Assert.ThrowsAny<SessionException>(() => Open("mallory", "x"));
            var goldProperties = await gold.GetSessionPropertiesAsync();
            await registration.CloseAsync();
            // With the registration closed, Decider no longer sees connections, so the same
            // mallory credentials now connect.
            var afterwards = Open("mallory", "x");

            Assert.Equal("gold", goldProperties["Tier"]);
            Assert.True(plain.State.Connected);
            Assert.IsType<AuthenticationException>(denied.InnerException);
            Assert.True(afterwards.State.Connected);
            foreach (var session in new[] { gold, plain, afterwards, admin })
            {
                session.Close();
            }
        }

        [Fact]
        public async Task RevokeClosesTheSessionAndRefusesAnUnknownOne()
        {
            var admin = Open("admin", "secret");
            var closed = new SemaphoreSlim(0);
            // The state handler is attached before Open so it sees the server-side close caused by
            // the revocation and releases closed.
            var other = Diffusion.Sessions
                .SessionStateChangedHandler((sender, e) =>
                {
                    if (e.NewState == SessionState.CLOSED_BY_SERVER) closed.Release();
                })
                .Open(Url);

            await admin.AuthenticationControl.RevokeAuthenticationAsync(other.SessionId);

            Assert.True(await closed.WaitAsync(Wait));
            // Once revoked, the session id is no longer known, so revoking it again throws
            // NoSuchSessionException.
            await Assert.ThrowsAsync<NoSuchSessionException>(() => admin.AuthenticationControl.RevokeAuthenticationAsync(other.SessionId));
            admin.Close();
        }

        /// <summary>
        /// Allows gold with a property, plain without, denies mallory and abstains for any other.
        /// </summary>
        private sealed class Decider : IControlAuthenticator
        {
            /// <summary>
            /// Exactly one callback method is called per request, chosen by principal alone; the
            /// credentials and both property maps are ignored.
            /// </summary>
            public void Authenticate(string principal, ICredentials credentials, IReadOnlyDictionary<string, string> sessionProperties,
                IReadOnlyDictionary<string, string> proposedProperties, IAuthenticatorCallback callback)
            {
                switch (principal)
                {
                    case "gold": callback.Allow(new Dictionary<string, string> { ["Tier"] = "gold" }); break;
                    case "plain": callback.Allow(); break;
                    case "mallory": callback.Deny(); break;
                    default: callback.Abstain(); break;
                }
            }

            public void OnClose()
            {
            }

            public void OnError(ErrorReason errorReason)
            {
            }
        }

        /// <summary>
        /// Sends a request whose callback completes the task given to it: with the reply, null for
        /// success, or the errors of a rejection.
        /// </summary>
        private static Task<object> Ask(Action<TaskCompletionSource<object>> send)
        {
            // Each call gets its own completion source, passed on as the callback context, so the
            // shared Replies instance needs no state of its own.
            var replied = new TaskCompletionSource<object>();
            send(replied);
            // WaitAsync turns a reply that never comes into a TimeoutException after Wait, instead
            // of a test that hangs.
            return replied.Task.WaitAsync(Wait);
        }

        /// <summary>
        /// Completes the task given as the context with the reply.
        /// </summary>
        private sealed class Replies :
            EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl.IConfigurationContextCallback<TaskCompletionSource<object>>,
            EvteNex.ClientInterface.Client.Features.Control.Clients.IConfigurationContextCallback<TaskCompletionSource<object>>,
            IUpdateStoreContextCallback<TaskCompletionSource<object>>
        {
            /// <summary>
            /// One instance serves every call, since all state lives in the context. Both
            /// IConfigurationContextCallback interfaces share a name across namespaces, so they are
            /// written in full, and the OnReply overload chosen follows the store's configuration
            /// type.
            /// </summary>
            public static readonly Replies Instance = new Replies();

            public void OnReply(TaskCompletionSource<object> context, ISecurityConfiguration configuration) => context.SetResult(configuration);

            public void OnReply(TaskCompletionSource<object> context, ISystemAuthenticationConfiguration configuration) => context.SetResult(configuration);

            public void OnSuccess(TaskCompletionSource<object> context) => context.SetResult(null);

            /// <summary>
            /// A rejection completes the task normally with its error reports rather than faulting
            /// it, so tests can cast and inspect them.
            /// </summary>
            public void OnRejected(TaskCompletionSource<object> context, IReadOnlyCollection<IErrorReport> errors) => context.SetResult(errors);

            /// <summary>
            /// An error faults the task, so awaiting Ask throws InvalidOperationException with the
            /// reason's text.
            /// </summary>
            public void OnError(TaskCompletionSource<object> context, ErrorReason errorReason) =>
                context.SetException(new InvalidOperationException(errorReason.ToString()));
        }
    }
}
