/*
 * Serializes a security configuration as four collections in a fixed order: anonymous-session role
 * names, named-session role names, roles, then isolated paths. Each role goes through the
 * RoleSerializer given to the constructor. ReadUnchecked reads the collections back in the same
 * order before building a SecurityConfiguration, whose constructor rejects null collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// A <see cref="ISerializer{T}"/> for <see cref="ISecurityConfiguration"/>.
    /// </summary>
    internal sealed class SecurityConfigurationSerializer : AbstractSerializer<ISecurityConfiguration>
    {
        private readonly RoleSerializer roleSerializer;

        public SecurityConfigurationSerializer(RoleSerializer roleSerializer)
        {
            this.roleSerializer = roleSerializer ?? throw new ArgumentNullException(nameof(roleSerializer));
        }

        public override void Write(Stream output, ISecurityConfiguration value)
        {
            WriteReadonlyStrings(output, value.RolesForAnonymousSessions);
            WriteReadonlyStrings(output, value.RolesForNamedSessions);
            // Roles are written through roleSerializer, so each one carries the full role layout,
            // including its selector map and locking-principal flag.
            WriteReadonlyCollection(output, roleSerializer, value.Roles);
            WriteReadonlyStrings(output, value.IsolatedPaths);
        }

        protected override ISecurityConfiguration ReadUnchecked(Stream input)
        {
            var anonymousRoles = ReadStrings(input);
            var namedRoles = ReadStrings(input);
            var roles = ReadCollection(input, roleSerializer);
            var isolatedPaths = ReadStrings(input);
            return new SecurityConfiguration(anonymousRoles.AsReadOnly(), namedRoles.AsReadOnly(), roles, isolatedPaths);
        }
    }
}
