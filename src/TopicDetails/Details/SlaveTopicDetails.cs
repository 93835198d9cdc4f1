using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	/// <summary>
	/// Implementation to contain details of a slave topic.
	/// </summary>
	///
	/// <since>4.5</since>
	internal class SlaveTopicDetails : TopicDetails, ISlaveTopicDetails
	{
		/// <summary>
		/// Construct slave topic details from given schema and attribute details.
		/// </summary>
		///
		/// <param name="schema">
		/// The topic schema details.
		/// </param>
		/// <param name="attributes">
		/// The topic attribute details.
		/// </param>
		public SlaveTopicDetails(ITopicDetailsSchema schema, ITopicDetailsAttributes attributes) : base(TopicType.SLAVE, schema, attributes)
		{
		}

		/// <summary>
		/// Construct a new schema from the given schema.
		/// </summary>
		///
		/// <param name="schema">
		/// the given schema.
		/// </param>
		///
		/// <returns>
		/// The new schema.
		/// </returns>
		protected override ITopicDetailsSchema NewSchema(ITopicDetailsSchema schema)
		{
			// The given schema is ignored; every slave topic shares the one static schema.
			return SCHEMA;
		}

		/// <summary>
		/// Construct the new attributes from the given attributes.
		/// </summary>
		///
		/// <param name="attributes">
		/// The given attributes.
		/// </param>
		///
		/// <returns>
		/// The new topic details attributes.
		/// </returns>
		protected override ITopicDetailsAttributes NewAttributes(ITopicDetailsAttributes attributes)
		{
			// The slave attributes copy constructor throws if the master topic is null or empty.
			return new SlaveTopicDetailsAttributes(attributes);
		}

		/// <summary>
		/// Create a builder from the topic details.
		/// </summary>
		///
		/// <returns>
		/// The new builder.
		/// </returns>
		public ISlaveTopicDetailsBuilder CreateBuilder()
		{
			return (ISlaveTopicDetailsBuilder) NewBuilder();
		}

		/// <summary>
		/// Create a new slave topic details builder.
		/// </summary>
		///
		/// <returns>
		/// The new builder.
		/// </returns>
		protected override ITopicDetailsBuilder NewBuilder()
		{
			// Only the attributes are passed because a slave topic has no schema content of its
			// own.
			return new SlaveTopicDetailsBuilder(Attributes);
		}

		/// <summary>
		/// The default schema.
		/// </summary>
		public static SlaveTopicDetailsSchema SCHEMA = new SlaveTopicDetailsSchema();
	}
}
