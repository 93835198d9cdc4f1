using EvteNex.DiffusionCore;
using System;

namespace EvteNex.ClientInterface.Client.Topics.Update
{
    /// <summary>
    /// A constrained state that the update applies to.
    /// <para />
    /// This is only used by topics with 'RECORD' or 'SINGLE_VALUE' types.
    /// </summary>
    [Obsolete("This is only useful with TopicType.RECORD or TopicType.SINGLE_VALUE topics " +
        "which are removed. " +
        "This will be removed in a future release.", false)]
    public class UpdateAction : ByteCodeEnum<UpdateAction>
    {
        private enum UpdateActionEnum
        {
            REFRESH = 0, UPDATE = 1, MATCH = 2
        };
        /// <summary>
        /// Refresh the entire state of the record.
        /// </summary>
        public static readonly UpdateAction REFRESH
            = new UpdateAction(UpdateActionEnum.REFRESH, 0);

        /// <summary>
        /// Update an existing record.
        /// </summary>
        public static readonly UpdateAction UPDATE
            = new UpdateAction(UpdateActionEnum.UPDATE, 1);

        /// <summary>
        /// Match the current state of the record.
        /// </summary>
        public static readonly UpdateAction MATCH
            = new UpdateAction(UpdateActionEnum.MATCH, 2);

        /// <summary>
        /// The enum value and the byte code are equal for every action; keep them aligned when
        /// adding entries.
        /// </summary>
        private UpdateAction(UpdateActionEnum type, int code)
        {
            INTERNAL_ENUM = type;
            Code = (byte)code;
        }
    }
}
