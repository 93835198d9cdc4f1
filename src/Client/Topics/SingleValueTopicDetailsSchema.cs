namespace EvteNex.ClientInterface.Client.Topics
{
    using EvteNex.ClientInterface.Client.Content;
    using EvteNex.ClientInterface.Client.Content.Metadata;
    using EvteNex.ClientInterface.TopicDetails.Details;

    /// <summary>
    /// The topic details schema implementation for a SINGLE_VALUE topic.
    /// </summary>
#pragma warning disable CS0618 // Retain obsolescence for internal use
    internal class SingleValueTopicDetailsSchema : TopicSchemaWithMetadata<IMField>, ISingleValueTopicDetailsSchema
#pragma warning restore CS0618
    {
        #region Public Instance Fields

        /// <summary>
        /// The SCHEMA for Single Value Topics.
        /// </summary>
        public static readonly IMField SCHEMA = new DefaultFieldMetadata(null);

        #endregion Public Instance Fields

        #region Public Constructors

        /// <summary>
        /// Create a new <see cref="SingleValueTopicDetailsSchema"/> instace.
        /// </summary>
        /// <param name="metadata"> metadata for the value type supplied</param>
        public SingleValueTopicDetailsSchema(IMField metadata) : base(metadata)
        {
        }

        #endregion Public Constructors

        #region ISingleValueSchema Interface

        /// ISingleValueTopicDetailsSchema`1.MetaData
        public IMField MetaData
        {
            get
            {
                // Exposes the field metadata the base schema was built with, typed as a field.
                return MetadataObject;
            }
        }

        #endregion
    }
}
