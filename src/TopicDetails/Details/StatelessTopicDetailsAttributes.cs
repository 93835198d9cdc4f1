using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
	/// <summary>
	/// Implementation to contain the attribute details for a stateless topic.
	/// </summary>
	///
	/// <since>4.7</since>
	internal class StatelessTopicDetailsAttributes : TopicDetailsAttributes, IStatelessTopicDetailsAttributes
	{
		/// <summary>
		/// Construct new attribute details from the given attributes.
		/// </summary>
		///
		/// <param name="from">
		/// The attributes from which to create the attribute details.
		/// </param>
		public StatelessTopicDetailsAttributes(ITopicDetailsAttributes from) : base(from)
		{
		}

		/// <summary>
		/// Construct new attribute details from the low level common topic attributes.
		/// </summary>
		///
		/// <param name="attributes">
		/// The base topic attributes.
		/// </param>
		public StatelessTopicDetailsAttributes(BaseAttributes attributes) : base(attributes)
		{
		}
	}
}
