/*
 * Converts a branch mapping table to and from a stream. The session tree branch comes first, then
 * the mapping count as a 32-bit integer, then each mapping as a session filter string followed by
 * a topic tree branch string. ReadUnchecked reads the fields back in exactly that order, so the
 * two methods must change together.
 */
using System.Collections.Generic;
using System.IO;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{
    /// <summary>
    /// A serializer for a mapping from a session tree branch to a mapping table containing more specific mappings
    /// for branches.
    /// </summary>
    internal sealed class BranchMappingTableSerializer : AbstractSerializer<BranchMappingTable>
    {
        /// <see cref="ISerializer{T}.Write(Stream, T)"/>.
        public override void Write(Stream output, BranchMappingTable value)
        {
            EncodedDataCodec.WriteString(output, value.SessionTreeBranch);
            EncodedDataCodec.WriteInt32(output, value.BranchMappings.Count);
            foreach (IBranchMapping mapping in value.BranchMappings)
            {
                EncodedDataCodec.WriteString(output, mapping.SessionFilter);
                EncodedDataCodec.WriteString(output, mapping.TopicTreeBranch);
            }
        }

        /// <see cref="AbstractSerializer{BranchMappingTable}.ReadUnchecked(Stream)"/>.
        protected override BranchMappingTable ReadUnchecked(Stream input)
        {
            string branch = EncodedDataCodec.ReadString(input);
            int count = EncodedDataCodec.ReadInt32(input);
            List<IBranchMapping> branchMappings = new List<IBranchMapping>(count);
            for (int i = 0; i < count; i++)
            {
                // C# evaluates arguments left to right, so the first string read becomes the
                // session filter and the second the topic tree branch, matching Write; a count of
                // 2 reads four strings.
                branchMappings.Add(new BranchMapping(
                    EncodedDataCodec.ReadString(input),
                    EncodedDataCodec.ReadString(input)));
            }
            return new BranchMappingTable(branch, branchMappings);
        }
    }
}
