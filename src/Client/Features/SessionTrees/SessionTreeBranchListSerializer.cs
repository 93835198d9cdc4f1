/*
 * Writes the list's paths as a string sequence with the base serializer's string helpers and reads
 * them back into a new SessionTreeBranchList; if ReadStrings yields null, that list's Paths stays
 * null.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{
    /// <summary>
    /// A serializer for a list of strings.
    /// </summary>
    internal sealed class SessionTreeBranchListSerializer : AbstractSerializer<SessionTreeBranchList>
    {
        /// <see cref="ISerializer{T}.Write(Stream, T)"/>.
        public override void Write(Stream output, SessionTreeBranchList value)
        {
            WriteStrings(output, value.Paths);
        }

        /// <see cref="AbstractSerializer{SessionTreeBranchList}.ReadUnchecked(Stream)"/>.
        protected override SessionTreeBranchList ReadUnchecked(Stream input)
        {
            return new SessionTreeBranchList(ReadStrings(input));
        }
    }
}
