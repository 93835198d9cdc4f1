/*
 * Converts a security configuration to and from a stream. It writes the anonymous-session role
 * names, then the named-session role names, then the role definitions, each role encoded by the
 * injected RoleSerialiser. Reading takes the same three parts in the same order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.DiffusionCore.Serialisation;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    internal class SecurityConfigurationSerialiser : AbstractSerialiser<ISecurityConfiguration>
    {
        private readonly RoleSerialiser theRoleSerialiser;

        public SecurityConfigurationSerialiser(RoleSerialiser roleSerialiser)
        {
            theRoleSerialiser = roleSerialiser;
        }

        public override void Write(Stream output, ISecurityConfiguration value)
        {
            // Writes the roles for anonymous sessions
            // Writes the roles for named sessions
            // Writes the roles
            WriteStrings(output, value.RolesForAnonymousSessions.ToList());
            WriteStrings(output, value.RolesForNamedSessions.ToList());
            // Each role is written by the role serialiser, so the role layout is defined in
            // RoleSerialiser.
            WriteCollection(output, theRoleSerialiser, value.Roles.ToList());
        }

        protected override ISecurityConfiguration ReadUnchecked(Stream input)
        {
            // Arguments evaluate left to right, which matches the write order: anonymous names,
            // named-session names, roles.
            return new SecurityConfiguration(
                new List<string>(ReadStrings(input)),
                new List<string>(ReadStrings(input)),
                ReadList(input, theRoleSerialiser));
        }
    }
}
