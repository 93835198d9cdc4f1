using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	/// <summary>
	/// Implementation to describe the schema of a slave topic.
	/// </summary>
	///
	/// <since>4.5</since>
	internal class SlaveTopicDetailsSchema : TopicSchema, ISlaveTopicDetailsSchema
	{
	}
}
