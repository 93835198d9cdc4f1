/*
 * Serializes a path permission list as a collection of single bytes, one per permission, using the
 * base class's collection helpers. PathPermissionConverter maps each permission to its byte and
 * back, keeping Write and ReadUnchecked symmetric.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Security;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Serializer for <see cref="ListPathPermissionsResult"/>.
    /// </summary>
    internal sealed class ListPathPermissionsResultSerializer : AbstractSerializer<ListPathPermissionsResult>
    {
        protected override ListPathPermissionsResult ReadUnchecked(Stream input)
        {
            var permissions = ReadCollection(input, ReadPermission);
            return new ListPathPermissionsResult(permissions);
        }

        public override void Write(Stream output, ListPathPermissionsResult value)
        {
            WriteReadOnlyCollection(output, WritePermission, value.Permissions);
        }

        private static PathPermission ReadPermission(Stream input)
        {
            var permission = PathPermissionConverter.FromByteToPathPermission(EncodedDataCodec.ReadByte(input));
            // A byte the converter cannot map comes back as null and fails the entire read with
            // InvalidDataException; no entry is skipped.
            if (permission == null)
            {
                throw new InvalidDataException("Invalid topic permission.");
            }

            // The value is present here because the null case has already thrown.
            return (PathPermission) permission;
        }

        private static void WritePermission(Stream output, PathPermission permission)
        {
            EncodedDataCodec.WriteByte(output, PathPermissionConverter.ToByte(permission));
        }
    }
}
