using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.TopicWills
{
    /// <summary>
    /// Enumeration of the possible results from registering a topic will
    /// </summary>
    internal enum WillRegistrationResult : byte
    {
        /// <summary>
        /// The topic will was successfully registered
        /// </summary>
        SUCCESS,
        /// <summary>
        /// The topic will was not successfully registered because of a conflict with an existing registration in the group
        /// </summary>
        GROUP_CONFLICT_WITH_EXISTING_REGISTRATION,
        /// <summary>
        /// The topic will was not successfully registered because of a conflict with an existing registration for the same path/ tree
        /// </summary>
        TOPIC_TREE_CONFLICT_WITH_EXISTING_REGISTRATION,
    }

    /// <summary>
    /// Serializer for an WillRegistrationResult
    /// </summary>
    internal class WillRegistrationResultSerializer : AbstractSerializer<WillRegistrationResult>
    {
        /// <inheritdoc/>
        protected override WillRegistrationResult ReadUnchecked(System.IO.Stream input)
        {
            // The enum is byte-backed, so each wire byte maps straight to a member: 0 is SUCCESS,
            // 1 is the group conflict and 2 is the tree conflict. Reordering the members changes
            // what existing bytes mean.
            return (WillRegistrationResult)EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.ReadByte(input);
        }

        /// <inheritdoc/>
        public override void Write(System.IO.Stream output, WillRegistrationResult value)
        {
            // Each result is written as one byte, mirroring ReadUnchecked.
            EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec.WriteByte(output, (byte)value);
        }
    }
}
