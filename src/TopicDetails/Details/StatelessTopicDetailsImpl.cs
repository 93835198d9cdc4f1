using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	/// <summary>
	/// Implementation to represent a stateless topic.
	/// </summary>
	///
	/// <since>4.7</since>
	internal class StatelessTopicDetailsImpl : TopicDetails, IStatelessTopicDetails
	{
		/// <summary>
		/// Construct a new stateless topic from given schema and attribute details.
		/// </summary>
		///
		/// <param name="schema">
		/// The given schema details.
		/// </param>
		/// <param name="attributes">
		/// The given attribute details.
		/// </param>
		public StatelessTopicDetailsImpl(ITopicDetailsSchema schema, ITopicDetailsAttributes attributes) : base(TopicType.STATELESS, schema, attributes)
		{
		}

		/// <summary>
		/// Create a new stateless topic details builder from these details.
		/// </summary>
		///
		/// <returns>
		/// The new stateless topic details builder.
		/// </returns>
		public IStatelessTopicDetailsBuilder CreateBuilder()
		{
			// NewBuilder always returns a StatelessTopicDetailsBuilder, so the cast holds.
			return (IStatelessTopicDetailsBuilder) NewBuilder();
		}

		/// <summary>
		/// Create a new builder from these details.
		/// </summary>
		///
		/// <returns>
		/// The new builder.
		/// </returns>
		protected override ITopicDetailsBuilder NewBuilder()
		{
			return new StatelessTopicDetailsBuilder(Attributes);
		}

		/// <summary>
		/// Create a new schema.
		/// </summary>
		///
		/// <param name="schema">
		/// The schema from which to create the new instance of a schema.
		/// </param>
		///
		/// <returns>
		/// The new topic details schema.
		/// </returns>
		protected override ITopicDetailsSchema NewSchema(ITopicDetailsSchema schema)
		{
			// Whatever schema is passed, the shared static schema is stored in its place.
			return SCHEMA;
		}

		/// <summary>
		/// Create a new instance of attribute details.
		/// </summary>
		///
		/// <param name="attributes">
		/// The attributes from which to create a new instance of attribute details.
		/// </param>
		///
		/// <returns>
		/// The new topic details attributes.
		/// </returns>
		protected override ITopicDetailsAttributes NewAttributes(ITopicDetailsAttributes attributes)
		{
			// Copies the reference, tidy flag and properties into a new object that does not share
			// state with the source.
			return new StatelessTopicDetailsAttributes(attributes);
		}

		/// <summary>
		/// A static schema instance.
		/// </summary>
		public static StatelessTopicDetailsSchema SCHEMA = new StatelessTopicDetailsSchema();

		/// <summary>
		/// Default schema for stateless topic details.
		/// </summary>
		public class StatelessTopicDetailsSchema : TopicSchema, IStatelessTopicDetailsSchema
		{
		}
	}
}
