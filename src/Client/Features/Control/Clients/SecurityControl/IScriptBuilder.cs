namespace EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl
{
    using System;
    using System.Collections.Generic;

    using EvteNex.ClientInterface.Client.Types;

    /// <summary>
    /// A builder of command scripts for the security store. A builder is immutable: each method
    /// returns a new builder with one command added, and leaves this one as it was.
    /// </summary>
    /// <seealso cref="ISecurityControl.ScriptBuilder"/>
    public interface IScriptBuilder
    {
        /// <summary>
        /// Adds a command that sets the roles assigned to anonymous sessions.
        /// </summary>
        /// <param name="roles">The roles.</param>
        /// <returns>A new builder with the command added.</returns>
        /// <exception cref="ArgumentNullException"><c>roles</c> is <c>null</c>.</exception>
        IScriptBuilder SetRolesForAnonymousSessions(IEnumerable<string> roles);

        /// <summary>
        /// Adds a command that sets the roles assigned to named sessions.
        /// </summary>
        /// <param name="roles">The roles.</param>
        /// <returns>A new builder with the command added.</returns>
        /// <exception cref="ArgumentNullException"><c>roles</c> is <c>null</c>.</exception>
        IScriptBuilder SetRolesForNamedSessions(IEnumerable<string> roles);

        /// <summary>
        /// Adds a command that sets the global permissions of a role.
        /// </summary>
        /// <param name="role">The role.</param>
        /// <param name="permissions">The global permissions.</param>
        /// <returns>A new builder with the command added.</returns>
        /// <exception cref="ArgumentNullException"><c>role</c> or <c>permissions</c> is <c>null</c>.</exception>
        IScriptBuilder SetGlobalPermissions(string role, IEnumerable<GlobalPermission> permissions);

        /// <summary>
        /// Adds a command that sets the default topic permissions of a role.
        /// </summary>
        /// <param name="role">The role.</param>
        /// <param name="permissions">The topic permissions.</param>
        /// <returns>A new builder with the command added.</returns>
        /// <exception cref="ArgumentNullException"><c>role</c> or <c>permissions</c> is <c>null</c>.</exception>
        IScriptBuilder SetDefaultTopicPermissions(string role, IEnumerable<TopicPermission> permissions);

        /// <summary>
        /// Adds a command that sets the permissions of a role for a topic path.
        /// </summary>
        /// <param name="role">The role.</param>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="permissions">The topic permissions.</param>
        /// <returns>A new builder with the command added.</returns>
        /// <exception cref="ArgumentNullException"><c>role</c>, <c>topicPath</c> or <c>permissions</c> is <c>null</c>.</exception>
        IScriptBuilder SetTopicPermissions(string role, string topicPath, IEnumerable<TopicPermission> permissions);

        /// <summary>
        /// Adds a command that removes the permissions of a role for a topic path.
        /// </summary>
        /// <param name="role">The role.</param>
        /// <param name="topicPath">The topic path.</param>
        /// <returns>A new builder with the command added.</returns>
        /// <exception cref="ArgumentNullException"><c>role</c> or <c>topicPath</c> is <c>null</c>.</exception>
        IScriptBuilder RemoveTopicPermissions(string role, string topicPath);

        /// <summary>
        /// Adds a command that sets the roles a role includes.
        /// </summary>
        /// <param name="role">The role.</param>
        /// <param name="includedRoles">The included roles.</param>
        /// <returns>A new builder with the command added.</returns>
        /// <exception cref="ArgumentNullException"><c>role</c> or <c>includedRoles</c> is <c>null</c>.</exception>
        IScriptBuilder SetRoleIncludes(string role, IEnumerable<string> includedRoles);

        /// <summary>
        /// Returns the script: the commands added, one a line.
        /// </summary>
        /// <returns>The script, empty if no command was added.</returns>
        string Script();
    }
}
