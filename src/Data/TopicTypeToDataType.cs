using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// Gives the data type of the values of a topic type.
    /// </summary>
    internal sealed class TopicTypeToDataType
    {
        /// <summary>
        /// The data types, shared by every instance; they hold no state.
        /// </summary>
        private static readonly IDataTypes DATA_TYPES = new DataTypes();

        /// <summary>
        /// Gets the data type of the values of a topic type.
        /// </summary>
        /// <param name="topicType">The topic type.</param>
        /// <returns>The data type, or <c>null</c> for a topic type whose values have none of the
        /// standard data types (time series and unknown topics).</returns>
        public IDataType Get(TopicType topicType)
        {
            switch (topicType)
            {
                case TopicType.BINARY:
                    return DATA_TYPES.Binary;
                case TopicType.JSON:
                    return DATA_TYPES.JSON;
                case TopicType.STRING:
                    return DATA_TYPES.String;
                case TopicType.INT64:
                    return DATA_TYPES.Int64;
                case TopicType.DOUBLE:
                    return DATA_TYPES.DoubleFloat;
                case TopicType.RECORD_V2:
                    return DATA_TYPES.RecordV2;
                default:
                    return null;
            }
        }
    }
}
