// The security features are built once Services/Definition/StandardServices.cs is.
using System;
using System.Collections.Generic;
using System.Reflection;
using EvteNex.ClientInterface.Authentication;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Security.Authentication;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Security;
using EvteNex.ClientInterface.V4StackClient.Session;
using Xunit;

namespace EvteNex.Client.Tests
{
    public class SecurityTests
    {
        /// <summary>
        /// Stands for a session: building a script asks nothing of it.
        /// </summary>
        public class UnusedSession : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args)
            {
                throw new InvalidOperationException(method.Name);
            }
        }

        private static readonly ISession session = DispatchProxy.Create<ISession, UnusedSession>();

        private static readonly IInternalSession internalSession =
            DispatchProxy.Create<IInternalSession, UnusedSession>();

        [Fact]
        public void SystemAuthenticationScriptQuotesEscapesAndLeavesOutAnEmptyPrincipalRoleList()
        {
            var empty = new SystemAuthenticationControlFeature(session, internalSession).ScriptBuilder();

            var script = empty
                .AddPrincipal("al", "it's", new[] { "a", "b\\c" })
                .AddPrincipal("bo", "pw", new string[0])
                .AssignRoles("bo", new string[0])
                .ToScript();

            Assert.Equal(
                "add principal 'al' 'it\\'s' ['a' 'b\\\\c']" + Environment.NewLine +
                "add principal 'bo' 'pw'" + Environment.NewLine +
                "assign roles 'bo' []",
                script);
            Assert.Equal(string.Empty, empty.ToScript());
        }

        [Fact]
        public void SecurityScriptJoinsCommandsWithALineFeed()
        {
            var script = new SecurityControlFeature(session, internalSession).ScriptBuilder()
                .SetTopicPermissions("r", "a/b", new[] { TopicPermission.READ_TOPIC, TopicPermission.SELECT_TOPIC })
                .SetRolesForAnonymousSessions(new string[0])
                .Script();

            Assert.Equal(
                "set 'r' topic 'a/b' permissions [READ_TOPIC SELECT_TOPIC]\nset roles for anonymous sessions []",
                script);
        }

        [Fact]
        public void CompositeHandlerAsksItsHandlersInTurnUntilOneDecides()
        {
            var asked = new List<string>();
            var control = new ControlHandler(asked);
            var composite = new CompositeControlAuthenticationHandler(null, new PlainHandler(asked), control);

            string Authenticate(string principal)
            {
                var outcome = new Outcome();
                composite.Authenticate(principal, null, null, outcome);
                return outcome.Result;
            }

            Assert.Equal("allow", Authenticate("a"));
            Assert.Equal(new[] { "plain a", "control a" }, asked);
            Assert.Equal("deny", Authenticate("b"));
            Assert.Equal("abstain", Authenticate("c"));
            composite.OnClose();
            Assert.Equal(1, control.Closed);
        }

        /// <summary>
        /// Abstains for every principal.
        /// </summary>
        private class PlainHandler : IAuthenticationHandler
        {
            protected readonly List<string> asked;

            public PlainHandler(List<string> asked)
            {
                this.asked = asked;
            }

            public virtual void Authenticate(string principal, ICredentials credentials, ISessionDetails sessionDetails,
                IAuthenticationHandlerCallback callback)
            {
                asked.Add("plain " + principal);
                callback.Abstain();
            }
        }

        /// <summary>
        /// Allows "a", denies "b" and abstains for the rest.
        /// </summary>
        private sealed class ControlHandler : PlainHandler, IControlAuthenticationHandler
        {
            public int Closed;

            public ControlHandler(List<string> asked) : base(asked)
            {
            }

            public override void Authenticate(string principal, ICredentials credentials, ISessionDetails sessionDetails,
                IAuthenticationHandlerCallback callback)
            {
                asked.Add("control " + principal);
                if (principal == "a") callback.Allow();
                else if (principal == "b") callback.Deny();
                else callback.Abstain();
            }

            public void OnActive(IRegisteredHandler registeredHandler)
            {
            }

            public void OnClose() => Closed++;
        }

        private sealed class Outcome : IAuthenticationHandlerCallback
        {
            public string Result;

            public void Allow() => Result = "allow";

            public void Allow(IAuthenticationResult result) => Result = "allow";

            public void Abstain() => Result = "abstain";

            public void Deny() => Result = "deny";
        }
    }
}
