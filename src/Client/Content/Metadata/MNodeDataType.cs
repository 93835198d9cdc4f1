/*
 * Defines a fixed set of metadata node data type instances, each pairing a private enum value with
 * a one-byte code stored through the inherited INTERNAL_ENUM and Code members; RECORD is currently
 * the only one.
 */
using System;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.Client.Content.Metadata {

    /// <summary>
    /// Java style enumeration for metadata node data type.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, " +
              "both of which are deprecated in this release. All metadata handling will be " +
              "removed in a future release.", false)]
    public class MNodeDataType : ByteCodeEnum<MNodeDataType> {
        /// <remarks>Record metadata node data type.</remarks>
        public static readonly MNodeDataType RECORD = new MNodeDataType(
                MNodeDataTypeEnum.RECORD, 1);

        private enum MNodeDataTypeEnum { RECORD = 0 }

        /// <summary>
        /// The constructor is private, so the static fields above are the only instances.
        /// </summary>
        private MNodeDataType(MNodeDataTypeEnum type, int code) {
            INTERNAL_ENUM = type;
            // The int code is narrowed to a byte here, so codes must stay within byte range.
            Code = (byte)code;
        }
    }
}
