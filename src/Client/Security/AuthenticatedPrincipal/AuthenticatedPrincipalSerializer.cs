/*
 * Encodes a principal as its name string followed by its role strings, and decodes them in the
 * same order into a new principal.
 */
namespace EvteNex.ClientInterface.Client.Security.AuthenticatedPrincipal
{
    using System.IO;

    using DiffusionCore.Serialization;
    using DiffusionCore.Serialization.Encoding;

    internal sealed class AuthenticatedPrincipalSerializer : AbstractSerializer<IAuthenticatedPrincipal>
    {
        public override void Write(Stream output, IAuthenticatedPrincipal value)
        {
            EncodedDataCodec.WriteString(output, value.Principal);
            WriteReadonlyStrings(output, value.AssignedRoles);
         }

        /// <summary>
        /// Fields are read in the order Write emits them, so a change to either method must be
        /// matched in the other.
        /// </summary>
        protected override IAuthenticatedPrincipal ReadUnchecked(Stream input)
        {
            var name = EncodedDataCodec.ReadString(input);
            var roles = ReadStrings(input);

            return new AuthenticatedPrincipal(name, roles);
        }
    }
}
