/*
 * Checks the text of the two security script builders without a server. The session arguments are
 * DispatchProxy objects whose every call throws, so the tests pass only if building a script never
 * calls the session. One test covers quoting, backslash escaping, the dropped empty principal role
 * list and the untouched starting builder; the other covers the line feed between security
 * commands.
 */
using System;
using System.Reflection;
using EvteNex.ClientInterface.Authentication;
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
                // Throwing with the method name makes any call fail the test and name the member
                // that was reached.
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

            // Each value is in single quotes. A quote becomes \' and a backslash becomes \\. Roles
            // go in square brackets, separated by spaces. An empty role list drops the brackets
            // after add principal but stays as [] after assign roles. Lines join with
            // Environment.NewLine.
            Assert.Equal(
                "add principal 'al' 'it\\'s' ['a' 'b\\\\c']" + Environment.NewLine +
                "add principal 'bo' 'pw'" + Environment.NewLine +
                "assign roles 'bo' []",
                script);
            // Chaining must leave the starting builder as it was, so it still renders as an empty
            // string.
            Assert.Equal(string.Empty, empty.ToScript());
        }

        [Fact]
        public void SecurityScriptJoinsCommandsWithALineFeed()
        {
            var script = new SecurityControlFeature(session, internalSession).ScriptBuilder()
                .SetTopicPermissions("r", "a/b", new[] { TopicPermission.READ_TOPIC, TopicPermission.SELECT_TOPIC })
                .SetRolesForAnonymousSessions(new string[0])
                .Script();

            // Here commands join with a bare \n on every platform, and permissions are written
            // without quotes.
            Assert.Equal(
                "set 'r' topic 'a/b' permissions [READ_TOPIC SELECT_TOPIC]\nset roles for anonymous sessions []",
                script);
        }
    }
}
