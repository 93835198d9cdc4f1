/*
 * Converts a role to and from a byte stream field by field, and ReadUnchecked must read the fields
 * in the same order Write produces them: name, global permissions, default path permissions, the
 * selector map, included role names, then a presence flag and an optional locking principal. Each
 * permission collection is written as an Int32 count followed by one byte per permission, taken
 * from the converter classes. Reading turns unknown permission bytes into InvalidDataException and
 * ends by building a Role, so the Role constructor's null checks apply to the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// A <see cref="ISerializer{T}"/> for <see cref="IRole"/>.
    /// </summary>
    internal class RoleSerializer : AbstractSerializer<IRole>
    {
        private void WriteEnums<TEnum>(Stream output, IReadOnlyCollection<TEnum> values, Func<TEnum, byte> converter)
        {
            // The count comes first so the reader can size its list and knows how many bytes
            // follow; for example, two global permissions give the count 2 and then two bytes.
            EncodedDataCodec.WriteInt32(output, values.Count);
            foreach (var value in values)
            {
                EncodedDataCodec.WriteByte(output, converter(value));
            }
        }

        public override void Write(Stream output, IRole value)
        {
            EncodedDataCodec.WriteString(output, value.Name);

            WriteEnums(output, value.GlobalPermissions, x => GlobalPermissionConverter.ToByte(x));
            WriteEnums(output, value.DefaultPathPermissions, x => PathPermissionConverter.ToByte(x));

            // The map is written as its entry count, then for each entry the selector string
            // followed by its permission list in the same count-and-bytes form.
            EncodedDataCodec.WriteInt32(output, value.PathPermissions.Count);
            foreach (var kvp in value.PathPermissions)
            {
                EncodedDataCodec.WriteString(output, kvp.Key);
                WriteEnums(output, kvp.Value, x => PathPermissionConverter.ToByte(x));
            }

            WriteReadonlyStrings(output, value.IncludedRoles);

            // A flag byte separates a missing principal from any string value: 1 is followed by
            // the string, while 0 stands alone.
            if (value.LockingPrincipal != null)
            {
                EncodedDataCodec.WriteByte(output, 1);
                EncodedDataCodec.WriteString(output, value.LockingPrincipal);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 0);
            }
        }

        protected override IRole ReadUnchecked(Stream input)
        {
            IReadOnlyCollection<TResult> ReadEnums<TResult>(Func<byte, TResult> converter)
            {
                var count = EncodedDataCodec.ReadInt32(input);
                // A negative count makes the List constructor throw ArgumentOutOfRangeException
                // instead of reading nothing.
                var result = new List<TResult>(count);
                for (var i = 0; i < count; i++)
                {
                    result.Add(converter(EncodedDataCodec.ReadByte(input)));
                }

                return result.AsReadOnly();
            }

            IReadOnlyDictionary<string, IReadOnlyCollection<PathPermission>> ReadMap(Func<byte, PathPermission> converter)
            {
                var count = EncodedDataCodec.ReadInt32(input);
                var result = new Dictionary<string, IReadOnlyCollection<PathPermission>>(count);
                for (var i = 0; i < count; i++)
                {
                    var selector = EncodedDataCodec.ReadString(input);
                    var permissions = ReadEnums(converter);
                    // Add throws ArgumentException if the stream repeats a selector, so duplicate
                    // keys are not silently merged.
                    result.Add(selector, permissions);
                }

                return new ReadOnlyDictionary<string, IReadOnlyCollection<PathPermission>>(result);
            }

            var roleName = EncodedDataCodec.ReadString(input);

            var gp = ReadEnums(x =>
            {
                var perm = GlobalPermissionConverter.FromByte(x);
                // A null result means the byte matches no permission, and that is reported as
                // invalid data instead of being mapped to a default.
                if (perm == null)
                {
                    throw new InvalidDataException($"Invalid global permission {x}.");
                }

                return perm.Value;
            });
            var tp = ReadEnums(x =>
            {
                var perm = PathPermissionConverter.FromByteToPathPermission(x);
                if (perm == null)
                {
                    throw new InvalidDataException($"Invalid topic permission {x}.");
                }

                return perm.Value;
            });

            var ptps = ReadMap(x =>
            {
                var perm = PathPermissionConverter.FromByteToPathPermission(x);
                if (perm == null)
                {
                    throw new InvalidDataException($"Invalid topic permission {x}.");
                }

                return perm.Value;
            });

            var roles = ReadStrings(input).AsReadOnly();
            string lockingPrincipal = null;
            // Any flag value other than 1 is read as an absent principal, and no string is
            // consumed.
            if (EncodedDataCodec.ReadByte(input) == 1)
            {
                lockingPrincipal = EncodedDataCodec.ReadString(input);
            }

            return new Role(roleName, gp, tp, ptps, roles, lockingPrincipal);
        }
    }
}
