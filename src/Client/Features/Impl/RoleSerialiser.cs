/*
 * Converts a role to and from a stream, field by field in a fixed order: name, global permissions,
 * default topic permissions, per-topic permissions, then included role names. Write writes no
 * field markers, so ReadUnchecked must read in exactly the same order. Each permission set is
 * stored as a 32-bit count followed by one byte per value, and is read back by turning each byte
 * into the enum type.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    internal class RoleSerialiser : AbstractSerialiser<IRole>
    {
        public override void Write(Stream output, IRole value)
        {
            // The order of these five writes is the wire format and must match the argument order
            // in ReadUnchecked.
            EncodedDataCodec.WriteString(output, value.Name);
            // ToList takes one snapshot of the permissions, so the count written matches the bytes
            // that follow.
            WriteEnumSet(output, value.GlobalPermissions.ToList());
            WriteEnumSet(output, value.DefaultTopicPermissions.ToList());
            WriteTopicPermissions(output, value.TopicPermissions);
            WriteStrings(output, value.IncludedRoles.ToList());
        }

        protected override IRole ReadUnchecked(Stream input)
        {
            // C# evaluates arguments left to right, so these reads consume the stream in the same
            // order Write produced it.
            return new Role(
                EncodedDataCodec.ReadString(input),
                ReadEnumSet<GlobalPermission>(input),
                ReadEnumSet<TopicPermission>(input),
                ReadTopicPermissions(input),
                ReadStrings(input)
            );
        }

        /// <summary>
        /// Layout: Int32 count, then one byte per permission. For example, two permissions take
        /// four bytes of count plus two bytes. The byte cast limits the format to enum values 0 to
        /// 255.
        /// </summary>
        private static void WriteEnumSet(Stream output, ICollection<GlobalPermission> enums)
        {
            EncodedDataCodec.WriteInt32(output, enums.Count);
            foreach (GlobalPermission globalPermission in enums)
            {
                EncodedDataCodec.WriteByte(output, (byte) globalPermission);
            }
        }

        /// <summary>
        /// Same layout as the GlobalPermission overload.
        /// </summary>
        private static void WriteEnumSet(Stream output, ICollection<TopicPermission> enums)
        {
            EncodedDataCodec.WriteInt32(output, enums.Count);
            foreach (TopicPermission topicPermission in enums)
            {
                EncodedDataCodec.WriteByte(output, (byte) topicPermission);
            }
        }

        /// <summary>
        /// Layout: Int32 entry count, then, for each entry, the topic path string followed by its
        /// permission set. Two topics give count 2, path, set, path, set.
        /// </summary>
        private static void WriteTopicPermissions(
            Stream output,
            IReadOnlyDictionary<string, List<TopicPermission>> topicPermissions)
        {
            EncodedDataCodec.WriteInt32(output, topicPermissions.Count);
            foreach (KeyValuePair<string, List<TopicPermission>> kvp in topicPermissions)
            {
                EncodedDataCodec.WriteString(output, kvp.Key);
                WriteEnumSet(output, kvp.Value.ToList());
            }
        }

        private static Dictionary<string, List<TopicPermission>> ReadTopicPermissions(Stream input)
        {
            int size = EncodedDataCodec.ReadInt32(input);
            var permissions = new Dictionary<string, List<TopicPermission>>();
            for (int i = 0; i < size; ++i)
            {
                // Dictionary.Add throws ArgumentException if the stream repeats a topic path.
                permissions.Add(EncodedDataCodec.ReadString(input), ReadEnumSet<TopicPermission>(input));
            }
            return permissions;
        }

        /// <summary>
        /// Generic so one reader serves both permission enums. Enum.ToObject does not check the
        /// byte against named members, so an unknown byte still yields a T with that numeric value.
        /// </summary>
        private static List<T> ReadEnumSet<T>(Stream input)
        {
            int size = EncodedDataCodec.ReadInt32(input);
            var enums = new List<T>();
            for (int i = 0; i < size; ++i)
            {
                enums.Add((T) System.Enum.ToObject(typeof(T), EncodedDataCodec.ReadByte(input)));
            }
            return enums;
        }
    }
}
