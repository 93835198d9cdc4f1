/*
 * Builds stateless topic details: the base builder collects the reference, tidy policy and
 * properties, and Build wraps them with a schema.
 */
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	internal class StatelessTopicDetailsBuilder : TopicDetailsBuilder<IStatelessTopicDetailsBuilder, IStatelessTopicDetails>, IStatelessTopicDetailsBuilder
	{
		public StatelessTopicDetailsBuilder(ITopicDetailsAttributes attributes) : base(attributes)
		{
		}

		public StatelessTopicDetailsBuilder()
		{
		}

		protected override IStatelessTopicDetailsBuilder ThisBuilder()
		{
			return this;
		}

		public override IStatelessTopicDetails Build()
		{
			// The details constructor replaces this schema with its shared static one, and copies
			// this builder's values as attributes, giving the FULL level.
			return new StatelessTopicDetailsImpl(new StatelessTopicDetailsImpl.StatelessTopicDetailsSchema(), this);
		}
	}
}
