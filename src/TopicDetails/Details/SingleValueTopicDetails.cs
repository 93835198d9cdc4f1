using EvteNex.ClientInterface.Client.Content.Metadata;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	/// <summary>
	/// The implementation to describe the detail of a single value topic.
	/// </summary>
	///
	/// <since>4.3</since>
	internal class SingleValueTopicDetails : TopicDetails, ISingleValueTopicDetails
	{
		/// <summary>
		/// Constructor to use a schema and attribute details.
		/// </summary>
		///
		/// <param name="schema">
		/// The schema details.
		/// </param>
		/// <param name="attributes">
		/// The attribute details.
		/// </param>
		public SingleValueTopicDetails(ISingleValueTopicDetailsSchema schema, ISingleValueTopicDetailsAttributes attributes) : base(TopicType.SINGLE_VALUE, schema, attributes) { }

		/// <summary>
		/// A static constant SCHEMA to provde the default single value schema.
		/// </summary>
		public static SingleValueTopicDetailsSchema SCHEMA = new SingleValueTopicDetailsSchema(new DefaultFieldMetadata(null));

		/// <summary>
		/// Create a new builder.
		/// </summary>
		///
		/// <returns>
		/// A new instance of the topic details builder.
		/// </returns>
		protected override ITopicDetailsBuilder NewBuilder()
		{
			// The casts assume the schema and attributes were built by this class, which the
			// constructor makes true because NewSchema and NewAttributes always produce these
			// types.
			return new SingleValueTopicDetailsBuilder((SingleValueTopicDetails.SingleValueSchemaImpl) Schema,
				(ISingleValueTopicDetailsAttributes) Attributes);
		}

		/// <summary>
		/// Create a new schema from the schema provided.
		/// </summary>
		///
		/// <param name="schema">
		/// The schema to create this instance of.
		/// </param>
		///
		/// <returns>
		/// The new schema object that is created.
		/// </returns>
		protected override ITopicDetailsSchema NewSchema(ITopicDetailsSchema schema)
		{
			// Only the field metadata is carried over, so the new schema holds the same metadata
			// object as the one given.
			return new SingleValueSchemaImpl(((SingleValueTopicDetails.SingleValueSchemaImpl) schema).MetaData);
		}

		/// <summary>
		/// Create a new attributes.
		/// </summary>
		///
		/// <param name="attributes">
		/// The attributes to use to create a new attributes object.
		/// </param>
		///
		/// <returns>
		/// The new attributes object that is created.
		/// </returns>
		protected override ITopicDetailsAttributes NewAttributes(ITopicDetailsAttributes attributes)
		{
			// The copy constructor rebuilds the base attributes, so later changes to the given
			// attributes do not reach this instance.
			return new SingleValueAttributesImpl(attributes);
		}

		/// <summary>
		/// Create a new builder from this topic details.
		/// </summary>
		///
		/// <returns>
		/// A new builder.
		/// </returns>
		public ISingleValueTopicDetailsBuilder CreateBuilder()
		{
			// NewBuilder always returns a SingleValueTopicDetailsBuilder, which implements this
			// interface, so the cast cannot fail.
			return (ISingleValueTopicDetailsBuilder) NewBuilder();
		}

		/// <summary>
		/// The single value schema.
		/// </summary>
		internal class SingleValueSchemaImpl : TopicSchemaWithMetadata<IMField>, ISingleValueTopicDetailsSchema
		{
			/// <summary>
			/// Contruct the schema using the meta data.
			/// </summary>
			///
			/// <param name="metadata">
			/// The field mand%atory meta data.
			/// </param>
			public SingleValueSchemaImpl(IMField metadata) : base(metadata)
			{
			}

			/// <summary>
			/// The mandatory meta data for the field.
			/// </summary>
			///
			/// <returns>
			/// The meta data for the field.
			/// </returns>
			public IMField MetaData
			{
				get
				{
					// Exposes the metadata stored by the base schema under the name the single
					// value interface expects.
					return MetadataObject;
				}
			}

			/// <summary>
			/// The default mandatory field meta data.
			/// </summary>
			public static readonly IMField DEFAULT_METADATA = new DefaultFieldMetadata(null);
		}

		/// <summary>
		/// The attributes.
		/// </summary>
		internal class SingleValueAttributesImpl : TopicDetailsAttributes, ISingleValueTopicDetailsAttributes
		{
			/// <summary>
			/// Construct a new attributes object from the given attributes.
			/// </summary>
			///
			/// <param name="origin">
			/// The origin of this object.
			/// </param>
			public SingleValueAttributesImpl(ITopicDetailsAttributes origin) : base(origin)
			{
			}

			/// <summary>
			/// Construct a new attributes object from the low level base attributes.
			/// </summary>
			///
			/// <param name="baseAttributes">
			/// The base attributes.
			/// </param>
			public SingleValueAttributesImpl(BaseAttributes baseAttributes) : base(baseAttributes)
			{
			}
		}
	}
}
