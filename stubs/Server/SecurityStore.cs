// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its security store: the roles given to anonymous and to named
// sessions, and for each role its global permissions, its default path permissions, its permissions
// for paths and the roles it includes. It applies the statements of the security script builder and
// answers which permissions a set of roles holds.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Security;

namespace EvteNex.StandIn.Server
{
    /// <summary>
    /// The security store of the stand-in server. It starts empty.
    /// </summary>
    internal sealed class SecurityStore : IScriptedStore<SecurityStore>
    {
        private readonly SortedDictionary<string, StoredRole> roles = new SortedDictionary<string, StoredRole>(StringComparer.Ordinal);
        private IReadOnlyList<string> anonymousRoles = new string[0];
        private IReadOnlyList<string> namedRoles = new string[0];

        /// <summary>
        /// A copy to apply a script to.
        /// </summary>
        public SecurityStore Copy()
        {
            var copy = new SecurityStore { anonymousRoles = anonymousRoles, namedRoles = namedRoles };
            foreach (var role in roles)
            {
                copy.roles[role.Key] = role.Value.Copy();
            }
            return copy;
        }

        /// <summary>
        /// Applies one statement of the forms that SecurityControlFeature's script builder writes.
        /// </summary>
        public void Apply(ScriptStatement statement)
        {
            if (statement.TryKeyword("set"))
            {
                if (statement.TryKeyword("roles"))
                {
                    statement.Keyword("for");
                    var anonymous = statement.TryKeyword("anonymous");
                    if (!anonymous)
                    {
                        statement.Keyword("named");
                    }
                    statement.Keyword("sessions");
                    var sessionRoles = statement.QuotedList();
                    statement.End();
                    if (anonymous)
                    {
                        anonymousRoles = sessionRoles;
                    }
                    else
                    {
                        namedRoles = sessionRoles;
                    }
                    return;
                }
                var role = statement.Quoted();
                if (statement.TryKeyword("permissions"))
                {
                    var global = statement.NameList<GlobalPermission>();
                    statement.End();
                    Role(role).Global = new SortedSet<GlobalPermission>(global);
                }
                else if (statement.TryKeyword("default"))
                {
                    statement.Keyword("topic");
                    statement.Keyword("permissions");
                    var defaults = statement.NameList<PathPermission>();
                    statement.End();
                    Role(role).Defaults = new SortedSet<PathPermission>(defaults);
                }
                else if (statement.TryKeyword("topic"))
                {
                    var path = statement.Quoted();
                    statement.Keyword("permissions");
                    var permissions = statement.NameList<PathPermission>();
                    statement.End();
                    Role(role).Paths[path] = new SortedSet<PathPermission>(permissions);
                }
                else if (statement.TryKeyword("includes"))
                {
                    var included = statement.QuotedList();
                    statement.End();
                    Role(role).Includes = included;
                }
                else
                {
                    throw statement.Error("Expected 'permissions', 'default', 'topic' or 'includes'");
                }
            }
            else if (statement.TryKeyword("remove"))
            {
                var role = statement.Quoted();
                statement.Keyword("permissions");
                statement.Keyword("for");
                statement.Keyword("topic");
                var path = statement.Quoted();
                statement.End();
                if (roles.TryGetValue(role, out var stored))
                {
                    stored.Paths.Remove(path);
                }
            }
            else
            {
                throw statement.Error("Unknown statement");
            }
        }

        /// <summary>
        /// The store as the library reads it.
        /// </summary>
        public ISecurityConfiguration ToConfiguration()
        {
            return new SecurityConfiguration(
                anonymousRoles,
                namedRoles,
                roles.Select(role => (IRole)new Role(
                    role.Key,
                    role.Value.Global.ToList(),
                    role.Value.Defaults.ToList(),
                    new ReadOnlyDictionary<string, IReadOnlyCollection<PathPermission>>(
                        role.Value.Paths.ToDictionary(path => path.Key, path => (IReadOnlyCollection<PathPermission>)path.Value.ToList())),
                    role.Value.Includes,
                    null)).ToList(),
                new string[0]);
        }

        /// <summary>
        /// The roles a new session is given: those for anonymous or those for named sessions.
        /// </summary>
        public IReadOnlyList<string> RolesForSessions(bool anonymous) => anonymous ? anonymousRoles : namedRoles;

        /// <summary>
        /// The global permissions of the roles and of the roles they include.
        /// </summary>
        public IReadOnlyCollection<GlobalPermission> GlobalPermissions(IEnumerable<string> sessionRoles)
        {
            return Closure(sessionRoles).SelectMany(role => role.Global).Distinct().OrderBy(permission => permission).ToList();
        }

        /// <summary>
        /// The permissions for a path of the roles and of the roles they include: each role gives
        /// those of its most specific path that is the path or one of its parents, else its default
        /// path permissions.
        /// </summary>
        public IReadOnlyCollection<PathPermission> PathPermissions(IEnumerable<string> sessionRoles, string path)
        {
            return Closure(sessionRoles)
                .SelectMany(role =>
                {
                    var nearest = role.Paths.Keys
                        .Where(assigned => path == assigned || path.StartsWith(assigned + "/", StringComparison.Ordinal))
                        .OrderByDescending(assigned => assigned.Length)
                        .FirstOrDefault();
                    return nearest == null ? role.Defaults : role.Paths[nearest];
                })
                .Distinct()
                .OrderBy(permission => permission)
                .ToList();
        }

        private IEnumerable<StoredRole> Closure(IEnumerable<string> sessionRoles)
        {
            var seen = new HashSet<string>();
            var pending = new Stack<string>(sessionRoles);
            while (pending.Count > 0)
            {
                var name = pending.Pop();
                if (seen.Add(name) && roles.TryGetValue(name, out var role))
                {
                    yield return role;
                    foreach (var included in role.Includes)
                    {
                        pending.Push(included);
                    }
                }
            }
        }

        private StoredRole Role(string name)
        {
            if (!roles.TryGetValue(name, out var role))
            {
                role = roles[name] = new StoredRole();
            }
            return role;
        }

        /// <summary>
        /// What the store holds for one role.
        /// </summary>
        private sealed class StoredRole
        {
            public SortedSet<GlobalPermission> Global = new SortedSet<GlobalPermission>();
            public SortedSet<PathPermission> Defaults = new SortedSet<PathPermission>();
            public Dictionary<string, SortedSet<PathPermission>> Paths = new Dictionary<string, SortedSet<PathPermission>>();
            public IReadOnlyList<string> Includes = new string[0];

            public StoredRole Copy()
            {
                return new StoredRole
                {
                    Global = Global,
                    Defaults = Defaults,
                    Paths = new Dictionary<string, SortedSet<PathPermission>>(Paths),
                    Includes = Includes,
                };
            }
        }
    }
}
