/*
 * Represents the top-level content node of record metadata. It is built either from an
 * MContentBuilder or from a decoded MetadataMessage. It converts back into a MetadataMessage whose
 * topic data type is always RECORD.
 */
using System;
using EvteNex.ClientInterface.Client.Content.Xml;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MContent : MGroup, IMContent
    {
        public MContent(MContentBuilder builder)
            : base(builder)
        {
        }

        /// <summary>
        /// Used when decoding XML. The base group constructor runs first and builds the children;
        /// then any message whose TopicDataType is not RECORD is rejected with ArgumentException.
        /// </summary>
        public MContent(MetadataMessage message)
            : base(message, null)
        {
            if (message.TopicDataType != MetadataTopicDataType.RECORD)
            {
                throw new ArgumentException(string.Format("Invalid metadata data type: {0}", message.TopicDataType));
            }
        }

        public override MetadataNodeType NodeType
        {
            get { return MetadataNodeType.CONTENT; }
        }

        protected override string GetDisplayType()
        {
            return "Content";
        }

        /// <summary>
        /// Creates an empty message and lets FillMetadataObject copy the node data and children
        /// into it.
        /// </summary>
        public override MetadataNode ToMetadataObject()
        {
            var message = new MetadataMessage();
            FillMetadataObject(message);
            return message;
        }

        public void NewFillMetadataObject(MetadataMessage message)
        {
            base.NewFillMetadataObject(message);
            message.TopicDataType = MetadataTopicDataType.RECORD;
        }

        /// <summary>
        /// The group fill runs first and the data type is set afterwards, so an encoded content
        /// node passes the RECORD check in the message constructor when it is decoded again.
        /// </summary>
        public void FillMetadataObject(MetadataMessage message)
        {
            base.FillMetadataObject(message);
            message.TopicDataType = MetadataTopicDataType.RECORD;
        }
    }
}
