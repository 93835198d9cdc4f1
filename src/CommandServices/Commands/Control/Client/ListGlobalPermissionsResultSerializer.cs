/*
 * Serializes a global permission list as a collection of single bytes, one per permission, using
 * the base class's collection helpers. GlobalPermissionConverter maps each permission to and from
 * its byte, so reading and writing stay symmetric.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Security;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Serializer for <see cref="ListGlobalPermissionsResult"/>.
    /// </summary>
    internal sealed class ListGlobalPermissionsResultSerializer : AbstractSerializer<ListGlobalPermissionsResult>
    {
        protected override ListGlobalPermissionsResult ReadUnchecked(Stream input)
        {
            var permissions = ReadCollection(input, ReadPermission);
            return new ListGlobalPermissionsResult(permissions);
        }

        public override void Write(Stream output, ListGlobalPermissionsResult value)
        {
            WriteReadOnlyCollection(output, WritePermission, value.Permissions);
        }

        private static GlobalPermission ReadPermission(Stream input)
        {
            var permission = GlobalPermissionConverter.FromByte(EncodedDataCodec.ReadByte(input));
            // FromByte yields null for a byte that maps to no permission. That aborts the whole
            // read with InvalidDataException rather than dropping the entry.
            if (permission == null)
            {
                throw new InvalidDataException("Invalid topic permission.");
            }

            // The null check above guarantees a value before the nullable is unwrapped.
            return (GlobalPermission) permission;
        }

        private static void WritePermission(Stream output, GlobalPermission permission)
        {
            EncodedDataCodec.WriteByte(output, GlobalPermissionConverter.ToByte(permission));
        }
    }
}
