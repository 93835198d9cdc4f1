// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its system authentication store: the principals it knows, each with
// its password and assigned roles, and what it does with anonymous connections. It applies the
// statements of the system authentication script builder and checks a principal's password.
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.StandIn.Server
{
    /// <summary>
    /// The system authentication store of the stand-in server. It starts with no principal and
    /// allows anonymous connections.
    /// </summary>
    internal sealed class SystemAuthenticationStore : IScriptedStore<SystemAuthenticationStore>
    {
        private readonly SortedDictionary<string, (string password, IReadOnlyList<string> roles)> principals =
            new SortedDictionary<string, (string, IReadOnlyList<string>)>(StringComparer.Ordinal);
        // Principals a script removed: refused until a script adds them again.
        private readonly HashSet<string> removed = new HashSet<string>(StringComparer.Ordinal);
        private AnonymousConnectionAction anonymousAction = AnonymousConnectionAction.ALLOW;
        private IReadOnlyList<string> anonymousRoles = new string[0];

        /// <summary>
        /// A copy to apply a script to.
        /// </summary>
        public SystemAuthenticationStore Copy()
        {
            var copy = new SystemAuthenticationStore { anonymousAction = anonymousAction, anonymousRoles = anonymousRoles };
            foreach (var principal in principals)
            {
                copy.principals[principal.Key] = principal.Value;
            }
            copy.removed.UnionWith(removed);
            return copy;
        }

        /// <summary>
        /// Applies one statement of the forms that SystemAuthenticationControlFeature's script
        /// builder writes. A statement about a principal the store lacks (or, for add principal,
        /// already holds) and a password that does not verify are errors.
        /// </summary>
        public void Apply(ScriptStatement statement)
        {
            if (statement.TryKeyword("add"))
            {
                statement.Keyword("principal");
                var column = statement.Column;
                var name = statement.Quoted();
                var password = statement.Quoted();
                // The builder leaves out an empty role list.
                var roles = statement.AtEnd ? new string[0] : statement.QuotedList();
                statement.End();
                if (principals.ContainsKey(name))
                {
                    throw new ScriptError("Principal '" + name + "' already exists", column);
                }
                principals[name] = (password, roles);
                removed.Remove(name);
            }
            else if (statement.TryKeyword("set"))
            {
                statement.Keyword("password");
                var column = statement.Column;
                var name = statement.Quoted();
                var password = statement.Quoted();
                statement.End();
                principals[name] = (password, Known(name, column).roles);
            }
            else if (statement.TryKeyword("verify"))
            {
                statement.Keyword("password");
                var column = statement.Column;
                var name = statement.Quoted();
                var password = statement.Quoted();
                statement.End();
                if (Known(name, column).password != password)
                {
                    throw new ScriptError("Password for principal '" + name + "' does not verify", column);
                }
            }
            else if (statement.TryKeyword("assign"))
            {
                statement.Keyword("roles");
                var column = statement.Column;
                var name = statement.Quoted();
                var roles = statement.QuotedList();
                statement.End();
                principals[name] = (Known(name, column).password, roles);
            }
            else if (statement.TryKeyword("remove"))
            {
                statement.Keyword("principal");
                var column = statement.Column;
                var name = statement.Quoted();
                statement.End();
                Known(name, column);
                principals.Remove(name);
                removed.Add(name);
            }
            else
            {
                var action = ReadAnonymousAction(statement);
                var roles = action == AnonymousConnectionAction.ALLOW ? statement.QuotedList() : new string[0];
                statement.End();
                anonymousAction = action;
                anonymousRoles = roles;
            }
        }

        /// <summary>
        /// The store as the library reads it.
        /// </summary>
        public ISystemAuthenticationConfiguration ToConfiguration()
        {
            return new SystemAuthenticationConfiguration(
                principals.Select(principal => (ISystemPrincipal)new SystemPrincipal(principal.Key, principal.Value.roles.ToList())).ToList(),
                anonymousAction,
                new HashSet<string>(anonymousRoles),
                new Dictionary<string, ISessionPropertyValidation>());
        }

        /// <summary>
        /// Decides a connection: a principal the store holds must bring its password; an anonymous
        /// one is allowed only when the store allows anonymous connections (when it abstains, the
        /// registered authenticators, asked before the store, were the ones to allow it); a principal
        /// a script removed is refused. Null when the store does not hold the principal.
        /// </summary>
        public bool? Authenticate(string principal, ICredentials credentials)
        {
            if (string.IsNullOrEmpty(principal))
            {
                return anonymousAction == AnonymousConnectionAction.ALLOW;
            }
            if (!principals.TryGetValue(principal, out var stored))
            {
                return removed.Contains(principal) ? false : (bool?)null;
            }
            return Credentials.CreatePasswordCredentials(stored.password).Equals(credentials);
        }

        /// <summary>
        /// The roles the store gives a session of the principal: those assigned to it, or for an
        /// anonymous session those of anonymous connections.
        /// </summary>
        public IReadOnlyList<string> RolesOf(string principal)
        {
            if (string.IsNullOrEmpty(principal))
            {
                return anonymousRoles;
            }
            return principals.TryGetValue(principal, out var stored) ? stored.roles : new string[0];
        }

        private static AnonymousConnectionAction ReadAnonymousAction(ScriptStatement statement)
        {
            AnonymousConnectionAction action;
            if (statement.TryKeyword("allow"))
            {
                action = AnonymousConnectionAction.ALLOW;
            }
            else if (statement.TryKeyword("deny"))
            {
                action = AnonymousConnectionAction.DENY;
            }
            else if (statement.TryKeyword("abstain"))
            {
                action = AnonymousConnectionAction.ABSTAIN;
            }
            else
            {
                throw statement.Error("Unknown statement");
            }
            statement.Keyword("anonymous");
            statement.Keyword("connections");
            return action;
        }

        private (string password, IReadOnlyList<string> roles) Known(string name, int column)
        {
            if (!principals.TryGetValue(name, out var stored))
            {
                throw new ScriptError("Principal '" + name + "' does not exist", column);
            }
            return stored;
        }
    }
}
