/*
 * Defines the three metadata node kinds, content, record and field, as static instances that each
 * carry a private enum value and a one-byte code. The private constructor keeps the set closed to
 * these three.
 */
using System;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{

    /// <summary>
    /// Java style enumeration for metadata node type.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, " +
              "both of which are deprecated in this release. All metadata handling will be " +
              "removed in a future release.", false)]
    public class MetadataNodeType : ByteCodeEnum<MetadataNodeType>
    {
        /// <summary>Content metadata node type.</summary>
        public static readonly MetadataNodeType CONTENT
            = new MetadataNodeType(MetadataNodeTypeEnum.CONTENT, 1);

        /// <summary>Record metadata node type.</summary>
        public static readonly MetadataNodeType RECORD
            = new MetadataNodeType(MetadataNodeTypeEnum.RECORD, 2);

        /// <summary>Field metadata node type.</summary>
        public static readonly MetadataNodeType FIELD
            = new MetadataNodeType(MetadataNodeTypeEnum.FIELD, 3);

        /// <summary>
        /// The enum ordinals run 0 to 2 while the byte codes passed alongside them run 1 to 3, so
        /// the two numberings are offset by one and must not be swapped.
        /// </summary>
        private enum MetadataNodeTypeEnum { CONTENT = 0, RECORD = 1, FIELD = 2 }

        private MetadataNodeType(MetadataNodeTypeEnum type, int code)
        {
            INTERNAL_ENUM = type;
            Code = (byte)code;
        }
    }
}
